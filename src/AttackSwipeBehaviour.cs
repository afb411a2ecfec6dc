/*
 * Animator behaviour for the swipe attack, with the same start and end strike messages as the jab.
 * Each update advances a timer by the game's frame time. Once the timer passes SwipeTime, a Swipe
 * effect message goes out on every later update until exit, and exit ticks the swipe tutorial
 * stage if an enemy was hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackSwipeBehaviour : StateMachineBehaviour
{
	/// <summary>
	/// Delay in seconds before swipe effects begin; it is static, so changing it affects every
	/// instance.
	/// </summary>
	public static float SwipeTime = 0.2f;

	bool mSwipe = false;
	float mTimer = 0.0f;

	Hero mHero = null;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		mSwipe = false;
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
		
		if( mSwipe == false )
		{
			// Example with dtSec 0.03: after six updates the timer is 0.18, the seventh makes it
			// 0.21 and sets the flag, and the eighth publishes the first effect.
			if( mTimer > SwipeTime )
			{
				mSwipe = true;
			}
		}
		else
		{
			Game.Messenger.Publish(new HeroFxMessage(HeroFxMessage.Fx.Swipe));
		}
    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		mSwipe = false;
		mTimer = 0.0f;

		if( mHero != null )
		{
			Game.Messenger.Publish( new HeroStrikeMessage( mHero.GetActiveWeapon(), HeroStrikeMessage.State.End ) );


			Weapon weapon = mHero.GetActiveWeapon();
			HashSet<Enemy> colliders = weapon.GetCollidingEnemies();
			if( colliders.IsEmpty() == false )
			{
				Tutorial.Instance.MarkComplete( Tutorial.Stage.Swipe );
			}
			
			mHero.CollectWeaponCountAndReset();
		}
	}
}
