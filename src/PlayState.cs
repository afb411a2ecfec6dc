/*
 * Hero state with empty Init, Update and Shutdown; entering or leaving it triggers nothing.
 */
using UnityEngine;

public class PlayState : MachineState<Hero>
{

  public PlayState()
  {
  }

  public override string GetDesc()
  {
    return "Player interaction enabled. TBD with pausing";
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
