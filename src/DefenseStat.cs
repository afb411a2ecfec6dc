/*
 * Defense stat ranging from zero to max; it starts at 100, assigned directly without Set's clamp.
 */
using UnityEngine;

public class DefenseStat : HeroStat
{
  public DefenseStat(float max) 
    : base(HeroStatType.Defense, 0.0f, max)
  {
    mValue = 100f;
  }

  public override float ConvertToPercentage() 
  {
    return 0.01f * mValue;
  }
}
