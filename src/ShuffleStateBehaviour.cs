/*
 * Sets animator playback speed from the shuffle_speed parameter every update, and restores normal
 * speed on exit.
 */
using UnityEngine;

public class ShuffleStateBehaviour : StateMachineBehaviour
{
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float speed = animator.GetFloat( "shuffle_speed" );
		animator.speed = speed;
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.speed = 1.0f;
	}
}
