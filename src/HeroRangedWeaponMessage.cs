/*
 * Message object carrying one flag that enables or disables the ranged weapon.
 */
using UnityEngine;

public class HeroRangedWeaponMessage
{
  public HeroRangedWeaponMessage(bool enabled)
  {
    mEnabled = enabled;
  }
  
  public bool mEnabled = true;
}
