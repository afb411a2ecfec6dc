/*
 * Drives the camera rig with DOTween tweens. Start stores the scene position as the play position
 * and flies an intro spiral that ends there. The intro publishes AllowInputMessage once, and
 * StartPlayMessage jumps it ahead. A live HeroDeathMessage starts a short exit path that publishes
 * one ScreenshotMessage, and the camera then looks at the hero's head. Cinematic mode orbits a
 * fixed circle. Each LateUpdate aims the child camera, using mState and mFocusHeight to pick its
 * focus.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


public class CameraController : MonoBehaviour,IHandle<StartPlayMessage>,IHandle<HeroDeathMessage>
{
	private Tween mIntroTween;	
	private Tween mExitTween;
	
	private Transform mCamera;
    private Vector3 mPlayPosition = new Vector3();
	private bool mAllowInputSent = false;

    private bool mScreenshotTaken = false;

    private List<Vector3> mCinematicPath;

    public enum CameraState
    {
        Normal,
        Death,
        Cinematic,
    }
    private CameraState mState = CameraState.Normal;
    
    private float mFocusHeight = kDefaultFocusHeight;
    private static float kIntroAnimationTime = 8.0f;    // lower is faster, keep > kIntroSkipTime
    /// <summary>
    /// Static fields initialise in text order, so this reads the 8 second length declared above and
    /// comes to 6 seconds. Declared above kIntroAnimationTime, it would be 0.
    /// </summary>
    private static float kIntroSkipTime = 0.75f * kIntroAnimationTime;
    private static float kDeathAnimationTime = 0.25f;
    private static float kDeathCamDistance = 1.75f;
    private static float kDefaultFocusHeight = 1.0f;
    private static float kDeathFocusHeight = 0.25f;
	
	#region Unity Events
	// Use this for initialization
	void Start () {
        Game.Messenger.Subscribe(this);
        // The play position must be stored before InitCameraPath, which ends the intro there.
        // Leaving cinematic mode also returns the camera to it.
        mPlayPosition = transform.position;
	    InitCameraPath();
	}

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }
    #endregion

    #region Camera
    void InitCameraPath()
    {
        List<Vector3> path = new List<Vector3>();        
        float radius = 2.0f;
        float height = 1.5f;
        int numPoints = 10;
        // The step is about 0.807 radians, so the ten spiral points sweep roughly 7.3 radians from
        // -π/2, starting at (0, 1.5, 2). The radius grows to 3.8, and the height climbs by steps
        // that each grow 1%.
        float stepAngle = MathUtils.TWO_PI + MathUtils.QUARTER_PI + 1.0f;
        stepAngle /= numPoints;
        float heightStep = 0.2f;
        float radiusStep = 0.2f;
        float angle = -MathUtils.HALF_PI;
        
        for (int i = 0; i < numPoints; i ++)
        {
            float cosR = Mathf.Cos(angle);
            float sinR = -Mathf.Sin(angle);
            Vector3 point = new Vector3(radius * cosR, height, radius * sinR);
            path.Add(point);
            
            angle += stepAngle;
            height += heightStep;
            heightStep *= 1.01f;
            radius += radiusStep;
        }

        #region Lerp to end position
        // Points at a third and two thirds of the way to the play position, then the play position
        // itself, make 13 points in all. This lets the Catmull-Rom curve settle onto the play
        // spot.
        Vector3 end = path[path.Count - 1];
        Vector3 alpha = end + 0.33f * (mPlayPosition - end);
        Vector3 beta = end + 0.66f * (mPlayPosition - end);
        path.Add(alpha);
        path.Add(beta);
        path.Add(mPlayPosition); 
        #endregion
        
        transform.position = path[0];
        mIntroTween = transform.DOPath(path.ToArray(), kIntroAnimationTime, PathType.CatmullRom, PathMode.Full3D, 5)                        
                        .SetOptions(false).SetLoops(0).SetEase(Ease.InOutSine)
                        .OnUpdate(IntroTweenCallback);
        
        mCamera = transform.GetChild(0);
        mAllowInputSent = false;
        mFocusHeight = kDefaultFocusHeight;
	}

    void IntroTweenCallback()
    {
        // The flag makes AllowInputMessage go out only once, on the first update at or past 6
        // seconds.
        if (mIntroTween.fullPosition >= kIntroSkipTime && mAllowInputSent == false)
        {
            Game.Messenger.Publish(new AllowInputMessage(true));
            mAllowInputSent = true;
        }            
    }


    void InitCinematicCameraPath()
    {
        if (mCinematicPath == null)
        {
            mCinematicPath = new List<Vector3>();
            float radius = 9.0f;
            float height = 4.0f;
            float stepAngle = MathUtils.QUARTER_PI;
            float angle = (0.0f / 360.0f) * MathUtils.TWO_PI;
            for (int i = 0; i < 8; i++)
            {
                float cosR = Mathf.Cos(angle);
                float sinR = -Mathf.Sin(angle);
                Vector3 point = new Vector3(radius * cosR, height, radius * sinR);
                mCinematicPath.Add(point);
                // Eight steps of a quarter pi close a full circle at radius 9 and height 4.
                angle += stepAngle;
            }
        }

        // The circle is built on first use and then reused. The camera glides for one second to
        // its first point, after which TweenToCircleCallback loops the closed path forever at 12
        // seconds a lap.
        transform.DOMove(mCinematicPath[0], 1.0f).OnComplete(TweenToCircleCallback);
    }

    void TweenToCircleCallback()
    {
        int loops = -1;
        transform.DOPath(mCinematicPath.ToArray(), 12.0f, PathType.CatmullRom, PathMode.Full3D, 5)                        
                        .SetOptions(true).SetLoops(loops).SetEase(Ease.Linear);
    }

    void InitDeathCameraPath()
    {        
        Transform heroTransform = Game.Instance.Hero.transform;
        float heroY = heroTransform.rotation.eulerAngles.y;
        // The exit point lies 1.75 units from the world origin at height 1, in the hero's facing
        // direction turned by up to 50 degrees either way.
        float angle = heroY + Random.Range(-50.0f, 50.0f);
        Quaternion camRotation = Quaternion.AngleAxis(angle, Vector3.up);
        Vector3 exitPoint = camRotation * Vector3.forward * kDeathCamDistance;
        exitPoint.y = 1.0f;
        List<Vector3> path = new List<Vector3>();
        path.Add(transform.position);
        path.Add(exitPoint);
        mExitTween = transform.DOPath(path.ToArray(), kDeathAnimationTime, PathType.CatmullRom, PathMode.Full3D, 5).SetEase(Ease.Linear)
                        .OnUpdate(ExitTweenCallback);

        mFocusHeight = kDeathFocusHeight;
        mScreenshotTaken = false;
    }

    void ExitTweenCallback()
    {
        // With the default scale of 0.71, the screenshot goes out 0.1775 seconds into the 0.25
        // second exit.
        if (mExitTween.fullPosition >= (ScreenshotTimeScale * kDeathAnimationTime) && mScreenshotTaken == false)
        {
            Dbg.Log("Screenshot: Smile!");
            Game.Messenger.Publish(new ScreenshotMessage());
            mScreenshotTaken = true;
        }
    }    
    #endregion

    void UpdateCameraLookAt()
    {
        if (mCamera != null)
        {            
            // The focus is a point above the world origin at mFocusHeight: 1 normally, or 0.25
            // after a death path if the hero is gone.
            Vector3 focus = new Vector3(0.0f, mFocusHeight, 0.0f);

            // have camera focus on hero during death animation
            if (mState == CameraState.Death)
            {                
                Hero hero = Game.Instance.Hero;
                if (hero != null)
                {
                    focus = hero.Head.position;
                }
            }
            mCamera.LookAt(focus, Vector3.up);
        }
    }    

    #region Public Methods
    public void Reset()
    {
        // DOTween.Clear kills every tween, not just the camera's, before the intro is rebuilt.
        DOTween.Clear();
        mState = CameraState.Normal;
        InitCameraPath();
    }

    public void SetCinematicCamera(bool cinematic)
    {
        mState = cinematic ? CameraState.Cinematic : CameraState.Normal;

        if (cinematic)
        {
            InitCinematicCameraPath();
        }
        else
        {
            DOTween.Clear();            
            transform.position = mPlayPosition;
        }
    }
    #endregion

    #region Message Handlers    
    public void Handle(StartPlayMessage msg)
    {
        // Jumps the intro to 6 seconds, so its last 2 seconds still play.
        mIntroTween.fullPosition = kIntroSkipTime;
    }

    public void Handle(HeroDeathMessage msg)
    {
        if (msg.mExpired == false)
        {
            InitDeathCameraPath();
            mState = CameraState.Death;
        }
    }

    [Range(0.0f, 1.0f)]
    public float ScreenshotTimeScale = 0.71f; // screenshot taken at 71% through animation

    void LateUpdate()
    {
        UpdateCameraLookAt();
    }
    #endregion Message Handlers
}
