using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy of the E01-E04 prefabs. It walks in on the hero, keeping behind the enemies ahead of
/// it (GameUtils.IntersectsEnemy) and sliding around them, and stops within reach to strike, or
/// farther off to throw while it has projectiles; AttackManager times the attacks. A hit kills it:
/// it dies (EnemyDieMessage Fade), fades out, and asks to be removed (EnemyDieMessage Destroy).
/// The values of each type are set on its prefab.
/// </summary>
public class Enemy : MonoBehaviour
{
    public enum State
    {
        Idle,           // not started by Init yet
        Attack,         // walking in on the hero
        StoppedMelee,   // within reach; AttackManager times the strikes
        StoppedRanged,  // at throwing distance; AttackManager times the throws
        AttackingMelee, // a strike under way, landing after StrikeDelay
        Dying,          // killed, fading out
        Dead            // faded, waiting to be removed
    }

    // Walking
    public float Speed = 1.5f;              // units a second
    public float RangeToHero = 1.2f;        // stops this near the hero to strike
    public float Spacing = 1.0f;            // room kept to the enemies ahead

    // Attacks
    public float AttackTime = 1.5f;         // seconds between attacks
    public int AttackDmg = 5;               // damage of a strike
    public float StrikeDelay = 0.4f;        // from the strike's start to the blow
    public bool ThrowsProjectiles = false;
    public GameObject ProjectilePrefab;     // with an EnemyProjectile
    public int ProjectileCount = 3;         // throws before it closes in (negative: no end)
    public float RangedDistance = 6.0f;     // stops this far from the hero to throw
    public float ThrowHeight = 1.5f;        // height the projectile leaves from

    // Death and looks
    public float ChargeValue = 5.0f;        // charge the hero gains for the kill
    public float FadeTime = 1.5f;           // seconds the body takes to fade
    public float StunHeight = 2.2f;         // where the stun effect floats
    public AudioClip[] DieSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] IdleSounds;

    // Animator parameters
    static string kAnimBoolWalk = "walk";
    static string kAnimTriggerAttack = "attack";
    static string kAnimTriggerThrow = "throw";
    static string kAnimTriggerDie = "die";

    const float kStopMargin = 0.01f;        // walks this far inside the stopping distance

    State mState = State.Idle;
    string mCharacterId = string.Empty;
    bool mKilledBySpecial = false;
    int mProjectilesLeft = 0;
    float mSideSign = 1.0f;                 // which way it slides around a blocker
    StateTimer mStrikeTimer = new StateTimer(false);
    StateTimer mFadeTimer = new StateTimer(false);
    AudioUtils.IdleSoundMaker mIdleSounds = new AudioUtils.IdleSoundMaker();

    Animator mAnimator = null;
    AudioSource mAudio = null;
    Renderer[] mRenderers = null;
    Material[][] mNormalMaterials = null;
    GameObject mStun = null;

    public State EnemyState { get { return mState; } }

    void Awake()
    {
        CacheComponents();
    }

    void CacheComponents()
    {
        if (mRenderers != null)
        {
            return;
        }

        mAnimator = GetComponentInChildren<Animator>();
        mAudio = GetComponent<AudioSource>();
        if (mAudio == null)
        {
            mAudio = gameObject.AddComponent<AudioSource>();
        }

        mRenderers = GetComponentsInChildren<Renderer>();
        mNormalMaterials = new Material[mRenderers.Length][];
        for (int i = 0; i < mRenderers.Length; ++i)
        {
            mNormalMaterials[i] = mRenderers[i].sharedMaterials;
        }
    }

    /// <summary>
    /// Starts (or, from the pool, restarts) the enemy; it walks in from the next frame.
    /// </summary>
    public void Init(string characterId)
    {
        CacheComponents();

        mCharacterId = characterId;
        mKilledBySpecial = false;
        mProjectilesLeft = ThrowsProjectiles ? ProjectileCount : 0;
        mSideSign = (Random.Range(0, 2) == 0) ? -1.0f : 1.0f;
        mStrikeTimer.ResetTimer(false);
        mFadeTimer.ResetTimer(false);

        SetNormalMaterial();
        ShowStunEffect(false);

        AttackManager attackManager = GetComponent<AttackManager>();
        if (attackManager != null)
        {
            attackManager.Reset();
        }

        mIdleSounds.Init(mAudio, IdleSounds);
        SetState(State.Attack);
    }

    void Update()
    {
        float dt = TimeManager.Instance.dtSec;
        bool hasHero = (Game.Instance.Hero != null);

        switch (mState)
        {
            case State.Attack:
                if (hasHero)
                {
                    Approach(dt);
                }
                break;
            case State.StoppedMelee:
                if (hasHero)
                {
                    FaceHero();
                    if (GameUtils.IsInRangeOfHero(this, RangeToHero) == false)
                    {
                        SetState(State.Attack);
                    }
                }
                break;
            case State.StoppedRanged:
                if (hasHero)
                {
                    FaceHero();
                }
                // Out of projectiles: close in
                if (HasProjectiles() == false)
                {
                    SetState(State.Attack);
                }
                break;
            case State.AttackingMelee:
                if (mStrikeTimer.Update(dt) == true)
                {
                    Strike();
                }
                break;
            case State.Dying:
                UpdateFade(dt);
                break;
        }

        if (IsAlive() && mState != State.Idle)
        {
            mIdleSounds.Update(dt);
        }
    }

    #region Walking
    void Approach(float dt)
    {
        Vector3 toHero = Game.Instance.Hero.transform.position - transform.position;
        toHero.y = 0.0f;
        float dist = toHero.magnitude;

        bool ranged = HasProjectiles();
        float stopDist = ranged ? RangedDistance : RangeToHero;
        if (dist < stopDist)
        {
            SetState(ranged ? State.StoppedRanged : State.StoppedMelee);
            return;
        }

        Vector3 dir = toHero / dist;
        transform.rotation = GameUtils.GetRotationQuaternionForDirection(dir);

        float step = Mathf.Min(Speed * dt, dist - stopDist + kStopMargin);
        if (step <= 0.0f)
        {
            return;
        }

        // Straight on unless an enemy ahead is in the way; then slide around it, as long as that
        // brings it no nearer to its nearest neighbour.
        Vector3 from = transform.position;
        transform.position = from + dir * step;
        if (GameUtils.IntersectsEnemy(this, Spacing) == false)
        {
            return;
        }

        transform.position = from;
        float before = GetSqDistToNearestEnemy();
        transform.position = from + new Vector3(-dir.z, 0.0f, dir.x) * (mSideSign * step);
        if (GetSqDistToNearestEnemy() < before)
        {
            transform.position = from;
            mSideSign = -mSideSign;
        }
    }

    float GetSqDistToNearestEnemy()
    {
        float nearest = float.MaxValue;
        Vector3 a = transform.position;
        List<GameObject> enemies = Game.Instance.GetActiveEnemies();
        if (enemies == null)
        {
            return nearest;
        }

        foreach (GameObject other in enemies)
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy == null || enemy == this || enemy.IsAlive() == false)
            {
                continue;
            }
            Vector3 b = other.transform.position;
            nearest = Mathf.Min(nearest, new Vector2(b.x - a.x, b.z - a.z).sqrMagnitude);
        }
        return nearest;
    }

    void FaceHero()
    {
        Vector3 toHero = Game.Instance.Hero.transform.position - transform.position;
        toHero.y = 0.0f;
        if (toHero.sqrMagnitude > 0.0f)
        {
            transform.rotation = GameUtils.GetRotationQuaternionForDirection(toHero);
        }
    }

    void SetState(State state)
    {
        mState = state;
        if (mAnimator != null)
        {
            mAnimator.SetBool(kAnimBoolWalk, state == State.Attack);
        }
    }

    void PlayAnim(string trigger)
    {
        if (mAnimator != null)
        {
            mAnimator.SetTrigger(trigger);
        }
    }
    #endregion

    #region Attacks
    public float GetRangeToHero()
    {
        return RangeToHero;
    }

    /// <summary>
    /// Starts a strike; the blow lands StrikeDelay later if the enemy still stands within reach.
    /// </summary>
    public void MeleeAttack()
    {
        if (mState != State.StoppedMelee)
        {
            return;
        }

        SetState(State.AttackingMelee);
        mStrikeTimer.ResetTimer(false);
        mStrikeTimer.SetTriggerTime(StrikeDelay);
        PlayAnim(kAnimTriggerAttack);
    }

    void Strike()
    {
        mStrikeTimer.ResetTimer(false);
        SetState(State.StoppedMelee);

        if (Game.Instance.Hero == null || GameUtils.IsInRangeOfHero(this, RangeToHero) == false)
        {
            return;
        }

        AudioUtils.PlaySound(mAudio, AttackSounds, Random.Range(0.5f, 1.0f), Random.Range(0.85f, 1.15f));
        Game.Messenger.Publish(new EnemyStrikeMessage(this));
    }

    public bool HasProjectiles()
    {
        return ThrowsProjectiles && ProjectilePrefab != null && mProjectilesLeft != 0;
    }

    /// <summary>
    /// Throws one projectile at the hero, under Game.Instance.EnemyProjectiles.
    /// </summary>
    public void RangedAttack()
    {
        if (mState != State.StoppedRanged || HasProjectiles() == false)
        {
            return;
        }

        if (mProjectilesLeft > 0)
        {
            --mProjectilesLeft;
        }

        GameObject obj = Instantiate(ProjectilePrefab);
        GameObject parent = Game.Instance.EnemyProjectiles;
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
        }

        EnemyProjectile projectile = obj.GetComponent<EnemyProjectile>();
        if (projectile == null)
        {
            projectile = obj.AddComponent<EnemyProjectile>();
        }
        projectile.Launch(this, transform.position + Vector3.up * ThrowHeight);

        PlayAnim(kAnimTriggerThrow);
        AudioUtils.PlaySound(mAudio, AttackSounds, Random.Range(0.5f, 1.0f), Random.Range(0.85f, 1.15f));
    }

    /// <summary>
    /// The stun (EnemiesBehaviour.PrefabStun) floating over an enemy whose strike was blocked.
    /// </summary>
    public void ShowStunEffect(bool show)
    {
        if (mStun == null)
        {
            if (show == false || IsAlive() == false)
            {
                return;
            }

            EnemiesBehaviour prefabs = (Game.Instance.Enemies != null) ? Game.Instance.EnemyPrefabs : null;
            if (prefabs == null || prefabs.PrefabStun == null)
            {
                return;
            }

            mStun = Instantiate(prefabs.PrefabStun);
            mStun.transform.parent = transform;
            mStun.transform.localPosition = new Vector3(0.0f, StunHeight, 0.0f);
        }

        mStun.SetActive(show && IsAlive());
    }
    #endregion

    #region Death
    public bool IsAlive()
    {
        return mState != State.Dying && mState != State.Dead;
    }

    /// <summary>
    /// Kills the enemy. A charged weapon (the special) kills it "by special", which earns the
    /// hero no charge. The weapon counts it among the enemies its strike hit.
    /// </summary>
    public void Hit(Weapon weapon)
    {
        if (IsAlive() == false)
        {
            return;
        }

        mKilledBySpecial = (weapon != null && weapon.GetChargeState());
        if (weapon != null)
        {
            weapon.GetCollidingEnemies().Add(this);
        }

        mStrikeTimer.ResetTimer(false);
        ShowStunEffect(false);
        SetState(State.Dying);
        PlayAnim(kAnimTriggerDie);

        mFadeTimer.ResetTimer(false);
        mFadeTimer.SetTriggerTime(FadeTime);

        Dbg.Log("Enemy " + mCharacterId + " killed" + (mKilledBySpecial ? " by special" : string.Empty));
        Game.Messenger.Publish(new EnemyDieMessage(this, EnemyDieMessage.State.Fade, mKilledBySpecial));
    }

    void UpdateFade(float dt)
    {
        bool faded = mFadeTimer.Update(dt);
        SetAlpha(faded ? 0.0f : 1.0f - Mathf.Clamp01(mFadeTimer.GetElapsedPercentage()));

        if (faded == true)
        {
            mFadeTimer.ResetTimer(false);
            SetState(State.Dead);
            Game.Messenger.Publish(new EnemyDieMessage(this, EnemyDieMessage.State.Destroy, mKilledBySpecial));
        }
    }

    /// <summary>
    /// Fades the enemy's own copies of its materials.
    /// </summary>
    void SetAlpha(float alpha)
    {
        foreach (Renderer renderer in mRenderers)
        {
            if (renderer == null)
            {
                continue;
            }
            foreach (Material mat in renderer.materials)
            {
                if (mat != null)
                {
                    Color color = mat.color;
                    color.a = alpha;
                    mat.color = color;
                }
            }
        }
    }

    /// <summary>
    /// Puts back the materials the enemy was made with, undoing the fade (for the screenshot, and
    /// when the pool hands the enemy out again).
    /// </summary>
    public void SetNormalMaterial()
    {
        CacheComponents();
        for (int i = 0; i < mRenderers.Length; ++i)
        {
            if (mRenderers[i] != null)
            {
                mRenderers[i].sharedMaterials = mNormalMaterials[i];
            }
        }
    }
    #endregion

    public string GetCharacterId()
    {
        return mCharacterId;
    }

    public AudioSource GetAudioSource()
    {
        return mAudio;
    }

    public float GetChargeValue()
    {
        return ChargeValue;
    }
}
