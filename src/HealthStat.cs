/*
 * Health stat clamped between zero and max; it starts full at max.
 */
using UnityEngine;

public class HealthStat : HeroStat
{
  public HealthStat(float max) 
    : base(HeroStatType.Health, 0.0f, max)
  {
    // Starts full.
    mValue = max;
  }

  public override float ConvertToPercentage() 
  {
    return 0.01f * mValue;
  }
}
