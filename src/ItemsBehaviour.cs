/*
 * Holds item prefabs and arrow limits; its only logic caps how many arrows can still be added.
 */
using UnityEngine;

public class ItemsBehaviour : MonoBehaviour
{
  public GameObject SwordPrefab;
  public GameObject RangedPrefab;
  public GameObject BowPrefab;
  public GameObject ArrowPrefab;
  public GameObject ShieldPrefab;
  public int ArrowCountInitial = 10;
  public int ArrowCountMax = 99;

  void Start()
  {
  }

  void Update()
  {
  }
  
  public int GetAccumulatedArrowCount(int requested)
  {
    Weapon ranged = Game.Instance.Hero.GetWeapon(Hero.SelectedWeaponType.Ranged);
    int currCount = 0;
    if (ranged != null)
    {
      currCount = ranged.GetAmmoCount();
    }
    // Example: a request of 20 with 90 arrows held and a max of 99 gives 9; with no ranged weapon
    // the held count is taken as 0.
    return Mathf.Min(requested, ArrowCountMax - currCount);
  }
}
