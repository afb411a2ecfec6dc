/*
 * Hero state whose Init, Update and Shutdown do nothing; it only sets which state the hero's
 * machine holds.
 */
using UnityEngine;

public class PrestartState : MachineState<Hero>
{

  public PrestartState()
  {
  }

  public override string GetDesc()
  {
    return "Hero is waiting for enemies. No player interaction";
  }

  public override void Init(Hero hero)
  {
  }

  public override void Update(Hero hero)
  {
  }

  public override void Shutdown(Hero hero)
  {
  }
}
