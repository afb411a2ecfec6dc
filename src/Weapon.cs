using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the items on the ItemsBehaviour prefabs (sword, bow, shield, arrow). The hero hands its
/// touch input to the active weapon, which answers with the animation trigger to play, and reads
/// back the enemies the last swing hit. The base weapon does nothing with input.
/// </summary>
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// InGame sends the type's number to analytics, so the order must not change.
    /// </summary>
    public enum WeaponType
    {
        Unknown,
        Melee,
        Range,
        Projectile
    }

    // Inspector
    public string ModelPath = string.Empty;     // resource of the model GameUtils.CreateWeaponModel loads
    public AudioClip WeaponChangeSound;         // played when the hero draws this weapon

    protected bool mCharged = false;
    protected HashSet<Enemy> mCollidingEnemies = new HashSet<Enemy>();

    public virtual WeaponType Type { get { return WeaponType.Unknown; } }

    public string GetResourcePath()
    {
        return ModelPath;
    }

    /// <summary>
    /// Back to the state of a new game: uncharged, no hits, no attack under way.
    /// </summary>
    public virtual void Reset()
    {
        mCharged = false;
        mCollidingEnemies.Clear();
        ResetAttack();
    }

    public virtual string OnInputDown(Vector3 pos, bool onHero)
    {
        return string.Empty;
    }

    public virtual void OnInputDrag(GameObject touched, Vector3 pos)
    {
    }

    public virtual string OnInputUp(Vector3 pos, Quaternion heroRotation, bool special)
    {
        return string.Empty;
    }

    /// <summary>
    /// Gives the two points the hero turns along (from fromLocal toward toLocal); the hero faces
    /// the touch unless the weapon says otherwise.
    /// </summary>
    public virtual void UpdatePositionVectors(Vector3 from, Vector3 to, out Vector3 fromLocal, out Vector3 toLocal)
    {
        fromLocal = from;
        toLocal = to;
    }

    /// <summary>
    /// Ends the touch that drove the attack; the enemies hit stay until ResetEnemies, since the
    /// attack animation reads them when it ends.
    /// </summary>
    public virtual void ResetAttack()
    {
    }

    public virtual string ExecuteSpecialAttack()
    {
        SetChargeState(true);
        return string.Empty;
    }

    public void SetChargeState(bool charged)
    {
        mCharged = charged;
    }

    public bool GetChargeState()
    {
        return mCharged;
    }

    public HashSet<Enemy> GetCollidingEnemies()
    {
        return mCollidingEnemies;
    }

    public void ResetEnemies()
    {
        mCollidingEnemies.Clear();
    }

    public virtual int GetAmmoCount()
    {
        return 0;
    }

    public virtual void SetAmmoCount(int count)
    {
    }

    /// <summary>
    /// The living enemies under the "Enemies" object.
    /// </summary>
    protected static List<Enemy> GetLivingEnemies()
    {
        List<Enemy> living = new List<Enemy>();
        List<GameObject> active = Game.Instance.GetActiveEnemies();
        if (active == null)
        {
            return living;
        }

        foreach (GameObject obj in active)
        {
            Enemy enemy = obj.GetComponent<Enemy>();
            if (enemy != null && enemy.IsAlive())
            {
                living.Add(enemy);
            }
        }
        return living;
    }

    protected static float GroundDistance(Vector3 a, Vector3 b)
    {
        return new Vector2(a.x - b.x, a.z - b.z).magnitude;
    }

    /// <summary>
    /// Distance on the ground (xz) from a point to the segment a-b.
    /// </summary>
    protected static float GroundDistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
    {
        Vector2 p = new Vector2(point.x, point.z);
        Vector2 s = new Vector2(a.x, a.z);
        Vector2 seg = new Vector2(b.x, b.z) - s;
        float t = 0.0f;
        if (seg.sqrMagnitude > 0.0f)
        {
            t = Mathf.Clamp01(Vector2.Dot(p - s, seg) / seg.sqrMagnitude);
        }
        return (s + seg * t - p).magnitude;
    }
}
