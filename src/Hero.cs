/*
 * Runs the player hero. Init builds the character model, the sword and bow, the shield and the
 * animator, and the hero then reacts to Game.Messenger messages for touch input, enemy strikes,
 * weapon changes, defending and the charged special attack. Touch messages turn the hero toward
 * the touch through UpdatePosition and pass the input to the active Weapon, whose returned trigger
 * names are played on the Animator. Health, defense and charge live in stat objects, and each
 * change is published as a HeroStatMessage. Update advances the defense timer, defense
 * regeneration, shuffle animation, state machine, face and head control, so Init has to run before
 * the first Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hero : MonoBehaviour,
    IHandle<TutorialMessage>,
    IHandle<EnemyDieMessage>,
    IHandle<PositionDownMessage>,
    IHandle<PositionUpMessage>,
    IHandle<PositionDragMessage>,
    IHandle<PositionLongPressMessage>,
    IHandle<HeroChangeWeaponMessage>,
    IHandle<EnemyStrikeMessage>,
    IHandle<ChangeWeaponMessage>,
    IHandle<HeroToggleWeaponMessage>,
    IHandle<HeroChargeMessage>,
    IHandle<HeroDefendMessage>,
    IHandle<HeadControlMessage>
{
	public bool DebugLines = false;
	public bool GodMode = false;       // Set to true to ignore enemy strikes

    // Strike
    public float StrikePercent = 0.0f;

    // Animation controller
    public RuntimeAnimatorController Controller;

    public float DefenseUsageRate = 12.0f;
    /// <summary>
    /// Defense points regained per second while not defending; at 15, an empty gauge of 100 refills
    /// in about 6.7 seconds.
    /// </summary>
    public float DefenseRechargeRate = 15.0f;

    HeroFace mFace = new HeroFace();
    HeroHeadControl mHeadControl = new HeroHeadControl();

    // Animation
    public static string kAnimTriggerAttack = "attack";
    public static string kAnimTriggerAttackSwipe = "attackswipe";
    public static string kAnimTriggerAttackSpecial = "attackspecial";
	
    public static string kAnimTriggerBowDraw = "bow_draw";
	public static string kAnimTriggerBowRelease = "bow_release";
	
    static string kAnimTriggerChangeWeapon = "change_weapon";

    static string kAnimTriggerFall = "fall";
    static string kAnimBoolDie = "die";

    static string kAnimTriggerDefend = "defend";

    Animator mAnimator = null;

    HeroEventReceiver mReceiver = null;

    /// <summary>
    /// Far above kDefaultMaxHealth of 100, so one strike with this damage empties health from full.
    /// </summary>
    static int kInstaDeathDamage = 999999;


    // Hero parts
    public static int kAttachIdHandLeft = 1;
    /// <summary>
    /// Keys into mAttachPts: the right hand holds the sword, and the left hand holds the bow or the
    /// shield.
    /// </summary>
    public static int kAttachIdHandRight = 2;

	/// <summary>
	/// Values index mWeapons, and Count sizes that array; passed to EquipWeapon, Count means no
	/// weapon.
	/// </summary>
	public enum SelectedWeaponType
	{
		Melee = 0,
		Ranged,
		Count
	}

	// State
	Transform    mHead = null;
    GameObject   mHeadControlObject;

    /// <summary>
    /// One instance per slot, made once in InitWeapons and afterwards only reparented, shown or
    /// hidden, and destroyed in OnDestroy.
    /// </summary>
    GameObject[] mWeapons = new GameObject[(int)SelectedWeaponType.Count];

    Weapon       mWeapon = null;
    Transform    mShield = null;

	/// <summary>
	/// Where the current press began; the release handler uses it to put a melee attack at the
	/// midpoint of the press and release points.
	/// </summary>
	Vector3      mPositionDownStart = Vector3.zero;
	
	/// <summary>
	/// Set by TutorialMessage. While false, an unblocked strike still plays the fall animation but
	/// changes no health and sends no knockdown message.
	/// </summary>
	bool         mDeductHealth = true;

	/// <summary>
	/// Becomes Available in UpdateChargeReadyState once charge is full. HeroChargeMessage sets it
	/// to whatever state the message carries, and FinishSpecialAttack returns it to Inactive.
	/// </summary>
	HeroChargeMessage.ChargeState mSpecialState = HeroChargeMessage.ChargeState.Inactive;


	// Weapon State
	Weapon.WeaponType mWeaponRequestType = Weapon.WeaponType.Unknown;


	// Hero
	public static float kDefaultHealthLevel = 100f;
    public static float kDefaultDefenseLevel = 100f;
    public static float kDefaultChargeLevel = 0f;

	/// <summary>
	/// The max values size the stat objects, and the level values above are what ResetVitals sets.
	/// Health and defense therefore start full and charge starts empty.
	/// </summary>
	public static float kDefaultMaxHealth = 100f;
    public static float kDefaultMaxDefense = 100f;
    public static float kDefaultMaxCharge = 100f;
	
    HealthStat  mHealth = null;
    DefenseStat mDefense = null;
    ChargeStat  mCharge = null;
    

    void Start()
    {
        Game.Messenger.Subscribe(this);
    }


    /// <summary>
    /// A weapon instance that has never been equipped has no parent, so it would not be destroyed
    /// along with the hero.
    /// </summary>
    void OnDestroy()
	{
		ShutdownWeapons();
        Game.Messenger.Unsubscribe(this);
	}


	/// <summary>
	/// The order matters. InitModels creates the head and attach points, InitWeapons fills both
	/// slots, InitAnims creates the animator and shuffle animation, and only then can
	/// InitAttachments equip the sword in the right hand.
	/// </summary>
	public void Init(CustomCharacter customChar)
	{
		GameObject modelObject = InitModels(customChar);
		InitWeapons();
		InitAnims(modelObject);
		InitAttachments();

		
		mStateMachine.Init(this, new PlayState());
        ResetLightLevel();
		ResetVitals();
		ResetWeapons();
	}

    /// <summary>
    /// Stat objects are created on the first call only. Later calls reuse them and just restore the
    /// levels, and publishing all three lets displays refresh.
    /// </summary>
    void ResetVitals()
    {
        // Health
        if (mHealth == null)
        {
            mHealth = new HealthStat(kDefaultMaxHealth);
        }

        // Defense
        if (mDefense == null)
        {
            mDefense = new DefenseStat(kDefaultMaxDefense);
        }

        // Charge
        if (mCharge == null)
        {
            mCharge = new ChargeStat(kDefaultMaxCharge);
        }

        // Trigger UI updates
        mHealth.Set(kDefaultHealthLevel);
        mDefense.Set(kDefaultDefenseLevel);
        mCharge.Set(kDefaultChargeLevel);
        Game.Messenger.Publish(new HeroStatMessage(mHealth));
        Game.Messenger.Publish(new HeroStatMessage(mDefense));
        Game.Messenger.Publish(new HeroStatMessage(mCharge));
    }

    /// <summary>
    /// Resets both weapon instances, equipped or not, so both slots must have been filled by
    /// InitWeapons.
    /// </summary>
    void ResetWeapons()
    {
        for (int i = 0; i < mWeapons.Count(); ++i)
        {
            GameObject weaponObj = mWeapons[i];
            Weapon weapon = weaponObj.GetComponent<Weapon>();
            weapon.Reset();
        }
	}
	void ResetLightLevel()
    {
        // The coroutine is looked up by its name string, so renaming DoResetLightLevel requires
        // changing this string too.
        StartCoroutine("DoResetLightLevel");
    }

    IEnumerator DoResetLightLevel()
    {
        // The light level is set to 0.9 after the current frame has finished rendering, not at the
        // moment of the call.
        yield return new WaitForEndOfFrame();
        SetLightLevel(0.9f);
        yield break;
    }

	/// <summary>
	/// Revives the hero in place and keeps the models and weapon instances. InitAttachments
	/// re-equips the sword and restores the shield even if the bow was held. Clearing the die bool
	/// and the pending bow_draw trigger, then jumping straight to the idle state, keeps the
	/// animator from continuing a death or draw.
	/// </summary>
	public void Reset()
	{
        ResetLightLevel();
        ResetVitals();
        ResetWeapons();
		InitAttachments();
		mStateMachine.Init(this, new PlayState());
		mAnimator.SetBool(kAnimBoolDie, false);
        mAnimator.ResetTrigger(kAnimTriggerBowDraw);
        mAnimator.Play(Animator.StringToHash("rig|Idle"));
        mSpecialState = HeroChargeMessage.ChargeState.Inactive;
        mFace.Reset();
    }
   

    GameObject InitModels(CustomCharacter customChar)
	{
		// Create
        CustomCharacterAssembler asm = new CustomCharacterAssembler();
        asm.Collect(customChar);
		GameObject modelObject = asm.Create(transform);

		// Face
		mHead = GameUtils.GetTransformWithName(modelObject.transform, "head", GameUtils.StringMatch.Leading);
        if (mHead != null) { mFace.Init(mHead.gameObject, gameObject); }

        // Head control
        mHeadControlObject = new GameObject();
        mHeadControlObject.transform.parent = mHead.parent;
        mHead.parent = mHeadControlObject.transform;
        mHeadControl.Init(mHeadControlObject.transform);
        mHeadControl.Enable(true);

		// Hair
		Transform hair = GameUtils.GetTransformWithName(modelObject.transform, "hair", GameUtils.StringMatch.Leading);
        if (hair != null) { GameUtils.ResetTransform(hair, false); }

		// Attach
        mAttachPts = asm.CreateAttachPoints(modelObject);

		return modelObject;
	}


	/// <summary>
	/// The Weapon component is read from each prefab, not from the new instance, and is passed with
	/// the instance to CreateWeaponModel. Both instances start inactive until EquipWeapon shows
	/// one.
	/// </summary>
	void InitWeapons()
	{
		// Sword (melee weapon)
		GameObject sword = Object.Instantiate(Game.Instance.Items.SwordPrefab);
        Weapon weapon = Game.Instance.Items.SwordPrefab.GetComponent<Weapon>();
        GameUtils.CreateWeaponModel(sword, weapon);
		mWeapons[(int)SelectedWeaponType.Melee] = sword;
		mWeapons[(int)SelectedWeaponType.Melee].SetActive(false);
		
		// Bow & Arrow (ranged weapon)
		GameObject bow = Object.Instantiate(Game.Instance.Items.BowPrefab);
		weapon = Game.Instance.Items.BowPrefab.GetComponent<Weapon>();
		GameUtils.CreateWeaponModel(bow, weapon);
		mWeapons[(int)SelectedWeaponType.Ranged] = bow;
        mWeapons[(int)SelectedWeaponType.Ranged].SetActive(false);
	}


	/// <summary>
	/// weaponType must be Melee or Ranged, because Count lies past the end of mWeapons.
	/// </summary>
	public Weapon GetWeapon(SelectedWeaponType weaponType)
	{
        GameObject weaponObj = mWeapons[(int)weaponType];
		if (weaponObj != null)
		{
            return weaponObj.GetComponent<Weapon>();
		}

		return null;
	}

	public Weapon GetActiveWeapon()
	{
		return mWeapon;
	}


	void ShutdownWeapons()
	{
		for (int i = 0; i < (int)SelectedWeaponType.Count; ++i)
		{
			Object.DestroyObject(mWeapons[i]);
		}
	}


	/// <summary>
	/// Controller is assigned only to an Animator on the model root. mAnimator is the first
	/// Animator found on the root or its children, and the HeroEventReceiver added beside it routes
	/// the Shuffle animation event to OnShuffle.
	/// </summary>
	void InitAnims(GameObject modelObject)
	{
        // Add animation controller
        Animator modelAnimatorCtrl = modelObject.GetComponent<Animator>();
        if (modelAnimatorCtrl != null)
        {
            modelAnimatorCtrl.runtimeAnimatorController = Controller;
        }

        mAnimator = modelObject.transform.GetComponentInChildren<Animator>();
        if (mAnimator != null)
        {
            mReceiver = mAnimator.gameObject.AddComponent<HeroEventReceiver>();
            mReceiver.Register(HeroEventReceiver.kShuffle, new AnimEventReceiver.AnimEvent(OnShuffle));
        }

        mAnimator.SetBool(kAnimBoolDie, false);

        mShuffleAnim = new ShuffleAnimation(mAnimator);
    }


    /// <summary>
    /// Called from both Init and Reset, so either leaves the hero holding the sword and shield.
    /// </summary>
    void InitAttachments()
    {
        // Add weapon
        Transform rightHand = mAttachPts.Get(kAttachIdHandRight);
        if (rightHand != null)
        {
            EquipWeapon(SelectedWeaponType.Melee, rightHand);
        }

        // Add shield
        CreateShield();
    }

    bool HasShield(Transform attachPoint)
    {
        if (attachPoint == null)
        {
            return false;
        }

        Shield shield = attachPoint.GetComponentInChildren<Shield>();
        return shield != null;
    }

    /// <summary>
    /// Does nothing when there is no left hand, no shield prefab, or a Shield already below the
    /// hand. The instance is parented to the hand and reset onto it, then kept in mShield so
    /// DestroyShield can remove it.
    /// </summary>
    void CreateShield()
    {
        Transform leftHand = mAttachPts.Get(kAttachIdHandLeft);
        if (leftHand != null)
        {
            if (HasShield(leftHand) == true)
            {
                return;
            }

            GameObject shieldPrefab = Game.Instance.Items.ShieldPrefab;
            if (shieldPrefab != null)
            {
                GameObject shield = Object.Instantiate(shieldPrefab);
                shield.transform.parent = leftHand;
                Weapon weapon = shield.GetComponent<Weapon>();
                GameUtils.CreateWeaponModel(shield, weapon);
                GameUtils.ResetTransform(shield.transform, false);

                mShield = shield.transform;
            }
        }
    }

    void DestroyShield()
    {
        if (mShield != null)
        {
            Object.DestroyObject(mShield.gameObject);
        }
    }

    /// <summary>
    /// Triggered by the animation event. It publishes only while the shuffle is running, which a
    /// press turns on and a release turns off.
    /// </summary>
    void OnShuffle()
    {
        if (mShuffleAnim.IsShuffling() == true)
        {
            Game.Messenger.Publish(new HeroShuffleMessage());
        }
    }

	/// <summary>
	/// Hides the previous weapon, then moves the slot's instance to the given hand, resets it onto
	/// that hand and shows it. The weapon is told whether the special is active, so a weapon
	/// equipped during the special starts charged.
	/// </summary>
	void EquipWeapon(SelectedWeaponType weaponType, Transform parent)
	{
		if (mWeapon != null)
        {
            mWeapon.gameObject.SetActive(false);
        }

		if (weaponType != SelectedWeaponType.Count)
		{
            GameObject weaponObj = mWeapons[(int)weaponType];
			if (weaponObj != null)
			{
                mWeapon = weaponObj.GetComponent<Weapon>();
			}

            mWeapon.transform.parent = parent;
            GameUtils.ResetTransform(mWeapon.transform, false);
			mWeapon.gameObject.SetActive(true);
		}
		else
		{
			mWeapon = null;
		}

        if (mWeapon != null)
        {
            mWeapon.SetChargeState(mSpecialState == HeroChargeMessage.ChargeState.Active);
        }
	}

	void UnequipWeapon()
	{
		if (mWeapon != null)
        {
            GameObject.Destroy(mWeapon.gameObject);
		}

		mWeapon = null;
	}

    bool HasWeapon()
	{
		return (mWeapon != null);
	}

    void PlayAnim(string trigger)
	{
		if (mAnimator != null)
		{
			mAnimator.SetTrigger(trigger);
		}
	}

    public void ResetAnim(string trigger)
    {
        if (mAnimator != null)
        {
            mAnimator.ResetTrigger(trigger);
        }
    }

	/// <summary>
	/// Applies the pending weapon request. Melee goes to the right hand and restores the shield,
	/// while Range puts the bow in the left hand and removes the shield. With no request pending
	/// nothing happens; otherwise completion is published and the request cleared.
	/// </summary>
	public void ToggleWeapon()
	{
        Transform leftHand = mAttachPts.Get(kAttachIdHandLeft);
        Transform rightHand = mAttachPts.Get(kAttachIdHandRight);

        if (mWeaponRequestType != Weapon.WeaponType.Unknown)
        {
            // Equip
            switch (mWeaponRequestType)
            {
            case Weapon.WeaponType.Melee:
                EquipWeapon(SelectedWeaponType.Melee, rightHand);
                CreateShield();
                break;
            case Weapon.WeaponType.Range:
                EquipWeapon(SelectedWeaponType.Ranged, leftHand);
                DestroyShield();
                break;
            }

            Game.Messenger.Publish(new WeaponChangeCompleteMessage(mWeaponRequestType));
            mWeaponRequestType = Weapon.WeaponType.Unknown;
        }
	}

	public void SetHeldArrowVisibility(bool visible)
	{
		if (HasWeapon() == true)
		{
            Weapon weapon = mWeapon.GetComponent<Weapon>();
            if (weapon.Type == Weapon.WeaponType.Range)
            {
                Bow bow = weapon as Bow;
				if (bow != null)
				{
					bow.ShowArrow(visible);
				}
            }
		}
	}

    /// <summary>
    /// Reads the enemies the weapon touched during the swing. A charged swing that hit any enemy
    /// counts toward Whirlwind, and a normal swing that hit two or more counts toward Twofer.
    /// Clearing the weapon's set afterwards makes the next swing count from zero.
    /// </summary>
    public void CollectWeaponCountAndReset()
    {
		if (mWeapon == null)
		{
			return;
		}
				
		HashSet<Enemy> collidingEnemies = mWeapon.GetCollidingEnemies();
        if (mWeapon.GetChargeState() == true)
        {
            if (collidingEnemies.Count() > 0)
            {
                Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_Whirlwind, false, 1));
            }
        }
        else
        {
			if (collidingEnemies.Count() >= 2)
            {
                Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_Twofer, false, 1));
            }
        }

        mWeapon.ResetEnemies();
    }
    

	/// <summary>
	/// Starts from the hero's local position and the touch point. The weapon may replace both
	/// vectors through its out parameters before the hero is rotated.
	/// </summary>
	void UpdatePosition(GameObject obj, Vector3 pos)
	{
		Vector3 fromWorld = transform.localPosition;
		Vector3 toWorld = pos;
		
		Vector3 fromLocal = fromWorld;
		Vector3 toLocal = toWorld;
		
		// Allow shifting for ranged weapon
		if (mWeapon != null)
		{
			mWeapon.UpdatePositionVectors(fromWorld, toWorld, out fromLocal, out toLocal);
		}
		
		SetHeroRotation(fromLocal, toLocal);
	}

    #region Input Handling

    /// <summary>
    /// Only DeadState blocks input, so input still passes while the hero is in DyingState.
    /// </summary>
    bool IsGameplayInputAllowed()
	{
		// Deny if dead
		if (mStateMachine.CurState.GetType() == typeof(DeadState))
		{
			return false;
		}
		
		// Allow all other states
		return true;
	}

    public bool IsDeadOrDying()
    {
        return (mStateMachine.CurState is DeadState || mStateMachine.CurState is DyingState);
    }

	/// <summary>
	/// With the bow, a hit on the ground collider also counts when the point lies within 1.25 of
	/// the origin, compared squared against 1.5625. For example, (1, 0, 0.7) gives 1.49 and counts
	/// as on the hero.
	/// </summary>
	bool IsInputOnHero(PositionDownMessage msg)
	{
		Vector3 attackPos = msg.mPosition;
		GameObject obj    = msg.mObject;

		// Exception: Bow (mostly for new players)
		if (mWeapon.Type == Weapon.WeaponType.Range)
		{
			BoxCollider ground = Game.Instance.Ground.GetComponentInChildren<BoxCollider>();
			if (ground && obj == ground.gameObject)
			{
				float sqrDistance = Vector3.SqrMagnitude(attackPos);
				float gameRadius = 1.25f;
				if (sqrDistance <= gameRadius * gameRadius)
				{
					return true;
				}
			}
		}

		return (obj == this.gameObject);
	}

    /// <summary>
    /// Turns the hero toward the press, records where it began and clears any pending bow_release
    /// trigger before the weapon reacts. An empty string from the weapon means no animation to
    /// play.
    /// </summary>
    public void Handle(PositionDownMessage msg)
    {
        if (IsGameplayInputAllowed() == false)
        {
            return;
        }

        // Save position
        UpdatePosition(msg.mObject, msg.mPosition);
        mPositionDownStart = msg.mPosition;

        // Reset in-progress bow interactions
        mAnimator.ResetTrigger(kAnimTriggerBowRelease);

        if (mWeapon != null)
        {
			string anim = mWeapon.OnInputDown(msg.mPosition, IsInputOnHero(msg));
			if (anim != string.Empty)
			{
                PlayAnim(anim);
            }
		}

        mShuffleAnim.Shuffle(true);
    }


    public void Handle(PositionDragMessage msg)
    {
        if (IsGameplayInputAllowed() == false)
        {
            return;
        }

        if (mWeapon != null)
        {
            mWeapon.OnInputDrag(msg.mObject, msg.mPosition);
        }

        UpdatePosition(msg.mObject, msg.mPosition);
    }


	/// <summary>
	/// A melee attack aims at the midpoint of the press and release points: a press at (0,0,2) and
	/// release at (2,0,0) give (1,0,1). Defending ends here only when the down timer is not already
	/// running.
	/// </summary>
	public void Handle(PositionUpMessage msg)
	{
        if (IsGameplayInputAllowed() == false)
        {
            return;
        }

		// Plot attack point in the middle
		Vector3 attackPos = (msg.mPosition + mPositionDownStart) * 0.5f;
		if (mWeapon.Type == Weapon.WeaponType.Range)
		{
			// Don't use middle for ranged weapon
			attackPos = msg.mPosition;
		}

        // Save position and release
		UpdatePosition(msg.mObject, attackPos);

        // Weapon attack
        if (mWeapon != null)
        {
			string anim = mWeapon.OnInputUp(msg.mPosition, transform.localRotation, mSpecialState == HeroChargeMessage.ChargeState.Active);
			if (anim != string.Empty)
			{
                PlayAnim(anim);
            }
            mWeapon.ResetAttack();
        }

		// Release defend button
		if (mIsDefending == true)
		{
			if (mDefenseDownTimer.IsRunning() == false)
			{
				Defend(false);
			}
		}

        mShuffleAnim.Shuffle(false);
	}


    /// <summary>
    /// Only plays the change animation and stores no weapon request.
    /// </summary>
    public void Handle(HeroChangeWeaponMessage msg)
	{
		PlayAnim(kAnimTriggerChangeWeapon);
	}


	/// <summary>
	/// The caller ensures enemy or projectile is set, and the projectile's damage wins when both
	/// are. The blocked damage fills charge by the same amount: defense 100 and charge 40, hit for
	/// 30, become 70 and 70. Defense is floored at 0, and reaching 0 ends defending.
	/// </summary>
	void DefendEnemyAttack(Enemy enemy, EnemyProjectile projectile)
	{
		// Deduct defense
		float defense = mDefense.Get();
		defense -= (projectile != null) ? projectile.AttackDmg : enemy.AttackDmg;
		defense = Mathf.Max(defense, 0.0f);
		mDefense.Set(defense);

		// Turn off defense if depleted
		if (mDefense.Get() <= 0.0f)
		{
            Defend(false);
		}
		
		// Trigger defense display update
		Game.Messenger.Publish(new HeroStatMessage(mDefense));

		// Increment charge
		float charge = mCharge.Get();
		charge += (projectile != null) ? projectile.AttackDmg : enemy.AttackDmg;
		mCharge.Set(charge);

		// Update gauge
		Game.Messenger.Publish(new HeroStatMessage(mCharge));

		// Nerf that enemy's attack
		if (enemy != null)
		{
			AttackManager attackBehavior = enemy.GetComponent<AttackManager>();
			if (attackBehavior != null)
			{
				attackBehavior.NerfAttackTime();
			}
		}

		// Update charge ready state
		UpdateChargeReadyState();
	}

	/// <summary>
	/// Strikes are ignored in god mode, when dead or dying, and during the special. Every blocked
	/// strike from the third onward in one defense counts toward Turtle. The HeroDefendMessage
	/// published here also reaches Hero's own handler, whose switch has no FromAttack case.
	/// </summary>
	public void Handle(EnemyStrikeMessage msg)
	{
        if (GodMode == true)
        {
            return;
        }

        // Ignore if dead or dying
        if (IsDeadOrDying() == true)
        {
            return;
        }

        // Ignore if special
        if (mSpecialState == HeroChargeMessage.ChargeState.Active)
        {
            return;
        }

		// Check defense; a strike with neither enemy nor projectile is not blocked
		if (mIsDefending == true && (msg.mEnemy != null || msg.mProjectile != null))
		{
			DefendEnemyAttack(msg.mEnemy, msg.mProjectile);

            mDefendedEnemiesCount++;
            Game.Messenger.Publish(new HeroDefendMessage(HeroDefendMessage.Mode.FromAttack));
            if (mDefendedEnemiesCount >= 3)
            {
                Game.Messenger.Publish(new AchievementMessage(Mobile.Achievement_Turtle, false, 1));
            }

			Tutorial.Instance.MarkComplete(Tutorial.Stage.Defend);

			return;
		}

        PlayAnim(kAnimTriggerFall);

        if (mDeductHealth && mSpecialState != HeroChargeMessage.ChargeState.Active)
        {
            // A strike with no enemy uses kInstaDeathDamage. Health is floored at 0.
            int damage = ((msg.mEnemy != null) ? ((msg.mProjectile != null) ? msg.mProjectile.AttackDmg : msg.mEnemy.AttackDmg) : kInstaDeathDamage);
            float newHealth = Mathf.Max(0, mHealth.Get() - damage);
            mHealth.Set(newHealth);

            // Trigger health bar event
            Game.Messenger.Publish(new HeroStatMessage(mHealth));

            // Example: health 20 hit for 30 becomes max(0, -10) = 0, so HeroDeath runs and the
            // knockdown message reports the hero dead.
            bool isDead = mHealth.Get() <= 0.0f;
            if (isDead == true)
            {
                HeroDeath();
            }

            // Knock down
            Game.Messenger.Publish(new HeroKnockDownMessage(isDead));
        }
    }


    /// <summary>
    /// The actual swap waits for ToggleWeapon, so a second request made before then replaces the
    /// first.
    /// </summary>
    public void Handle(ChangeWeaponMessage msg)
	{
        // Sanity checks
        if (mWeapon == null)
        {
            return;
        }
        if (mWeapon.Type == msg.mWeaponType)
        {
            return;
        }

        // Request via animation
        mWeaponRequestType = msg.mWeaponType;
        PlayAnim(kAnimTriggerChangeWeapon);
    }


    public void Handle(HeroToggleWeaponMessage msg)
    {
        // The T key asks for the other weapon, by the same path as the weapon buttons.
        if (mWeapon != null)
        {
            Handle(new ChangeWeaponMessage(mWeapon.Type == Weapon.WeaponType.Melee ? Weapon.WeaponType.Range : Weapon.WeaponType.Melee));
        }
    }


    public void Handle(PositionLongPressMessage msg)
    {
        if (IsGameplayInputAllowed() == false)
        {
            return;
        }
	}


    // Defend
    StateTimer mDefenseDownTimer = new StateTimer(false);

	/// <summary>
	/// Defend(false) does not clear this flag. It sets the down timer's trigger time to 1 second,
	/// and Update clears the flag when the timer's Update returns true. Until then strikes are
	/// still blocked and defense does not regenerate.
	/// </summary>
	bool mIsDefending = false;


	/// <summary>
	/// Turning defense off also resets the blocked-strike count. The ranged weapon message carries
	/// the opposite of defend, and the animator parameter named by kAnimTriggerDefend is set as a
	/// bool.
	/// </summary>
	void Defend(bool defend)
	{
        Dbg.Log("Defend: " + defend.ToString());

		// State
		UpdateDefenseState(defend);

		if (defend == false)
		{
			mDefendedEnemiesCount = 0;
		}

		// Sound
		GameUISoundMessage.Trigger gameUiSoundTrigger = (defend == true) ? GameUISoundMessage.Trigger.DefenseOn : GameUISoundMessage.Trigger.DefenseCanceled;
		Game.Messenger.Publish(new GameUISoundMessage(gameUiSoundTrigger));

		// Ranged specific
		Game.Messenger.Publish(new HeroRangedWeaponMessage(!defend));
        Game.Messenger.Publish(new HeroDefenseMessage(defend));

        // Animation
        mAnimator.SetBool(kAnimTriggerDefend, defend);
    }

    void UpdateDefenseState(bool defend)
    {
        if (defend == true)
        {
            mIsDefending = true;
            mDefenseDownTimer.ResetTimer(false);
        }
        else
        {
            mDefenseDownTimer.SetTriggerTime(1.0f);
        }
    }

    public bool IsSpecialActive()
    {
        return (mSpecialState == HeroChargeMessage.ChargeState.Active);
    }

    public bool IsSpecialAvailable()
    {
        return (mSpecialState == HeroChargeMessage.ChargeState.Available);
    }

    /// <summary>
    /// The death message is published only when the hero was not already dead or dying, but
    /// DyingState and the die bool are applied on every call.
    /// </summary>
    void HeroDeath()
    {
        mFace.SetDeadFace();

        // Avoid double messaging
        if (IsDeadOrDying() == false)
        {
            Game.Messenger.Publish(new HeroDeathMessage(false));
        }
        mStateMachine.ChangeState(new DyingState());
        mAnimator.SetBool(kAnimBoolDie, true);
    }


    /// <summary>
    /// Charge comes only from enemies in the Fade state that the special did not kill, defaulting
    /// to 5 when the message has no enemy. For example, charge 95 plus 5 reaches 100.
    /// </summary>
    public void Handle(EnemyDieMessage msg)
    {
        // Only applicable to enemies killed without the special attack
        if (msg.mState == EnemyDieMessage.State.Fade && msg.mKilledBySpecial == false)
        {
            float chargeValue = 5.0f;
            if (msg.mEnemy != null)
            {
                chargeValue = msg.mEnemy.GetChargeValue();
            }

            float charge = mCharge.Get() + chargeValue;
            mCharge.Set(charge);
            Game.Messenger.Publish(new HeroStatMessage(mCharge));

            UpdateChargeReadyState();
        }
    }


	/// <summary>
	/// Moves Inactive to Available only, so charge that is already full does not publish Available
	/// again.
	/// </summary>
	void UpdateChargeReadyState()
	{
        // Check if ready
        if (mCharge.IsMaxed() && mSpecialState == HeroChargeMessage.ChargeState.Inactive)
        {
            mSpecialState = HeroChargeMessage.ChargeState.Available;
            Game.Messenger.Publish(new HeroChargeMessage(HeroChargeMessage.ChargeState.Available));
        }
	}


	/// <summary>
	/// Hero also publishes this message type in UpdateChargeReadyState and FinishSpecialAttack. The
	/// light level is 5 while the special is active and 1 otherwise. Going active ends defending
	/// first, then starts the weapon's special attack.
	/// </summary>
	public void Handle(HeroChargeMessage msg)
	{
        // State
        mSpecialState = msg.mState;

		// Reset old charge state
		if (mSpecialState == HeroChargeMessage.ChargeState.Inactive)
		{
			mCharge.Set(0.0f);
			Game.Messenger.Publish(new HeroStatMessage(mCharge));
		}

		float lvl = 1.0f;
		if (mSpecialState == HeroChargeMessage.ChargeState.Active)
		{
			lvl = 5.0f;
		}
		SetLightLevel(lvl);

        if (mSpecialState == HeroChargeMessage.ChargeState.Active)
        {
            // Don't defend when special is in effect
            if (mIsDefending)
            {
                Defend(false);
            }

			string anim = mWeapon.ExecuteSpecialAttack();
			if (anim != string.Empty)
			{
				PlayAnim(anim);
			}
        }
    }


	/// <summary>
	/// The parts are looked up by name prefix on each call, and a part's renderer gets _LightLevel
	/// set on all its materials. Reading renderer.materials gives that renderer its own material
	/// instances, so the value does not carry over to other objects that share the material.
	/// </summary>
	void SetLightLevel(float level)
	{
        List<Transform> parts = new List<Transform>();
        parts.Add(GameUtils.GetTransformWithName(transform, "body", GameUtils.StringMatch.Leading));
        parts.Add(GameUtils.GetTransformWithName(transform, "head", GameUtils.StringMatch.Leading));
        parts.Add(GameUtils.GetTransformWithName(transform, "hair", GameUtils.StringMatch.Leading));

        foreach (Transform t in parts)
        {
            // A model without one of these parts has nothing to light there.
            if (t == null)
            {
                continue;
            }
            Renderer renderer = t.GetComponent<Renderer>();
            foreach (Material mat in renderer.materials)
            {
                mat.SetFloat ("_LightLevel", level);
            }
        }
    }


	/// <summary>
	/// Any stage other than Completed turns health loss off.
	/// </summary>
	public void Handle(TutorialMessage msg)
	{
		mDeductHealth = (msg.mStage == Tutorial.Stage.Completed);
	}

	
	public void Handle(HeroDefendMessage msg)
	{
		switch (msg.mMode)
        {
            case HeroDefendMessage.Mode.Toggle:
                Defend(!mIsDefending);
                break;
            case HeroDefendMessage.Mode.On:
                Defend(true);
                break;
            case HeroDefendMessage.Mode.Off:
                Defend(false);
                break;
        }
	}

    public void Handle(HeadControlMessage msg)
    {
        if (mHeadControl == null) return;

        mHeadControl.Enable(msg.mEnabled);
    }

    #endregion


// Character
    CharacterAttachPoints mAttachPts = new CharacterAttachPoints();
    int mDefendedEnemiesCount = 0;

    /// <summary>
    /// With the bow active, ending the special also fires a release at the zero position with the
    /// special flag set.
    /// </summary>
    public void FinishSpecialAttack()
    {
		mSpecialState = HeroChargeMessage.ChargeState.Inactive;
        Game.Messenger.Publish(new HeroChargeMessage(HeroChargeMessage.ChargeState.Inactive));

		// Instant
		if (mWeapon != null)
        {
            if (mWeapon.Type == Weapon.WeaponType.Range)
            {
                string anim = mWeapon.OnInputUp(Vector3.zero, transform.localRotation, true);
				if (anim != string.Empty)
                {
                    PlayAnim(anim);
				}
            }
        }
	}


	// Access
	public CharacterAttachPoints AttachPoints { get { return mAttachPts; } }

	
	// State machines
	StateMachine<Hero> mStateMachine = new StateMachine<Hero>();
	public StateMachine<Hero> StateMachine { get { return mStateMachine; } }


	public Transform Head { get { return mHead; } }

	
	/// <summary>
	/// Only the x and z components set the facing. The angle is passed to the shuffle animation and
	/// applied as a rotation about the up axis.
	/// </summary>
	void SetHeroRotation(Vector3 heroPos, Vector3 clickPos)
	{
		Vector3 direction = clickPos - heroPos;

		// Use xz-plane
		Vector2 dir = new Vector2(direction.x, direction.z);
		float angle = PositionUtils.GetRotationForDirection(dir);
		angle += 90.0f; // magic

        mShuffleAnim.SetAngle(angle);

		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
	}


	void Update()
	{
        if (mDefenseDownTimer.Update(TimeManager.Instance.dtSec, 1.0f) == true)
        {
            mIsDefending = false;
            mDefenseDownTimer.ResetTimer(false);
        }

        UpdateDefenseStat();
        mShuffleAnim.Update();

        mStateMachine.Update();

        mFace.Update();

        mHeadControl.Update(TimeManager.Instance.dtSec);
    }


    /// <summary>
    /// Regenerates only when not defending, capped at kDefaultMaxDefense: 40 defense with a 0.1
    /// second frame becomes 41.5.
    /// </summary>
    void UpdateDefenseStat()
    {
        if (mIsDefending == false)
        {
            float defense = mDefense.Get();
            if (defense < kDefaultMaxDefense)
            {
                defense += DefenseRechargeRate * TimeManager.Instance.dtSec;
                defense = Mathf.Min(defense, kDefaultMaxDefense);
                mDefense.Set(defense);
                Game.Messenger.Publish(new HeroStatMessage(mDefense));
            }
        }
    }


    /// <summary>
    /// Created in InitAnims and null until then, which Update and the input handlers depend on.
    /// </summary>
    ShuffleAnimation mShuffleAnim = null;
}
