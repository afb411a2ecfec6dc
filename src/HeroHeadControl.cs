using UnityEngine;
   
/// <summary>
/// Sways the head left and right: it turns to a random angle, holds for a random time, then turns
/// the other way.
/// </summary>
public class HeroHeadControl
{
  // Min time to hold rotation to either direction.
  static float kHoldTimeMin = 0.5f;
  
  // Max time to hold rotation to either direction.
  static float kHoldTimeMax = 1.5f;
  
  // Min angle to rotate.
  static float kAngleMin = 15.0f;
  
  // Max angle to rotate.
  static float kAngleMax = 40.0f;
  
  // Min rotation speed (degrees/second)
  static float kRotateSpeedMin = 300.0f;
  
  // Max rotation speed (degrees/second)
  static float kRotateSpeedMax = 500.0f;

  // Max time that a rotation update can be made.
  static float kFrameTimeLimit = 1.0f/15.0f;
    
  public void Init(Transform head)
  {
    mHead = head;
    // A random start side means that heroes do not all look the same way at first.
    mTurnState = (Random.Range(0, 2) == 0 ? State.MovingLeft : State.MovingRight);
    // The first hold runs only 0.1 seconds before the head starts turning.
    mTimer.SetTriggerTime(0.1f);
  }
  
  public void Enable(bool enabled)
  {
    mEnabled = enabled;
    if (mEnabled == true)
    {
      // Enabling starts a new turn at once instead of waiting for a hold to finish.
      SetRotationState();
    }
  }
  
  public void Update(float dtSec)
  {
    if (!mHead)
    {
      return ;
    } 

    if (!mEnabled)
    {
      // While disabled the head is held at its rest pose every frame.
      mHead.localRotation = Quaternion.identity; 
      return;
    }
    
    if (mTimer.IsRunning())
    {
      // A scale of 1 makes the hold follow raw dtSec and ignore any time scale.
      if (mTimer.Update(dtSec, 1.0f))
      {
        SetRotationState();
      }
    }
    else
    {
      if (UpdateRotationState(dtSec))
      {
        mTimer.SetTriggerTime(Random.Range(kHoldTimeMin, kHoldTimeMax));
      }
    }
  }
  
  void SetRotationState()
  {
    // The direction always flips from the last turn, so turns alternate left and right.
    mState = (mTurnState == State.MovingLeft ? State.MovingRight : State.MovingLeft);
    
    // Pick a random target angle between 15 and 40 degrees.
    mTargetAngle = Random.Range(kAngleMin, kAngleMax);
    
    // Negate the angle if going right - the restriction is that the end angle is max in the turn dir.
    mTargetAngle *= (mState == State.MovingRight ? -1.0f : 1.0f);
    
    // Remember direction.
    mTurnState = mState;
    
    mTimer.ResetTimer(false);
  }
  
  bool UpdateRotationState(float dtSec)
  {
    // Pick speed range.
    float speed = Random.Range(kRotateSpeedMin, kRotateSpeedMax);
    
    float change = dtSec * speed;
    
    // Time elapsed threshold crossed. Just skip this frame.
    if (dtSec > kFrameTimeLimit)
    {
      return false;
    }

    bool reached = false;
    if (mState == State.MovingLeft)
    {
      mCurAngle += change;
      if (mCurAngle >= mTargetAngle)
      {
        reached = true;
      }
    }
    else if (mState == State.MovingRight)
    {
      mCurAngle -= change;
      if (mCurAngle <= mTargetAngle)
      {
        reached = true;
      }
    }

    // On the frame the target is reached, the head is not rotated; it stops at the last angle
    // below the target.
    if (!reached)
    {
      // Clamp target in either direction. That is the max angle from center.
      mCurAngle = Mathf.Clamp(mCurAngle, -kAngleMax, kAngleMax);
      
      // Rotate 
      mHead.transform.localRotation = Quaternion.AngleAxis(mCurAngle, Vector3.up);
    }
    
    return reached;
  }
  
  enum State 
  {
    Stopped,
    MovingLeft,
    MovingRight,
  }

  Transform mHead;
  bool mEnabled = false;
  State mState = State.Stopped;
  State mTurnState = State.MovingRight;  // Initial state.
  StateTimer mTimer = new StateTimer(false);
  
  // Angle target
  float mTargetAngle = 0f;
  
  // Current angle.
  float mCurAngle = 0f;
}
