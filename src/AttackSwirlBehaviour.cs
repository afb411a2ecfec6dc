/*
 * Animator behaviour for the swirl attack, built like the swipe one. After TriggerTime seconds in
 * the state, a Swirl effect message goes out on every update. Exit publishes the strike end and
 * collects the weapon count. It also ends a running special attack, so a special finishes together
 * with this animation.
 */
using UnityEngine;

public class AttackSwirlBehaviour : StateMachineBehaviour
{
	public static float TriggerTime = 0.5f;

	Hero mHero = null;

	bool mSwirling = false;
	float mTimer = 0.0f;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		mSwirling = false;
		mTimer = 0.0f;

		mHero = GameUtils.GetHeroFromAnimator( animator );

		if( mHero != null )
		{
			Game.Messenger.Publish( new HeroStrikeMessage( mHero.GetActiveWeapon(), HeroStrikeMessage.State.Start ) );
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		mTimer += TimeManager.Instance.dtSec;
		
		if( mSwirling == false )
		{
			if( mTimer > TriggerTime )
			{
				// Only the flag flips on this update; effects start on the following one.
				mSwirling = true;
			}
		}
		else
		{
			Game.Messenger.Publish(new HeroFxMessage(HeroFxMessage.Fx.Swirl));
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if( mHero != null )
		{
			Game.Messenger.Publish( new HeroStrikeMessage( mHero.GetActiveWeapon(), HeroStrikeMessage.State.End ) );

			// The reset sits inside the hero check, but entry clears both fields again anyway.
			mSwirling = false;
			mTimer = 0.0f;
			
			mHero.CollectWeaponCountAndReset();

			if( mHero.IsSpecialActive() )
			{
				mHero.FinishSpecialAttack();
			}
		}
	}
}
