/*
 * Static helpers for gameplay code: random offsets on the ground plane, a facing rotation from a
 * direction, name and component searches through transform trees, spacing tests between enemies
 * and against the hero, and model loading from Resources. The enemy tests read the live scene
 * through Game.Instance, so they work only after Game.Init. The nested ValueCountAnimator moves a
 * shown integer toward a target in timed steps and reports each step through a callback, so a
 * displayed count changes gradually instead of jumping.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameUtils
{
    #region Math functions without rotation
    public static Vector3 RandomCartesian(float size)
    {
        // y stays 0, so the point lies in a square on the XZ plane spanning -size to size on each
        // axis.
        Vector3 vec = new Vector3();
        vec.x = Random.Range(-size, size);
        vec.z = Random.Range(-size, size);
        return vec;
    }

    public static Vector3 RandomPolarExterior(float minRadius, float maxRadius)
    {
        Vector3 vec = new Vector3();
        // Angle and radius are drawn separately, giving a point on a ring between minRadius and
        // maxRadius around the origin, again with y at 0.
        const float PI_2 = 2f * Mathf.PI;

        // angle
        float theta = Random.Range(0f, PI_2);

        // radius
        float dist = Random.Range(minRadius, maxRadius);

        vec.x = dist * Mathf.Cos(theta);
        vec.z = dist * -Mathf.Sin(theta); 

        return vec;
    }
    #endregion // Math functions without rotation

    public static Quaternion GetRotationQuaternionForDirection(Vector3 dirVec)
    {
        float rotationAngle = PositionUtils.GetRotationForDirection(new Vector2(dirVec.x, dirVec.z));

        const float kRotationOffsetY = 90;
        rotationAngle += kRotationOffsetY;
        
        return Quaternion.AngleAxis(rotationAngle, Vector3.up);
    }

    #region Component finding and retrieving
    public static T FindChildAndGetComponent<T>(Transform transform, string name) where T : MonoBehaviour
    {
        // Looks among direct children by name or slash path; returns null when there is no such
        // child, and also when the child lacks a T.
        Transform child = transform.FindChild(name);
        if (child == null)
        {
            return null;
        }

        return child.GetComponent<T>();
    }
    #endregion

    #region Enemy Intersections
    public static bool IntersectsEnemy(Enemy enemy, float radius)
    {
        Vector3 a = enemy.transform.position;

        // Only enemies no farther from the hero than this one are tested, so an enemy is blocked
        // only by those ahead of it.
        List<GameObject> enemies = Game.Instance.GetActiveEnemies();

        float sqDistToHero = GetSqDistToHero(enemy);
        float minSqDist = radius * radius;

        // Enemies in the Attack state get 0.8 added to the radius: with radius 1 the limit is 1
        // squared = 1 for others but 1.8 squared = 3.24 for attackers.
        float radiusBiased = radius + 0.8f;
        float minSqDistBiased = radiusBiased * radiusBiased;
        foreach (GameObject other in enemies)
        {
            Transform tfm = other.transform;

            // ignore self
            if (enemy.gameObject == tfm.gameObject)
            {
                continue;
            }

            Enemy otherEnemy = tfm.GetComponent<Enemy>();
            if (!otherEnemy.IsAlive())
            {
                continue;
            }
            
            // optimization: ensure enemy is closer to hero
            float sqOtherDistToHero = GetSqDistToHero(otherEnemy);
            // The comparison is strictly greater, so an enemy at exactly the same distance is
            // still tested.
            if (sqOtherDistToHero > sqDistToHero)
            {
                // other is already farther away from hero than current enemy
                continue;
            }

            Vector3 b = tfm.position;

            Vector2 otherPosXZ = new Vector2(b.x, b.z);
            Vector2 enemyPosXZ = new Vector2(a.x, a.z);
            Vector2 result = otherPosXZ - enemyPosXZ;
            float minSqDistActual = otherEnemy.EnemyState == Enemy.State.Attack ? minSqDistBiased : minSqDist;
            // Distances are compared squared in the XZ plane, ignoring height; the first enemy
            // found inside the limit ends the search.
            if (result.sqrMagnitude < minSqDistActual)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Squared horizontal distance to the hero, skipping the square root; the hero must exist.
    /// </summary>
    public static float GetSqDistToHero(Enemy enemy)
    {
        Vector3 a = enemy.transform.position;
        Vector2 vecA = new Vector2(a.x, a.z);
        
        Vector3 b = Game.Instance.Hero.transform.position;
        Vector2 vecB = new Vector2(b.x, b.z);
        Vector2 result = vecB - vecA;

        return result.sqrMagnitude;
    }

    public static bool IsInRangeOfHero(Enemy enemy, float distance)
    {
        float distanceSq = GetSqDistToHero(enemy);
        // Comparing squares keeps the test exact: distance 2 means a squared distance below 4, so
        // a hero exactly 2 away is out of range.
        return (distanceSq < (distance * distance));
    }

    public static Enemy GetEnemy(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        return obj.GetComponent<Enemy>();
    }
    #endregion

    public static void ResetTransform(Transform transform, bool useGhettoFix=false)
    {
        transform.localPosition = Vector3.zero;
        // With the flag set, the local rotation becomes 270 degrees about X instead of identity;
        // position and scale are always reset.
        transform.localRotation = useGhettoFix ? Quaternion.AngleAxis(270, Vector3.right) : Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void ResetChildTransforms(Transform parent)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform tfm = parent.GetChild(i);
            ResetTransform(tfm, false);
        }
    }

    public enum StringMatch
    {
        Exact,
        Leading,
        Partial,
    };

    public static Transform GetTransformWithName(Transform root, string name, StringMatch match=StringMatch.Exact)
    {
        // Exact ignores case; Leading needs the lowercased name at the start of the node's
        // lowercased name, and Partial needs it anywhere. For "Hand.L", "hand.l_end" passes
        // Leading, while "upper_hand.l" passes only Partial.
        if (match != StringMatch.Exact)
        {
            string rootNameLower = root.name.ToLower();
            int firstCharMatch = rootNameLower.IndexOf(name.ToLower());

            // we hard-reject any not-matching with first char offset != 0
            // else only reject if no substring match at all
            if (match == StringMatch.Leading && firstCharMatch == 0)
            {
                return root;
            }
            else if (match == StringMatch.Partial && firstCharMatch != -1)
            {
                return root;
            }
            // else fall through and search
        }
        else if (string.Compare(root.name, name, true) == 0)
        {
            return root;
        }

        // Depth-first, parent before children and children in order, so the first match in that
        // order is returned; null means nothing in the tree matched.
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            Transform result = GetTransformWithName(child, name, match);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Appends every component of type T found on the root and its
    /// descendants to the given list.
    /// </summary>
    public static void GetComponents<T>(Transform root, ref List<T> components) where T : Component
    {
        // GetComponent yields one T per object, so an object holding several adds only the first;
        // the list is filled parent before children.
        T comp = root.GetComponent<T>();
        if (comp != null)
        {
            components.Add(comp);
        }

        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            GetComponents<T>(child, ref components);
        }
    }

    public static GameObject CreateModel(string resourcePath, GameObject parent)
    {
        GameObject resource = Resources.Load(resourcePath) as GameObject;
        if (resource != null)
        {
            // Parenting happens before the reset, so the zeroed position, rotation and scale are
            // local to the parent; parent must not be null here, while CreateWeaponModel leaves
            // the model at the scene root when it is.
            GameObject obj = GameObject.Instantiate(resource);
            if (obj != null)
            {
                obj.transform.parent = parent.transform;
                ResetTransform(obj.transform);
                return obj;
            }
        }
        return null;
    }
    
    public static GameObject CreateWeaponModel(GameObject parent, Weapon weapon)
    {
        GameObject resource = Resources.Load(weapon.GetResourcePath()) as GameObject;
        if (resource != null)
        {
            GameObject obj = GameObject.Instantiate(resource);
            if (parent != null)
            {
                obj.transform.parent = parent.transform;
            }
            ResetTransform(obj.transform);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Given an Animator, assumes it is from a child of the hero and gets
    /// the component from the hero if one exists.
    /// </summary>
    /// <returns>
    /// The hero from the animator or null if not found.
    /// </returns>
    /// <param name='animator'>
    /// Animator.
    /// </param>
    public static Hero GetHeroFromAnimator(Animator animator)
    {
        GameObject obj = animator.gameObject;
        
        // Only the animator's direct parent is checked for a Hero.
        if (obj == null || obj.transform.parent == null)
        {
            return null;
        }
        
        return obj.transform.parent.GetComponent<Hero>();
    }
    

    public class ValueCountAnimator
    {
        public enum Direction
        {
            Force,
            Up,
            Down,
        };

        /// <summary>
        /// Receives the value to show after each change and whether it came from a forced set or a
        /// step up or down.
        /// </summary>
        public delegate void ValueCountCallback(int curval, Direction direction);

        public ValueCountAnimator()
        {
            // Each kStepTime of elapsed time allows one step.
            mTimer.SetTriggerTime(kStepTime); // decrement by mStepValue-sized increments
        }

        public void SetCallback(ValueCountCallback callback)
        {
            mCallback = callback;
        }

        public void SetDurationRamp(int maxValue, float atDuration)
        {
            // A difference of maxValue or more takes about atDuration seconds to count through;
            // smaller differences take proportionally less.
            mMaxValue = maxValue;
            mAtDuration = atDuration;
        }

        /// <summary>
        /// Without forceCurValue the shown value counts toward the target in later Update calls;
        /// with it, the value jumps and the callback fires once with Force.
        /// </summary>
        public void SetValue(int target, bool forceCurValue = false)
        {
            mTarget = target;
            UpdateStepValue(target);
            if (forceCurValue)
            {
                mCurVal = mTarget;
                UpdateLabelValue(Direction.Force);
            }
        }

        private void UpdateStepValue(int target)
        {
            // With the defaults 5000 and 10 s, a difference of 1000 gives ratio 0.2, 2 s, 100
            // steps of 10; a difference of 20000 is clamped to ratio 1, 10 s, 500 steps of 40.
            int diff = Mathf.Abs(target - mCurVal);
            
            // [0, mMaxValue] -> [0, 1]
            float ratio = (float)diff / (float)mMaxValue;
            ratio = Mathf.Clamp01(ratio);
            
            // [0, 1] -> [0, mAtDuration]
            float time = ratio * mAtDuration;
            
            // [0, mAtDuration] -> [1, MaxStepCount]
            int steps = Mathf.CeilToInt(time / kStepTime);
            
            // The step is fixed when SetValue is called, from the value shown at that moment; it
            // is at least 1, so a ramp with more steps than the difference still advances.
            mStepValue = Mathf.Max(1, Mathf.RoundToInt((float)diff / (float)steps));
        }

        private void UpdateLabelValue(Direction direction)
        {
            if (mCallback != null)
                mCallback.Invoke(mCurVal, direction);
        }

        public void Update(float dtSec)
        {
            // Once the shown value equals the target, nothing happens, and the timer does not
            // advance either.
            if (mTarget != mCurVal)
            {
                // sanity check time and moderate framerate
                if (mTimer.Update(dtSec) == true)
                {
                    bool bUp = (mTarget - mCurVal) > 0;
                    if (bUp)
                    {
                        // timer expired; increase
                        mCurVal += mStepValue;
                        // The last step is clipped to the target so the value never passes it; for
                        // example 995 plus a step of 10 stops at 1000.
                        if (mCurVal > mTarget)
                        {
                            mCurVal = mTarget;
                        }
                    }
                    else
                    {
                        // timer expired; decrease
                        mCurVal -= mStepValue;
                        if (mCurVal < mTarget)
                        {
                            mCurVal = mTarget;
                        }
                    }

                    // Reports the new value with the step's direction; the timer then restarts, so
                    // the next step waits another kStepTime and each Update call runs at most one
                    // step.
                    UpdateLabelValue(bUp ? Direction.Up : Direction.Down);

                    // recycle the timer
                    mTimer.ResetTimer(true);
                }
            }
        }

        private int mTarget = 0;
        /// <summary>
        /// The value last reported through the callback, which Update moves toward mTarget.
        /// </summary>
        private int mCurVal = 0;

        private static float kStepTime = 0.02f;

        private int mStepValue = 1;

        private int mMaxValue = 5000;
        private float mAtDuration = 10.0f; // at maximum [mMaxValue] value, this should be roughly the total time spent transitioning

        private StateTimer mTimer = new StateTimer(false);

        private ValueCountCallback mCallback;
    }
}
