using UnityEngine;

/// <summary>
/// What a throwing enemy throws: it flies in an arc from the enemy's hand to the hero and, when
/// it arrives, strikes (EnemyStrikeMessage with itself and its thrower), then goes. The hero
/// reads the damage and the thrower to stun, so a projectile whose thrower has died falls
/// harmless.
/// </summary>
public class EnemyProjectile : MonoBehaviour
{
    public int AttackDmg = 10;          // damage to health, or to defense and charge when blocked
    public float Speed = 6.0f;          // units a second along the line to the hero
    public float ArcHeight = 1.0f;      // highest point above that line
    public float HitHeight = 1.0f;      // height on the hero it flies to

    Enemy mThrower = null;
    Vector3 mStart = Vector3.zero;
    Vector3 mTarget = Vector3.zero;
    float mDistance = 0.0f;
    float mTravelled = 0.0f;
    bool mFlying = false;

    public void Launch(Enemy thrower, Vector3 from)
    {
        Hero hero = Game.Instance.Hero;
        mThrower = thrower;
        mStart = from;
        mTarget = ((hero != null) ? hero.transform.position : Vector3.zero) + Vector3.up * HitHeight;
        mDistance = Vector3.Distance(mStart, mTarget);
        mTravelled = 0.0f;
        transform.position = from;
        mFlying = true;
    }

    void Update()
    {
        if (mFlying == false)
        {
            return;
        }

        mTravelled += Speed * TimeManager.Instance.dtSec;
        float t = (mDistance > 0.0f) ? Mathf.Clamp01(mTravelled / mDistance) : 1.0f;

        Vector3 pos = Vector3.Lerp(mStart, mTarget, t);
        pos.y += ArcHeight * 4.0f * t * (1.0f - t);
        transform.position = pos;

        if (t >= 1.0f)
        {
            mFlying = false;
            if (mThrower != null && mThrower.IsAlive())
            {
                Game.Messenger.Publish(new EnemyStrikeMessage(this, mThrower));
            }
            Destroy(gameObject);
        }
    }
}
