using UnityEngine;

/// <summary>
/// A stat value kept clamped to [min, max] by Set.
/// </summary>
public abstract class HeroStat
{
  public HeroStat(HeroStatType type, float min, float max)
  {
    mType = type;
    mMinValue = min;
    mMaxValue = max;
  }
  
  // Necessary for defining how it is used - are there underlying
  // advantages to a higher number vs. a lower sometimes? In this
  // case  strong destructive force or to strong defense defease
  // purposes?
  public abstract float ConvertToPercentage();

  // Max or min stat values might change, so entire struct is kept for
  // clamping value against min and max.
  public void Set(float value) 
  {
    // Only Set clamps; subclasses write mValue directly and may skip the range.
    mValue = Mathf.Clamp(value, mMinValue, mMaxValue);
  }
  
  // If exponential zoom meter is desired, just change the inputs.
  public float Get() 
  {
    return mValue;
  }
  
  public HeroStatType GetStatType() 
  {
    return mType;
  }
  
  public bool IsMaxed() 
  { 
    return mValue >= mMaxValue;
  }
  
  public bool IsMinned() 
  { 
    return mValue <= mMinValue;
  }
  
  protected float mValue;
  private float mMinValue;
  private float mMaxValue;
  private HeroStatType mType;
}
