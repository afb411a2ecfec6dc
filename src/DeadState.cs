/*
 * Final hero state: entering it saves points through PointsManager once, and its Update and
 * Shutdown do nothing.
 */
using UnityEngine;

public class DeadState : MachineState<Hero>
{
  public DeadState()
  {
  }

  public override string GetDesc()
  {
    return "Hero is dead on the ground. Throw up the Game over screen. Prevent player game interaction.";
  }
  
  public override void Init(Hero obj)
  {
    PointsManager.Instance.Save();
  }
  
  public override void Update(Hero obj)
  {
  }
  
  public override void Shutdown(Hero obj)
  {
  }
}
