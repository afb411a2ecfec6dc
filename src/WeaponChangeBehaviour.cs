/*
 * Animator behaviour for weapon swapping, chosen per state by WeaponState. The In state locks hero
 * charging and plays the hero's change sound. The Out state toggles the weapon, plays the new
 * weapon's change sound, and unlocks charging when a special is available.
 */
using UnityEngine;

public class WeaponChangeBehaviour : StateMachineBehaviour
{
	public enum State
	{
		In,
		Out,
	}

	public State WeaponState = State.In;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Reads the global hero instead of the animator's hero, and uses it unchecked, so a hero
		// must exist when this state is entered.
		Hero hero = Game.Instance.Hero;

		HeroFx heroFx = hero.GetComponent<HeroFx>();
		AudioSource audioSource = null;
		if( heroFx != null )
		{
			audioSource = heroFx.GetAudioSource();
		}

		if( WeaponState == State.Out )
		{
			// The toggle comes before reading the active weapon, so the sound played belongs to
			// the newly active weapon.
			Game.Instance.Hero.ToggleWeapon();

	    	Weapon newWeapon = Game.Instance.Hero.GetActiveWeapon();
			
			if( newWeapon != null )
			{
				AudioUtils.PlaySound( audioSource, newWeapon.WeaponChangeSound, 1.0f, true, true );
			}

			if( Game.Instance.Hero.IsSpecialAvailable() )
			{
				Game.Messenger.Publish( new HeroChargeLockMessage( false ) );
			}
		}
		else if( WeaponState == State.In )
		{
			Game.Messenger.Publish( new HeroChargeLockMessage( true ) );

			if( heroFx != null )
			{
				AudioUtils.PlaySound( audioSource, heroFx.ChangeWeaponSound, 1.0f, true, true );
			}
		}
    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
