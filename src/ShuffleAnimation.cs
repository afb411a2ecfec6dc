/*
 * Drives the Animator's shuffle bool and its shuffle_speed float. Callers set an angle, and each
 * Update sends how far that angle moved since the previous Update.
 */
using UnityEngine;

public class ShuffleAnimation
{
  static string kShuffleId = "shuffle";
  
  public ShuffleAnimation(Animator animator)
  {
    mAnimator = animator;
  }
  
  public void Shuffle(bool shuffle)
  {
    if (mAnimator != null)
    {
      mAnimator.SetBool(kShuffleId, shuffle);
    }
  }
  
  public bool IsShuffling()
  {
    if (mAnimator != null)
    {
      return mAnimator.GetBool(kShuffleId);
    }
    
    return false;
  }
  
  public void SetAngle(float angle)
  {
    mCurAngle = angle;
  }
  
  public void Update()
  {
    // Example: angles of 10 then 25 give a speed of 15. This is per call, not per second.
    float speed = Mathf.Abs(mCurAngle - mLastAngle);
    mLastAngle = mCurAngle;
    if (mAnimator != null)
    {
      mAnimator.SetFloat("shuffle_speed", speed);
    }
  }

  Animator mAnimator;
  float mCurAngle = 0.0f;
  float mLastAngle = 0.0f;
}
