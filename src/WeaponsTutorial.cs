/*
 * Drives the weapon tutorial panel: an instruction label and a hand cursor that follows a spawned
 * enemy. Init chooses the text for Jab, Swipe or Arrow. An EnemySpawnMessage shows the cursor and,
 * for Swipe, adds marker objects on either side of the enemy. Each frame, a looping timer gives a
 * 0 to 1 fraction that moves an anim marker from the start marker to the end marker, and the
 * cursor is placed over that marker, or over the enemy itself during Jab. Enemy death and every
 * stage message remove the markers, and Arrow builds new ones along a line through the hero.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves a transform in a straight line, from where it was at Init up to yOffset higher, as its
/// timer's elapsed fraction grows. Init must be called before Update.
/// </summary>
public class CursorState
{
    StateTimer mTimer = new StateTimer(false);
    float mDuration;
    Transform mTransform;
    
    Vector3 mStart;
    Vector3 mEnd;

    public void Init(float duration, float yOffset, Transform transform)
    {
        mTransform = transform;
        mDuration = duration;
        // The start point is captured at Init, so moving the transform later does not change the
        // path.
        mStart = transform.position;
        mEnd = mStart;
        mEnd.y += yOffset;
    }

    // return true when done
    public bool Update(float dtSec)
    {
        // Updated at a time scale of 1.0, independent of mDuration.
        bool done = mTimer.Update(dtSec, 1.0f);
        float percentage = mTimer.GetElapsedPercentage();
        // Vector3.Lerp clamps the fraction. For example, 0.5 places the transform yOffset/2 above
        // the start.
        Vector3 lerped = Vector3.Lerp(mStart, mEnd, percentage);
        mTransform.position = lerped;

        return done;
    }
}

public class WeaponsTutorial : TutorialSubPanel, IHandle<TutorialMessage>, IHandle<EnemyDieMessage>, IHandle<EnemySpawnMessage>
{
    UIWidget mCursor;       // finger icon (not the position rep)
    Transform mHand;        // position under finger

    Transform mBlip;        // sketchy blue dude next to hand - used to indicate player is touching to attack
    UILabel mText;          // text message displayed in bubble under finger cursor

    Transform mEnemy;       // Ensemy we spawn to trigger attack

    GameObject mStart;      // positions under cursor
    GameObject mEnd;
    GameObject mAnim;

    /// <summary>
    /// Used by AnimateDown: the hand starts yDist above its rest height and drops back over
    /// duration seconds.
    /// </summary>
    const float yDist = 0.1f;          // how much we want cursor to move up/down
    const float duration = 0.5f;       // how long it takes to move up and down

    Tutorial.Stage mStage;

    /// <summary>
    /// Drives the cursor's path fraction. Start sets its trigger time to kOffsetY, and Update
    /// restarts it each time it fires.
    /// </summary>
    StateTimer mTimer = new StateTimer(false);

    const float kOffsetY = 0.9f;
    /// <summary>
    /// Height added above the hero for the Arrow path's start and end markers.
    /// </summary>
    static Vector3 kOffset = new Vector3(0, kOffsetY, 0f);

    void Awake()
    {
        // Awake requires the children Text, Cursor, Cursor/Hand and Hand/Blip; if one is missing,
        // the following member access fails.
        Transform child = transform.FindChild("Text");
        mText = child.GetComponent<UILabel>();

        child = transform.FindChild("Cursor");
        mCursor = child.GetComponent<UIWidget>();

        mHand = mCursor.transform.FindChild("Hand");
        mBlip = mHand.transform.FindChild("Blip");
    }

    // Use this for initialization
    void Start()
    {
        Game.Messenger.Subscribe(this);
        // The cursor stays hidden until an enemy spawns.
        NGUITools.SetActive(mCursor.gameObject, false);

        mTimer.SetTriggerTime(kOffsetY);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (mTimer.Update(TimeManager.Instance.dtSec, 1.0f))
        {
            // Restarting the timer each time it fires makes the fraction rise from 0 to 1 and jump
            // back, so the cursor sweeps repeatedly from start to end.
            mTimer.ResetTimer(true);
        }

        // move momentum of hand along path
        if (mCursor != null && mEnemy != null)
        {
            float percentage = mTimer.GetElapsedPercentage();

            percentage = Mathf.Clamp01(percentage);
            if (mStage == Tutorial.Stage.Jab)
            {
                // During Jab, the cursor sits on the enemy itself and no markers are used.
                NGUIMath.OverlayPosition(mCursor.transform, mEnemy);
            }
            else if (mStart != null && mEnd != null)
            {
                // Swipe markers are children of the enemy and move with it, so the anim point is
                // recomputed each frame from their current world positions.
                Vector3 lerped = Vector3.Lerp(mStart.transform.position, mEnd.transform.position, percentage);

                mAnim.transform.position = lerped;
                NGUIMath.OverlayPosition(mCursor.transform, mAnim.transform);
            }

            // Runs after every overlay so that the cursor always ends at z = 1, whatever depth the
            // overlay produced.
            FixCursorZDepth();
        }
    }

    void FixCursorZDepth()
    {
        Vector3 cursorPosition = mCursor.transform.position;
        cursorPosition.z = 1.0f;
        mCursor.transform.position = cursorPosition;
    }

    public void SetText(string text)
    {
        if (mText == null)
        {
            return;
        }

        mText.text = text;
    }

    public override void Init(Tutorial.Stage stage)
    {
        mStage = stage;

        // Any stage other than the three below gets an empty label.
        string text = string.Empty;

        switch (stage)
        {
            case Tutorial.Stage.Jab:
                {
                    text = "Tap the screen to jab.";
                }
                break;
            case Tutorial.Stage.Swipe:
                {
                    text = "Swipe the screen to swing";
                }
                break;
            case Tutorial.Stage.Arrow:
                {
                    text = "Press on Hero, pull away, and release to shoot";

                }
                break;
        }

        mText.text = text;
    }

    public void Handle(EnemySpawnMessage msg)
    {
        if (mCursor != null)
        {
            NGUITools.SetActive(mCursor.gameObject, true);
            // The most recent spawn replaces any enemy already being tracked.
            mEnemy = msg.mEnemy.transform;

            if (mStage == Tutorial.Stage.Swipe)
            {
                // Only Swipe builds markers on spawn. Arrow markers are built in
                // Handle(TutorialMessage) when that stage begins while an enemy is present.
                CreateFlankObjects(mEnemy);
            }
            else if (mStage == Tutorial.Stage.Jab)
            {
                // nothing
            }
        }
    }

    /// <summary>
    /// AnimateDown and Delay call each other through tween completion callbacks. The hand jumps up
    /// by yDist, drops linearly, then waits, for as long as an enemy exists. With no enemy, the
    /// hand snaps to its local origin and the loop stops.
    /// </summary>
    private void AnimateDown()
    {
        Vector3 startPos = mHand.transform.position;
        float restY = startPos.y;
        startPos.y += yDist;
        mHand.transform.position = startPos;

        // animate down
        if (mEnemy != null)
        {
            mHand.transform.DOMoveY(restY, duration).SetEase(Ease.Linear).OnComplete(Delay);
        }
        else
        {
            mHand.transform.localPosition = Vector3.zero;
        }

        NGUITools.SetActive(mBlip.gameObject, false);
    }

    private void Delay()
    {
        Vector3 handPos = mHand.transform.position;

        if (mEnemy != null)
        {
            // Tweening to the current height keeps the hand still for 0.25 seconds, which acts as
            // a pause before the next AnimateDown.
            mHand.transform.DOMoveY(handPos.y, 0.25f).OnComplete(AnimateDown);
        }
        else 
        {
            mHand.transform.localPosition = Vector3.zero;
        }

        // The blip shows only during the pause and is hidden while the hand drops.
        NGUITools.SetActive(mBlip.gameObject, true);
    }

    private void CleanupCursorObjects()
    {
        // clean up start positions
        if (mStart != null)
        {
            NGUITools.Destroy(mStart);
            // Each field is set to null so that Update and later cleanups treat the marker as
            // gone.
            mStart = null;
        }

        // clean up end positions
        if (mEnd != null)
        {
            NGUITools.Destroy(mEnd);
            mEnd = null;
        }

        // clean up anim positions
        if (mAnim != null)
        {
            NGUITools.Destroy(mAnim);
            mAnim = null;
        }
    }

    public void Handle(EnemyDieMessage msg)
    {
        // hide graphics showing where to point
        CleanupCursorObjects();

        // Clearing mEnemy stops Update from moving the cursor and ends the hand tween loop at its
        // next callback.
        mEnemy = null;

        if (mCursor != null)
        {
            NGUITools.SetActive(mCursor.gameObject, false);
        }
    }

    // NOTE: Only called when an enemy is killed (by design) - it's used to send
    // message that stage is complete
    public void Handle(TutorialMessage msg)
    {
        CleanupCursorObjects();

        if (mCursor != null)
        {
            // Only Arrow keeps the cursor visible, reusing the enemy already present. Other stages
            // hide it until the next spawn shows it again.
            NGUITools.SetActive(mCursor.gameObject, msg.mStage == Tutorial.Stage.Arrow);
        }

        if (msg.mStage == Tutorial.Stage.Arrow)
        {
            // setup the target objects under the enemy so we can
            // track the momentum
            if (mEnemy != null)
            {
                CreateInlineObjects(mEnemy);
            }
        }
        else if (msg.mStage == Tutorial.Stage.Special)
        {
            // Show special arrow on UI. Normally this is just triggered by pick up.
            Game.Messenger.Publish(new HeroProjectileMessage(Game.Instance.Items.ArrowCountInitial));
        }
    }

    void CreateFlankObjects(Transform enemy)
    {
        // Start and end sit 1.5 units to the left and right of the enemy in its local space and
        // follow it. Anim has no parent, and Update positions it every frame.
        mStart = new GameObject("start");
        mEnd = new GameObject("end");
        mAnim = new GameObject("anim");

        mStart.transform.parent = enemy;
        mEnd.transform.parent = enemy;

        mStart.transform.localPosition = new Vector3(-1.5f, 0.0f, 0.0f);
        mEnd.transform.localPosition = new Vector3(1.5f, 0.0f, 0.0f);

        mAnim.transform.position = mStart.transform.position;
    }

    public void CreateInlineObjects(Transform enemy)
    {
        mStart = new GameObject("start");
        mEnd = new GameObject("end");
        mAnim = new GameObject("anim");

        mStart.transform.position = Game.Instance.Hero.transform.position + kOffset;
        mStart.transform.localPosition = kOffset;

        // create a trajectory from hero going through enemy
        
        Vector3 direction = enemy.transform.position - Game.Instance.Hero.transform.position;
        // Flattening y keeps the path horizontal, so the length of 3 below is measured on the
        // ground plane.
        direction.y = 0.0f;
        direction = -direction;

        // Example: with the hero at the origin and the enemy at (4, 0, 3), the negated direction
        // (-4, 0, -3) becomes (-2.4, 0, -1.8). Since end has no parent, it lands at (-2.4, 0.9,
        // -1.8) in world space.
        direction = direction.normalized * 3.0f;

        mEnd.transform.localPosition = direction + kOffset;

        mAnim.transform.position = mStart.transform.position;

    }

    /// <summary>
    /// Raises the given transform by yOffset in world space.
    /// </summary>
    void OffsetYPosition(Transform transform, float yOffset)
    {
        Vector3 pos = transform.position;
        pos.y += yOffset;
        transform.position = pos;
    }

    /// <summary>
    /// Turns the Animator on the hand on or off; the hand must have one. Does nothing while mCursor
    /// is null.
    /// </summary>
    void AnimateCursor(bool animate)
    {
        if (mCursor == null)
        {
            return;
        }

        Animator anim = mHand.GetComponent<Animator>();
        anim.enabled = animate;
    }

    /// <summary>
    /// Inside WeaponsTutorial, the name CursorState refers to this enum, which hides the top-level
    /// CursorState class.
    /// </summary>
    public enum CursorState
    {
        Moving,
        Pointing
    }
}
