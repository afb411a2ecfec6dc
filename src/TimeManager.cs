using UnityEngine;

/// <summary>
/// The game's clock. Scale is the game's time scale (0.2 while the hero dies, 0.7 at low health)
/// and is handed to Unity's Time.timeScale, so animations, coroutines and tweens slow with it;
/// Game.OnPause writes timeScale 0 and 1 directly, which is why it refuses while the hero dies.
/// dtSec is the frame time without that scale, zero while paused (timeScale 0): the game's timers
/// apply Scale only where they ask for it (DyingState runs its 3 s at Scale; others pass 1), so
/// the slow motion is not applied twice.
/// </summary>
public class TimeManager
{
    private static TimeManager sInstance = null;
    private float mScale = 1.0f;

    TimeManager()
    {
    }

    public static TimeManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new TimeManager();
            }
            return sInstance;
        }
    }

    public float Scale
    {
        get { return mScale; }
        set
        {
            mScale = value;
            Time.timeScale = value;
        }
    }

    public float dtSec
    {
        get { return Time.timeScale > 0.0f ? Time.unscaledDeltaTime : 0.0f; }
    }
}
