/*
 * Extends PositionClickMessage with a reference to the weapon that made the stab.
 */
using UnityEngine;

public class StabMessage : PositionClickMessage
{
  public StabMessage(Vector3 pos, GameObject obj, Weapon weapon)
    : base(pos, obj)
  {
    mWeapon = weapon;
  }
  
  public Weapon mWeapon;
}
