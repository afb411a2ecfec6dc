using UnityEngine;

/// <summary>
/// The melee weapon. A tap jabs ("attack") and hits the enemy under it when that enemy is within
/// reach; a drag hits every enemy within reach that it crosses and its release swings
/// ("attackswipe"). Its special is the swirl ("attackspecial"): the weapon stays charged until
/// the hero's special ends, and the charged strike's end kills around the hero (MonsterManager).
/// </summary>
public class Sword : Weapon, IHandle<HeroChargeMessage>
{
    public AudioClip SoundSpecial;      // played by HeroFx with the swirl
    public float Reach = 3.0f;          // farthest an enemy may stand from the hero to be hit
    public float PickRadius = 1.0f;     // how near a tap must land to an enemy's feet to touch it
    public float SwipeRadius = 0.6f;    // how near a drag must pass an enemy to cut it

    const float kMinSwipeDistance = 0.3f;   // a touch that moves less is a tap
    const float kEffectHeight = 1.0f;       // jab effect at chest height

    bool mPressed = false;
    bool mSwiping = false;
    Vector3 mDownPos = Vector3.zero;
    Vector3 mLastPos = Vector3.zero;

    public override WeaponType Type { get { return WeaponType.Melee; } }

    void Awake()
    {
        Game.Messenger.Subscribe(this);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    /// <summary>
    /// The charge lasts as long as the hero's special: it is spent when the special goes inactive
    /// (after the swirl's end has killed and been counted).
    /// </summary>
    public void Handle(HeroChargeMessage msg)
    {
        if (msg.mState == HeroChargeMessage.ChargeState.Inactive)
        {
            SetChargeState(false);
        }
    }

    public override string OnInputDown(Vector3 pos, bool onHero)
    {
        mPressed = true;
        mSwiping = false;
        mDownPos = pos;
        mLastPos = pos;
        return string.Empty;
    }

    public override void OnInputDrag(GameObject touched, Vector3 pos)
    {
        if (mPressed == false)
        {
            return;
        }

        if (mSwiping == false)
        {
            if (GroundDistance(pos, mDownPos) < kMinSwipeDistance)
            {
                return;
            }
            mSwiping = true;
        }

        Sweep(touched, pos);
    }

    public override string OnInputUp(Vector3 pos, Quaternion heroRotation, bool special)
    {
        if (mPressed == false)
        {
            return string.Empty;
        }
        mPressed = false;

        if (mSwiping == true)
        {
            Sweep(null, pos);
            mSwiping = false;
            return Hero.kAnimTriggerAttackSwipe;
        }

        Strike(FindEnemyAt(mDownPos));
        return Hero.kAnimTriggerAttack;
    }

    /// <summary>
    /// Cuts every enemy the finger's path crossed since the last point, and the one under it.
    /// </summary>
    void Sweep(GameObject touched, Vector3 pos)
    {
        foreach (Enemy enemy in GetLivingEnemies())
        {
            if (GroundDistanceToSegment(enemy.transform.position, mLastPos, pos) <= SwipeRadius)
            {
                Strike(enemy);
            }
        }

        if (touched != null)
        {
            Strike(touched.GetComponentInParent<Enemy>());
        }

        mLastPos = pos;
    }

    public override void ResetAttack()
    {
        mPressed = false;
        mSwiping = false;
    }

    public override string ExecuteSpecialAttack()
    {
        SetChargeState(true);
        return Hero.kAnimTriggerAttackSpecial;
    }

    /// <summary>
    /// The living enemy whose feet are nearest the ground point, within PickRadius.
    /// </summary>
    Enemy FindEnemyAt(Vector3 pos)
    {
        Enemy nearest = null;
        float nearestDist = PickRadius;
        foreach (Enemy enemy in GetLivingEnemies())
        {
            float dist = GroundDistance(enemy.transform.position, pos);
            if (dist <= nearestDist)
            {
                nearest = enemy;
                nearestDist = dist;
            }
        }
        return nearest;
    }

    void Strike(Enemy enemy)
    {
        if (enemy == null || enemy.IsAlive() == false)
        {
            return;
        }
        if (GameUtils.IsInRangeOfHero(enemy, Reach) == false)
        {
            return;
        }

        mCollidingEnemies.Add(enemy);

        Vector3 pos = enemy.transform.position;
        Game.Messenger.Publish(new StabMessage(pos, enemy.gameObject, this));
        Game.Messenger.Publish(new JabEffectMessage(pos + Vector3.up * kEffectHeight));
    }
}
