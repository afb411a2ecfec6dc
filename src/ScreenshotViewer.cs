/*
 * Shows the stored mobile screenshot in a frame tilted up to 5 degrees either way, fades it in
 * over half a second and hides it again after five seconds. Init must run before Open. The owner
 * must call Update every frame, because the one timer both drives the fade and decides when to
 * hide the frame.
 */
using UnityEngine;

public class ScreenshotViewer
{
    private Transform mFrame;
    private StateTimer mTimer = new StateTimer();

    public ScreenshotViewer()
    {
        mTimer.SetTriggerTime(5f);
    }//ctor

    public void Init(Transform screenshotFrame)
    {
        mFrame = screenshotFrame;
        NGUITools.SetActive(mFrame.gameObject, false);
    }//Init

    public void Open()
    {
        var frame = mFrame.transform.GetChild(0);
        var image = frame.GetComponent<UITexture>();
        var texture = Persistence.Instance.Mobile.Screenshot;
        image.mainTexture = texture;
        NGUITools.SetActive(mFrame.gameObject, true);

        UpdateFrameAlpha(0f, true);
        mFrame.transform.localRotation = Quaternion.AngleAxis(Random.Range(-5f, 5f), Vector3.forward);
        

        mTimer.Resume();
    }

    public bool IsOpen()
    {
        return mTimer.IsRunning();
    }

    /// <summary>
    /// With reset set, alpha drops to 0 first, so the call in Open starts fully transparent. The
    /// sum is clamped to 0..1, e.g. 0.9 + 0.2 becomes 1. Adding 2 per second reaches full opacity
    /// in 0.5 s.
    /// </summary>
    private void UpdateFrameAlpha(float delta, bool reset = false)
    {
        var sprite = mFrame.GetComponent<UISprite>();
        var color = sprite.color;

        if (reset)
            color.a = 0f;

        color.a += delta;
        
        color.a = Mathf.Clamp01(color.a);
        sprite.color = color;
    }

    public void Update()
    {
        if (mTimer.IsRunning())
            UpdateFrameAlpha(2f * Time.deltaTime);
        



        if (mTimer.Update(Time.deltaTime))
        {
            if (mFrame != null)
                NGUITools.SetActive(mFrame.gameObject, false);
            mTimer.ResetTimer();
        }
        
    }
}
