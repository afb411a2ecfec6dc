/*
 * Message that carries a reference to a HeroStat object, not a copy of its value.
 */
using UnityEngine;

public class HeroStatMessage
{ 
  public HeroStatMessage(HeroStat stat)
  {
    mStat = stat;
  }

  public HeroStat mStat;
}
