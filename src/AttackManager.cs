/*
 * Paces the attacks of the Enemy on the same GameObject. While the enemy is stopped for melee or
 * ranged, one frame sets the timer's wait from the enemy's AttackTime, and later frames advance it
 * by TimeManager's frame time. When the timer fires, the enemy attacks if it is still able.
 * NerfAttackTime lengthens the next wait and shows a stun effect, which that firing clears.
 */
using UnityEngine;

public class AttackManager : MonoBehaviour 
{
	private Enemy mEnemy = null; 	
	private StateTimer mTimer = new StateTimer(false);
    private bool mUseNerfAttackTime = false;
    private const float kNerfAttackTimeMultiplier = 3.0f;

	#region Unity Events
	// Use this for initialization
	void Start () {		
		mEnemy = gameObject.GetComponent<Enemy>();
        Reset();
	}   
    
    public void Reset()
    {
        mUseNerfAttackTime = false;
        mTimer.ResetTimer(false);
    }
		
	void Update () 
	{
		if (mEnemy == null)
		{
			return;
		}
				
		switch (mEnemy.EnemyState)
		{
		case Enemy.State.StoppedMelee:
		case Enemy.State.StoppedRanged:
			if (mTimer.IsRunning() == false)
			{              
                // With the nerf flag set, an AttackTime of 2 seconds becomes a 6 second wait. The
                // flag is read only here, so a nerf that arrives while the timer runs waits for
                // the next cycle.
                float attackTimeScale = mUseNerfAttackTime ? kNerfAttackTimeMultiplier : 1.0f;
                float attackTime = attackTimeScale * mEnemy.AttackTime;
                mTimer.SetTriggerTime(attackTime);
			}
			else
			{
				// melee attack
                if (mTimer.Update(TimeManager.Instance.dtSec) == true)
				{
                    // attack only if in range
                    if (mEnemy.EnemyState == Enemy.State.StoppedMelee && 
                        GameUtils.IsInRangeOfHero(mEnemy, mEnemy.GetRangeToHero()))
                    {
                        mEnemy.MeleeAttack();
                    }
                    else if (mEnemy.EnemyState == Enemy.State.StoppedRanged && mEnemy.HasProjectiles())
                    {
                        mEnemy.RangedAttack();
                    }
                    
                    // The flag and the stun effect are cleared whether or not an attack was made,
                    // so a missed range check still uses up the nerf.
                    mUseNerfAttackTime = false;
                    mEnemy.ShowStunEffect(false);
					
					mTimer.ResetTimer(false);
				}
			}
			break;
		case Enemy.State.AttackingMelee:
			break;
		}
	}
	#endregion Unity Events

    public void NerfAttackTime()
    {
        if (mEnemy == null)
        {
            return;
        }
        mUseNerfAttackTime = true;        
        mEnemy.ShowStunEffect(true);
    }
}
