/// <summary>
/// Averages the frame rate over an interval and reports it through the callback at the end of
/// each interval. Frames without time (paused) are not counted.
/// </summary>
public class FrameRateCounter
{
    public delegate void FrameRateCallback(float fps, string str);

    private float mInterval = 1.0f;
    private FrameRateCallback mCallback;
    private float mTime = 0.0f;
    private int mFrames = 0;

    public void Init(float interval, FrameRateCallback callback)
    {
        mInterval = interval;
        mCallback = callback;
        mTime = 0.0f;
        mFrames = 0;
    }

    public void Update(float dt)
    {
        if (dt <= 0.0f)
        {
            return;
        }

        mTime += dt;
        mFrames++;
        if (mTime >= mInterval)
        {
            float fps = mFrames / mTime;
            if (mCallback != null)
            {
                mCallback(fps, fps.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " FPS");
            }
            mTime = 0.0f;
            mFrames = 0;
        }
    }
}
