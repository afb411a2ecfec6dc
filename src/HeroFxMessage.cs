/*
 * Message that selects which effect quad HeroFx spawns: swipe or swirl.
 */
using UnityEngine;

public class HeroFxMessage 
{
  public enum Fx
  {
    Swipe,
    Swirl,
  }
  
  public HeroFxMessage(Fx fxType)
  {
    mFxType = fxType;
  }
  
  public Fx mFxType;
}
