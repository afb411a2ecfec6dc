/*
 * Two message classes of the same shape, each carrying one Weapon.WeaponType; only the class type
 * tells subscribers apart.
 */
using UnityEngine;

public class ChangeWeaponMessage
{
  public ChangeWeaponMessage(Weapon.WeaponType type)
  {
    mWeaponType = type;
  }
  
  public Weapon.WeaponType mWeaponType;
}

public class WeaponChangeCompleteMessage
{
  public WeaponChangeCompleteMessage(Weapon.WeaponType type)
  {
    mWeaponType = type;
  }
  
  public Weapon.WeaponType mWeaponType;
}
