/*
 * Hero state that, once entered, waits three seconds of scaled game time. It then publishes a
 * death message and a first-death achievement message and switches the hero to DeadState.
 */
using UnityEngine;

public class DyingState : MachineState<Hero>
{
  private StateTimer mTimer = new StateTimer(false);

  public DyingState()
  {
  }

  public override string GetDesc()
  {
    return "Hero hit empty life meter. Here, trigger the death anim, and do some camera stuff.";
  }
  
  public override void Init(Hero obj)
  {
    mTimer.SetTriggerTime(3f);
    mTimer.ResetTimer(true);  // Start the timer immediately.
  }
  
  public override void Update(Hero obj)
  {
    // Check and then transition to dead state.
    if (mTimer.Update(TimeManager.Instance.dtSec, TimeManager.Instance.Scale))
    {
      // Stop the timer so this branch cannot fire a second time.
      mTimer.ResetTimer(false);
      Game.Messenger.Publish(new HeroDeathMessage(true));
      Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_FirstDeath, false, 1));
      obj.StateMachine.ChangeState(new DeadState());
    }
  }
  
  public override void Shutdown(Hero obj)
  {
  }
}
