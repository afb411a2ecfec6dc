using UnityEngine;

/// <summary>
/// Counts time up to a trigger time. Update returns true once, on the update that reaches the
/// trigger time, and stops the timer there; callers restart it with ResetTimer(true).
/// </summary>
public class StateTimer
{
    private float mElapsed = 0.0f;
    private float mTriggerTime = 0.0f;
    private bool mRunning;

    public StateTimer(bool start = false)
    {
        mRunning = start;
    }

    /// <summary>
    /// Arms the timer: counting starts from zero towards the new trigger time.
    /// </summary>
    public void SetTriggerTime(float triggerTime)
    {
        mTriggerTime = triggerTime;
        mElapsed = 0.0f;
        mRunning = true;
    }

    /// <summary>
    /// Back to zero with the same trigger time, running or stopped.
    /// </summary>
    public void ResetTimer(bool start = false)
    {
        mElapsed = 0.0f;
        mRunning = start;
    }

    public bool Update(float dt, float scale = 1.0f)
    {
        if (!mRunning)
        {
            return false;
        }

        mElapsed += dt * scale;
        if (mElapsed < mTriggerTime)
        {
            return false;
        }

        mElapsed = mTriggerTime;
        mRunning = false;
        return true;
    }

    public bool IsRunning()
    {
        return mRunning;
    }

    /// <summary>
    /// Pause and Resume keep the elapsed time.
    /// </summary>
    public void Pause()
    {
        mRunning = false;
    }

    public void Resume()
    {
        mRunning = true;
    }

    /// <summary>
    /// Elapsed share of the trigger time, 0..1.
    /// </summary>
    public float GetElapsedPercentage()
    {
        return mTriggerTime > 0.0f ? Mathf.Clamp01(mElapsed / mTriggerTime) : 0.0f;
    }
}
