/*
 * Message object that carries one integer count of projectiles.
 */
using UnityEngine;

public class HeroProjectileMessage
{ 
  public HeroProjectileMessage(int count)
  {
    mCount = count;
  }

  public int mCount;
}
