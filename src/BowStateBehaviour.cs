/*
 * Animator behaviour for the bow, placed on two states told apart by the Start flag. The start
 * state shows the held arrow on entry, and the other state hides it on exit and ends a running
 * special attack. During a special, the release trigger fires automatically near the end of each
 * loop.
 */
using UnityEngine;

public class BowStateBehaviour : StateMachineBehaviour
{
	public bool Start = true;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Hero hero = GameUtils.GetHeroFromAnimator( animator );
		if( hero == null ) 
			return;
		
		if( Start )
			hero.SetHeldArrowVisibility( true );
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Hero hero = GameUtils.GetHeroFromAnimator( animator );
		if( hero == null ) 
			return;

		if( hero.IsSpecialActive() )
		{
			// Repeat keeps only the fraction of a looping state's progress, so 2.93 becomes 0.93
			// and the check fires late in every loop.
			float normTime = Mathf.Repeat( stateInfo.normalizedTime, 1.0f );
			if( normTime >= 0.9f )
			{
				animator.SetTrigger( Hero.kAnimTriggerBowRelease );
			}
		}
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Hero hero = GameUtils.GetHeroFromAnimator( animator );
		if( hero == null ) 
			return;

		if( !Start )
		{
			hero.SetHeldArrowVisibility( false );

			if( hero.IsSpecialActive() )
			{
				hero.FinishSpecialAttack();
			}
		}
	}
}
