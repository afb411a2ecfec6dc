using UnityEngine;

/// <summary>
/// The weapon of ItemsBehaviour.ArrowPrefab, shot by the bow: it flies straight on at its height
/// until it meets a living enemy, which gets a StabMessage with the arrow as weapon (and the
/// tutorial's Arrow stage is done), or until it leaves the field. A volley arrow is charged.
/// </summary>
public class Arrow : Weapon
{
    public float Speed = 15.0f;         // units a second
    public float HitRadius = 0.5f;      // how near its path must pass an enemy to hit it
    public float MaxRange = 20.0f;      // gone beyond this distance from the field's centre

    Vector3 mDirection = Vector3.forward;
    bool mFlying = false;

    public override WeaponType Type { get { return WeaponType.Projectile; } }

    public void Fire(Vector3 from, Vector3 direction, bool charged)
    {
        direction.y = 0.0f;
        mDirection = direction.normalized;
        transform.position = from;
        transform.rotation = Quaternion.LookRotation(mDirection);
        SetChargeState(charged);
        mFlying = true;
    }

    void Update()
    {
        if (mFlying == false)
        {
            return;
        }

        Vector3 from = transform.position;
        Vector3 to = from + mDirection * (Speed * TimeManager.Instance.dtSec);

        // The first living enemy along this frame's stretch of the path
        Enemy target = null;
        float targetDist = float.MaxValue;
        foreach (Enemy enemy in GetLivingEnemies())
        {
            Vector3 pos = enemy.transform.position;
            if (GroundDistanceToSegment(pos, from, to) <= HitRadius)
            {
                float dist = GroundDistance(pos, from);
                if (dist < targetDist)
                {
                    target = enemy;
                    targetDist = dist;
                }
            }
        }

        if (target != null)
        {
            mFlying = false;
            Game.Messenger.Publish(new StabMessage(target.transform.position, target.gameObject, this));
            Tutorial.Instance.MarkComplete(Tutorial.Stage.Arrow);
            Destroy(gameObject);
            return;
        }

        transform.position = to;
        if (GroundDistance(to, Vector3.zero) > MaxRange)
        {
            mFlying = false;
            Destroy(gameObject);
        }
    }
}
