/*
 * Publishes head control on while the animator is in the idle state, and off when it leaves.
 */
using UnityEngine;

public class IdleStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Game.Messenger.Publish( new HeadControlMessage( true ) );
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Game.Messenger.Publish( new HeadControlMessage( false ) );
	}
}
