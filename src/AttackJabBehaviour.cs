/*
 * Animator behaviour for the jab attack. On entry it caches the hero behind the animator and
 * announces a strike start for the active weapon. On exit it announces the end, marks the jab
 * tutorial stage if the weapon touched an enemy, and collects the weapon count.
 */
using UnityEngine;

public class AttackJabBehaviour : StateMachineBehaviour
{
	Hero mHero = null;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		mHero = GameUtils.GetHeroFromAnimator( animator );

		if( mHero != null )
		{
			Game.Messenger.Publish( new HeroStrikeMessage( mHero.GetActiveWeapon(), HeroStrikeMessage.State.Start ) );
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// mHero stays null if the lookup failed on entry, so exit then publishes nothing.
		if( mHero != null )
		{
			Game.Messenger.Publish( new HeroStrikeMessage( mHero.GetActiveWeapon(), HeroStrikeMessage.State.End ) );

			Weapon weapon = mHero.GetActiveWeapon();
			
			if(weapon.GetCollidingEnemies().IsEmpty() == false){
				Tutorial.Instance.MarkComplete( Tutorial.Stage.Jab );
			}

			mHero.CollectWeaponCountAndReset();
		}
	}
}
