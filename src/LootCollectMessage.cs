/*
 * Message object that carries a loot object, its loot type and a count.
 */
using UnityEngine;

public class LootCollectMessage
{
  public LootCollectMessage(GameObject obj, LootManager.LootType lootType, int count)
  {
    mObj = obj;
    mLootType = lootType;
    mCount = count;
  }
  
  public GameObject mObj;
  public LootManager.LootType mLootType;
  public int mCount;
}
