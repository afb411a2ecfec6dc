/*
 * Animates the hero's face by frame number through a CharacterFace added to the hero. After a
 * random look time of 0.33 to 0.85 seconds, a look frame gives way to a 0.05 second blink, and any
 * other frame picks the left or right look at random. The cycle therefore alternates looks and
 * blinks, and the default face returns only through Reset. Once the dead face is set, Update does
 * nothing until Reset.
 */
using UnityEngine;

public class HeroFace
{
    public static float kMinLookTime = 0.33f;
    public static float kMaxLookTime = 0.85f;

    public static float kBlinkTime = 0.7f;

    public const int kFaceIdDead = 7;
    public const int kFaceIdDefault = 0;
    public const int kFaceIdLookLeft = 1;
    public const int kFaceIdLookRight = 2;
    public const int kFaceIdBlink = 3;

    StateTimer             mLookTimer = new StateTimer(false);

    CharacterFace mFace;


    public void Init(GameObject head, GameObject hero)
    {
        mFace = hero.AddComponent<CharacterFace>();
        mFace.Init(head);
        mLookTimer.SetTriggerTime(Random.Range(kMinLookTime, kMaxLookTime));
    }


    public void Reset()
    {
        if (mFace != null)
        {
            mFace.SetFrame(kFaceIdDefault);
        }
    }


    public void SetDeadFace()
    {
        mFace.SetFrame(kFaceIdDead);
    }


    public void Update()
    {
        int curFace = mFace.GetFrame();
        if (curFace == kFaceIdDead) { return; } // Dead face

        if (mLookTimer.Update(TimeManager.Instance.dtSec, 1.0f))
        {
            // Update frame
            int frame;
            switch (curFace)
            {
                default:
                    frame = (Random.Range(0, 2) == 0) ? kFaceIdLookLeft : kFaceIdLookRight;
                    break;
                case kFaceIdLookLeft:
                case kFaceIdLookRight:
                    frame = kFaceIdBlink;
                    break;
            }
            mFace.SetFrame(frame);

            // Update timer
            float triggerTime = (frame == kFaceIdBlink) ? 0.05f : Random.Range(kMinLookTime, kMaxLookTime);
            mLookTimer.SetTriggerTime(triggerTime);
            mLookTimer.ResetTimer(true);
        }
    }
}
