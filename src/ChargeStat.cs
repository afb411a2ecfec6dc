/*
 * Charge stat, clamped between zero and max, that starts empty at zero.
 */
using UnityEngine;

public class ChargeStat : HeroStat
{
  public ChargeStat(float max) 
    : base(HeroStatType.Charge, 0.0f, max)
  {
    mValue = 0f;
  }

  public override float ConvertToPercentage() 
  {
    return 0.01f * mValue;
  }
}
