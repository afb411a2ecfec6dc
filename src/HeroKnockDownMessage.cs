/*
 * Message carrying a death flag; HeroFx uses it to choose between the grunt and the death sound.
 */
using UnityEngine;

public class HeroKnockDownMessage
{
  public HeroKnockDownMessage(bool death)
  {
    mDeath = death;
  }
  
  public bool mDeath;
}
