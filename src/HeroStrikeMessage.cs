using UnityEngine;

public class HeroStrikeMessage
{
  public enum State 
  {
    Start,
    End,
  }
  
  // Let those listening know what type of weapon was sent.
  public HeroStrikeMessage(Weapon weapon, State state)
  {
    mWeapon = weapon;
    mState = state;
  }  
  
  // Reference so that it informs the game of what triggered it. Might need to know
  // more of the weapon data later on, such as the receiver of the message...
  public Weapon mWeapon;
  /// <summary>
  /// A strike sends Start and then End for the same weapon.
  /// </summary>
  public State mState;
}
