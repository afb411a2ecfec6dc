/*
 * Pulses a meter and its background sprite while the tutorial is at its Status stage. Handle turns
 * tutorial stages into Animate calls. Animate records which parts to drive in a bit mask and
 * resumes or pauses a one-second StateTimer. While the timer runs, Update sets the meter from the
 * timer and cycles the background between red and yellow. Pausing restores the saved meter value
 * and a white background.
 */
using UnityEngine;


public class Healthbar : MonoBehaviour, IHandle<TutorialMessage>
{
    /// <summary>
    /// The values are bit flags, so they combine: Meter | Background is 3.
    /// </summary>
    public enum Target
    {
        Meter = 1 << 0,
        Background = 1 << 1
    }

    private static float kMeterFillTime = 1.0f;

    private int mTargetFlags;
    private UISprite mBackground;
    private UIProgressBar mProgressBar;
    /// <summary>
    /// Saved when animation starts and written back when it stops. It defaults to 1, a full meter.
    /// </summary>
    private float mMeterValue = 1f;
    private StateTimer mTimer = new StateTimer(false);

    private float mBackgroundTimer;

    void Start()
    {
        Game.Messenger.Subscribe(this);
        mProgressBar = gameObject.GetComponent<UIProgressBar>();
        mTimer.SetTriggerTime(kMeterFillTime);
        mTimer.ResetTimer(false);
        mBackground = gameObject.GetComponent<UISprite>();
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void Update()
    {
        // While paused, the meter and colour keep their last values until Animate(false) restores
        // them.
        if (!mTimer.IsRunning())
        {
            return;
        }

        if (mTimer.Update(TimeManager.Instance.dtSec))
        {
            // The timer is reset each time it triggers, so the meter restarts its one-second
            // sweep.
            mTimer.ResetTimer(true);
        }

        if ((mTargetFlags & (int)Target.Meter) != 0)
        {
            mProgressBar.value = 1f - mTimer.GetElapsedPercentage();
        }

        // The phase grows by 5 radians per second, so one cosine cycle takes about 1.26 s. Lerp
        // clamps t to 0..1, so the colour stays red while the cosine is negative.
        mBackgroundTimer += 5f * TimeManager.Instance.dtSec;
        float lfade = Mathf.Cos(mBackgroundTimer);
        if ((mTargetFlags & (int)Target.Background) != 0)
        {
            mBackground.color = Color.Lerp(Color.red, Color.yellow, lfade);
        }
    }

    public void Animate(bool animate, int targetFlags)
    {
        // The mask is replaced on every call, so Update only touches the parts named in the latest
        // call.
        mTargetFlags = targetFlags;

        if (animate)
        {
            //these are set up regardless of whether we want o read or set it .. defaults correctly as needed
            if (mProgressBar != null && (targetFlags & (int)Target.Meter) != 0)
            {
                // Saves the meter only when it is one of the targets.
                mMeterValue = mProgressBar.value;
            }

            mTimer.Resume();
        }
        else
        {
            mTimer.Pause();
            if (mProgressBar != null && (targetFlags & (int)Target.Meter) != 0)
            {
                mProgressBar.value = mMeterValue;
            }

            if (mBackground != null && (targetFlags & (int)Target.Background) != 0)
            {
                mBackground.color = Color.white;
            }
        }
    }

    public void Handle(TutorialMessage msg)
    {
        if (msg.mStage == Tutorial.Stage.Status)
        {
            // Status starts both parts; Final or Completed stops both; other stages change
            // nothing.
            Animate(true, (int)(Target.Meter | Target.Background));
        }
        else if (msg.mStage == Tutorial.Stage.Final || msg.mStage == Tutorial.Stage.Completed)
        {
            Animate(false, (int)(Target.Meter | Target.Background));
        }
    }
}
