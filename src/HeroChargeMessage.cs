/*
 * Two charge messages: one carries a charge state (inactive, available or active), the other
 * carries a lock flag.
 */
using UnityEngine;

public class HeroChargeMessage
{
  public enum ChargeState
  {
    Inactive,
    Available,
    Active,
  }
  
  public HeroChargeMessage(ChargeState state)
  {
    mState = state;
  }

  public ChargeState mState; 
}

public class HeroChargeLockMessage
{
  public HeroChargeLockMessage(bool locked)
  {
    mLocked = locked;
  }
  
  public bool mLocked; 
}
