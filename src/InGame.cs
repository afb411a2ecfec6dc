/*
 * Drives the in-game HUD: stat meters, counters, weapon buttons, tutorial cues and the build/FPS
 * label. Start caches child transforms by path, binds button clicks to handler methods by name,
 * subscribes to the game messenger, and then calls Reset. Reset hides the stats and weapons bins
 * until an AllowInputMessage shows them. Button handlers only publish requests; the hero's answers
 * come back as messages that set meter values, button enablement and colours. Two flags,
 * mIsSpecialAvailable and mIsDefenseActive, carry state between those messages, and Update spins
 * the defense spiral while defense is active.
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------
public class InGame : MenuBase,
	IHandle<TutorialMessage>,
    IHandle<AllowInputMessage>,
    IHandle<HeroStatMessage>,
	IHandle<HeroChargeMessage>,
    IHandle<KillCountMessage>,
    IHandle<WeaponChangeCompleteMessage>,
	IHandle<HeroChargeLockMessage>,
    IHandle<HeroProjectileMessage>,
	IHandle<HeroRangedWeaponMessage>,
    IHandle<HeroDefenseMessage>,
    IHandle<PositionDownMessage>
{
    /// <summary>
    /// Background colours for the special button when it is enabled and disabled. They are public
    /// statics, unlike the rest.
    /// </summary>
    public static Color kColorSpecialActive = NGUIMath.HexToColor(0xFFDBE3FFu);
    public static Color kColorSpecialInactive = NGUIMath.HexToColor(0x434969FFu);
    /// <summary>
    /// DefenseOn is used while defense is running, according to HeroDefenseMessage. Active and
    /// Inactive mark the button enabled or disabled through EnableDefenseButton.
    /// </summary>
    private static Color kColorDefenseOn       = NGUIMath.HexToColor(0xC5D8FFFFu);
    private static Color kColorDefenseActive   = NGUIMath.HexToColor(0x7248FFFFu);
    private static Color kColorDefenseInactive = NGUIMath.HexToColor(0x3D2F60FFu);
    /// <summary>
    /// Background colours for the range button when it is enabled and disabled.
    /// </summary>
    private static Color kColorRangeActive = NGUIMath.HexToColor(0xCC72FFFFu);
    private static Color kColorRangeInactive = NGUIMath.HexToColor(0x6700D3FFu);

    //--------------------------------------------------------------------------
    public enum State
    {
        /// <summary>
        /// Interactive shows every direct child except the one named Screenshot.
        /// </summary>
        Interactive,
        /// <summary>
        /// Screenshot shows only that child.
        /// </summary>
        Screenshot,
        /// <summary>
        /// Blank hides every child.
        /// </summary>
        Blank,
    }

    //--------------------------------------------------------------------------
    public void SetState( State state )
    {
        // Only direct children are visited. Blank wins over the name test; otherwise the
        // Screenshot child is handled opposite to all others.
        int count = transform.childCount;
        for (int idx = 0; idx < count; idx++)
        {
            Transform child = transform.GetChild(idx);

            bool active;

            if (state == State.Blank)
            {
                active = false;
            }
            else if (string.Compare(child.name, "Screenshot", true) == 0)
            {                
                active = (state == State.Screenshot);
            }
            else
            {
                active = (state != State.Screenshot);
            }

            NGUITools.SetActive(child.gameObject, active);
        }
    }

	//--------------------------------------------------------------------------
    void Start()
    {
        // Paired with Unsubscribe in OnDestroy.
        Game.Messenger.Subscribe(this);
 
        // Paths are relative to this object, and a path that isn't found leaves the field null.
        // Reset and the AllowInputMessage handler check for null before using these fields.
        mSkipButton			= gameObject.transform.FindChild("SkipButton");
        mPauseButton		= gameObject.transform.FindChild("PauseButton");
        mStatsBin			= gameObject.transform.FindChild("StatsBin");
        mWeaponsBin			= gameObject.transform.FindChild("WeaponsBin");
        mLootIcons          = gameObject.transform.FindChild("LootIcons");
        mHealth				= gameObject.transform.FindChild("StatsBin/HealthIcon/Health_BG");
        mDefense			= gameObject.transform.FindChild("StatsBin/DefenseIcon/Defense_BG");
        mCharge				= gameObject.transform.FindChild("StatsBin/ChargeIcon/Charge_BG");
        mSwordButton		= gameObject.transform.FindChild("WeaponsBin/MeleeButton");
        mBowButton			= gameObject.transform.FindChild("WeaponsBin/RangeButton");
        mSpecialButton		= gameObject.transform.FindChild("WeaponsBin/SpecialButton");
        mDefenseButton		= gameObject.transform.FindChild("WeaponsBin/DefenseButton");
		mBowCountLabel		= gameObject.transform.FindChild("WeaponsBin/RangeButton/Counter/CountLabel");        

        // The handlers are bound by method name as a string, so renaming OnSword, OnBow, OnSpecial
        // or OnDefense means changing these strings too.
        SetButtonEventDelegate(mSwordButton, "OnSword");
        SetButtonEventDelegate(mBowButton, "OnBow");
        SetButtonEventDelegate(mSpecialButton, "OnSpecial");
        SetButtonEventDelegate(mDefenseButton, "OnDefense");

        Transform killCount = gameObject.transform.FindChild("StatsBin/DeadMonsterIcon/KillCount");
		mKillCounter		= killCount.GetComponent<UILabel>();

        Transform coinCount = gameObject.transform.FindChild("StatsBin/CoinIcon/CoinCount");
        mCoinCounter = coinCount.GetComponent<UILabel>();
       
        Transform hiScoreLabel  = gameObject.transform.FindChild("StatsBin/HiScoreLabel/Label");
        mHighScoreCounter       = hiScoreLabel.GetComponent<UILabel>();

		// Searched under the weapons bin rather than the HUD root.
		mTutorialHand		= mWeaponsBin.transform.FindChild("TutorialHand");

        // The counter reports through OnFps, which writes into the build label.
        mFps.Init(0.5f, new FrameRateCounter.FrameRateCallback(OnFps));

        Transform buildLabel    = transform.FindChild("BuildLabel");
        mBuildLabel             = buildLabel.GetComponent<UILabel>();

        // The build/FPS label is visible only in debug builds.
        NGUITools.SetActive(mBuildLabel.gameObject, Debug.isDebugBuild);

        // Applies the starting HUD state once the references above are cached.
        Reset();
    }

    //--------------------------------------------------------------------------
    public void Reset()
    {
        // The stats and weapons bins stay hidden until an AllowInputMessage arrives, while pause
        // and skip are available right away.
        if (mStatsBin != null)
        {
            NGUITools.SetActive(mStatsBin.gameObject, false);
        }
        if (mWeaponsBin != null)
        {
            NGUITools.SetActive(mWeaponsBin.gameObject, false);
        }
        if (mPauseButton != null)
        {
            NGUITools.SetActive(mPauseButton.gameObject, true);
        }
        if (mSkipButton != null)
        {
            NGUITools.SetActive(mSkipButton.gameObject, true);
        }
        if (Debug.isDebugBuild && (mBuildLabel != null))
        {
            NGUITools.SetActive(mBuildLabel.gameObject, true);
        }

        // The special button starts disabled until a Charge Available message arrives; the range
        // button starts enabled.
        EnableSpecialButton(false);
        EnableRangeButton(true);

        if (mKillCounter != null)
        {
            // Counters are read from PointsManager rather than set to zero, so they show whatever
            // totals it currently holds.
            mKillCounter.text = PointsManager.Instance.GetPoints().ToString();
        }
        if (mCoinCounter != null)
        {
            mCoinCounter.text = PointsManager.Instance.GetCoins().ToString();
        }

        Transform      hiScoreLabel     = transform.FindChild("StatsBin/HiScoreLabel");
        HiScoreLabel   hiScoreLabelClass= hiScoreLabel.GetComponent<HiScoreLabel>();
        hiScoreLabelClass.Reset();

        // The arrow counter starts from the item settings' initial count, and later
        // HeroProjectileMessages replace it.
        SetArrowCount(Game.Instance.Items.ArrowCountInitial);
        UpdateHiScoreCounter();
        // Clearing both flags and hiding the spiral stops SpinDefenseButton and makes the next
        // Available message enable the special button again.
        mIsSpecialAvailable = false;
        mIsDefenseActive = false;
        ShowDefenseSpiral(false);


	}

    //--------------------------------------------------------------------------
    private void SetButtonEventDelegate(Transform button, string functionName)
    {
        // The delegate targets this component and is appended to the button's onClick list.
        EventDelegate     ev      = new EventDelegate(this, functionName);
        UIButton          uib     = button.GetComponent<UIButton>();
        EventDelegate.Add(uib.onClick, ev);
    }

    //--------------------------------------------------------------------------
    private void OnFps(float fps, string str)
    {
        if (mBuildLabel != null)
        {
            // The str argument from the frame-rate counter is shown after a fixed prefix.
            mBuildLabel.text = "ALPHA: " + str;
        }
    }

    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    //--------------------------------------------------------------------------
    void OnSword()
    {
        // The button itself isn't changed here. The defense button follows the
        // WeaponChangeCompleteMessage that answers this request.
        Game.Messenger.Publish(new ChangeWeaponMessage(Weapon.WeaponType.Melee));
        Game.Messenger.Publish(new GameUISoundMessage(GameUISoundMessage.Trigger.WeaponSelect));
    }

    //--------------------------------------------------------------------------
    void OnBow()
    {
        Game.Messenger.Publish(new ChangeWeaponMessage(Weapon.WeaponType.Range));
        Game.Messenger.Publish(new GameUISoundMessage(GameUISoundMessage.Trigger.WeaponSelect));
    }

    //--------------------------------------------------------------------------
    // note: via button click
    public void OnSpecial()
    {
        Dbg.Log("special!");
        // This class also handles HeroChargeMessage. If the messenger delivers this message back
        // here, the Active case disables the button, plays the sound and starts the analytics
        // coroutine.
        Game.Messenger.Publish(new HeroChargeMessage(HeroChargeMessage.ChargeState.Active));
    }

    //--------------------------------------------------------------------------
    public void OnDefense()
    {
		// Only a toggle request is sent; the button's look follows the HeroDefenseMessage reply.
		Game.Messenger.Publish(new HeroDefendMessage(HeroDefendMessage.Mode.Toggle));
    }

    //--------------------------------------------------------------------------
    public void OnSkip()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));
        // Skip is hidden before play starts, so it can't be pressed twice.
        NGUITools.SetActive(mSkipButton.gameObject, false);
        Game.Messenger.Publish(new StartPlayMessage());
    }

    //--------------------------------------------------------------------------
    public void OnPause()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Pause));
        Game.Messenger.Publish(new PauseMessage());
    }

	//--------------------------------------------------------------------------
    public void Handle(HeroStatMessage msg)
    {
		// Picks the progress bar that matches the stat type. Health uses the cached transform,
		// while Charge and Defense look up their meters on each call. Unknown types update
		// nothing.
		HeroStat stat = msg.mStat;

        Transform statsRoot = null;

		HeroStatType type = stat.GetStatType();
		switch( type ) 
        {
            case HeroStatType.Unknown:
                statsRoot = null;
                break;

			case HeroStatType.Health:
                statsRoot = mHealth;
		        // The low-health threshold is inclusive: 25 counts as low, 25.1 does not. Low
		        // health starts the background animation on the health bar.
		        bool low = stat.Get() <= 25.0f;
		        Healthbar healthbar = mHealth.GetComponent<Healthbar>();
		        healthbar.Animate(low, (int)Healthbar.Target.Background);
				break;

			case HeroStatType.Charge:
                statsRoot = transform.FindChild("WeaponsBin/SpecialButton/Meter");
                break;

			case HeroStatType.Defense: 
                statsRoot = transform.FindChild("WeaponsBin/DefenseButton/Meter");
                break;
		}

		if( statsRoot != null )
        {
            UIProgressBar pb = statsRoot.GetComponent<UIProgressBar>();
		    // The bar is set from the stat's percentage conversion.
		    pb.value = stat.ConvertToPercentage();
        }
    }
    
	//--------------------------------------------------------------------------
    public void Handle( KillCountMessage msg )
    {    
		if (mKillCounter != null) 
		{
			// The message's contents are ignored, and the label is re-read from PointsManager.
			mKillCounter.text = PointsManager.Instance.GetPoints().ToString();
		}
    }

    //--------------------------------------------------------------------------
    // note: via changing player input events
    public void Handle( HeroChargeLockMessage msg )
    {
		// The button is enabled only when the charge is unlocked and available. Locking disables
		// it even when charged. Unlocking brings it back because mIsSpecialAvailable still
		// remembers the charge.
		EnableSpecialButton(!msg.mLocked && mIsSpecialAvailable);
    }

	//--------------------------------------------------------------------------
	public void Handle( HeroDefenseMessage msg )
	{
		// While defense is on, the button uses the On colour and the spinning spiral. Otherwise it
		// uses the Active colour, on the assumption that the button is enabled.
		mIsDefenseActive = msg.mActive;

		Color backgroundColor = mIsDefenseActive ? kColorDefenseOn : kColorDefenseActive;
		Transform background = mDefenseButton.FindChild("Background");
		if( background != null )
		{
			UISprite backgroundSprite = background.GetComponent<UISprite>();
			backgroundSprite.color	= backgroundColor;
		}

		ShowDefenseSpiral(mIsDefenseActive);
	}

    //--------------------------------------------------------------------------
    public void Handle(HeroChargeMessage msg)
    {
        // Guards against messages that arrive before Start has cached the button.
        if (mSpecialButton == null)
        {
            return;
        }

        switch( msg.mState )
        {
            case HeroChargeMessage.ChargeState.Active:
                // Using the special disables the button and clears availability, so the next
                // Available message can enable it again.
                Game.Messenger.Publish(new GameUISoundMessage(GameUISoundMessage.Trigger.SpecialUsed));
                EnableSpecialButton(false);
                // The coroutine is started by name, so renaming SendSpecialAttackAnalyticsMsg
                // means changing this string.
                StartCoroutine("SendSpecialAttackAnalyticsMsg");
				mIsSpecialAvailable = false;
                break;

            case HeroChargeMessage.ChargeState.Inactive:
                EnableSpecialButton(false);
				mIsSpecialAvailable = false;
                break;

            case HeroChargeMessage.ChargeState.Available:
                // The flag ignores repeated Available messages. The activation sound plays only if
                // the button was disabled, for example not when it was left enabled.
                if (!mIsSpecialAvailable)
                {
                    if (!IsWeaponButtonEnabled(mSpecialButton))
                    {
                        Game.Messenger.Publish(new GameUISoundMessage(GameUISoundMessage.Trigger.SpecialActivated));
                    }
                    EnableSpecialButton(true);
					mIsSpecialAvailable = true;
                }
                break;
        }
    }

    //--------------------------------------------------------------------------
    // Send an analytics hit with the special attack ID.
    IEnumerator SendSpecialAttackAnalyticsMsg()
    {
        // Waits until the end of the frame before reading the active weapon.
        yield return new WaitForEndOfFrame();

        // Since special attacks depend on the current weapon, the analytics message
        // gets sent after a frame wait.
        Weapon weapon = Game.Instance.Hero.GetActiveWeapon();
        if (weapon != null )
        {
            int weaponType = (int)weapon.Type;
            // The weapon type is sent as its enum's integer value in text form.
            Game.Messenger.Publish(new AnalyticsMessage("GAME", "SPCL", weaponType.ToString(), 0, string.Empty, string.Empty));
        }
    }

    //--------------------------------------------------------------------------
    private void EnableWeaponButton(Transform button, bool enabled, Color active, Color inactive)
    {
        // Sets enablement only when a UIButton exists, but always tints the Background child if
        // there is one.
        UIButton      uib   = button.GetComponent<UIButton>();
        if (uib != null)
        {
            uib.isEnabled   = enabled;
        }

        Color color = enabled ? active : inactive;
        Transform   background  = button.FindChild("Background");
        if (background != null)
        {
            UISprite    bgsprite= background.GetComponent<UISprite>();
            bgsprite.color      = color;
        }
    }

    //--------------------------------------------------------------------------
    private bool IsWeaponButtonEnabled(Transform button)
    {
        // A button without a UIButton counts as disabled.
        UIButton uib = button.GetComponent<UIButton>();
        if (uib != null)
        {
            return uib.isEnabled;
        }

        return false;
    }

	//--------------------------------------------------------------------------
	private void EnableSpecialButton( bool enabled )
	{
        EnableWeaponButton(mSpecialButton, enabled, kColorSpecialActive, kColorSpecialInactive);

        // The charge meter and its backing show only while the special is disabled. They are
        // hidden once the special is ready to press.
        Transform meter     = mSpecialButton.FindChild("Meter");
        Transform meter_bg  = mSpecialButton.FindChild("Meter_bg");
        if (meter != null)
        {
            NGUITools.SetActive(meter.gameObject, !enabled);
        }
        if (meter_bg != null)
        {
            NGUITools.SetActive(meter_bg.gameObject, !enabled);
        }
	}

	//--------------------------------------------------------------------------
	private void EnableDefenseButton( bool enabled )
	{
        EnableWeaponButton(mDefenseButton, enabled, kColorDefenseActive, kColorDefenseInactive);
	}

    //--------------------------------------------------------------------------
    private void ActivateDefenseButton(bool activated)
    {
        // Only records the flag; the spiral and the colour are left unchanged.
        mIsDefenseActive = activated;
    }

	//--------------------------------------------------------------------------
	private Transform GetDefenseSpiral()
	{
		// Looked up on every call rather than cached.
		return mDefenseButton.FindChild("Background_Spiral");
	}

	//--------------------------------------------------------------------------
	private void ShowDefenseSpiral(bool show)
	{
		Transform spiral = GetDefenseSpiral();
		if( spiral != null )
		{
			NGUITools.SetActive(spiral.gameObject, show);
		}
	}

	//--------------------------------------------------------------------------
	private void SpinDefenseButton()
	{
		// The spiral turns only while defense is active.
		if( !mIsDefenseActive )
			return;

		Transform spiral = GetDefenseSpiral();
		if( spiral != null )
		{
			Vector3 rot = spiral.rotation.eulerAngles;
			// Turns at 200 degrees per second around z. For example, a 0.02 s frame adds 4
			// degrees.
			rot.z += TimeManager.Instance.dtSec * 200.0f;
			spiral.rotation = Quaternion.Euler( rot );
		}
	}

    //--------------------------------------------------------------------------
    private void EnableRangeButton(bool enabled)
    {
        EnableWeaponButton(mBowButton, enabled, kColorRangeActive, kColorRangeInactive);
    }

    //--------------------------------------------------------------------------
    // note == via input controller
    public void Handle( PositionDownMessage msg )
    {
        // Moves the Plus marker over the reported position. OverlayPosition takes transforms, so a
        // temporary GameObject holds the position and is destroyed afterwards.
        Transform plus = transform.FindChild("Plus");
        if (plus != null)
        {
            GameObject go = new GameObject();
            go.transform.position = msg.mPosition;
            NGUIMath.OverlayPosition(plus.transform, go.transform);

            Vector3 pos = plus.transform.position;
            // Flattening z keeps the marker on the UI plane.
            pos.z = 0.0f;
            plus.transform.position = pos;
            Destroy(go);
        }
    }

    //--------------------------------------------------------------------------
    private void SetArrowCount(int count)
    {
        if( mBowCountLabel != null )
		{
            // Both a missing label transform and a missing UILabel are tolerated.
            UILabel label = mBowCountLabel.GetComponent<UILabel>();
            if( label != null )
            {
                label.text = count.ToString();
			}
        }
    }
	 
	//--------------------------------------------------------------------------
    public void Handle(HeroProjectileMessage msg)
    {
        // The displayed arrow count comes straight from the message.
        SetArrowCount(msg.mCount);
    }

    //--------------------------------------------------------------------------
    public void Handle(AllowInputMessage msg)
    {        
        // Shows the gameplay HUD, including the loot icons that Reset doesn't hide, and hides
        // Skip.
        if (mStatsBin != null)
        {
            NGUITools.SetActive(mStatsBin.gameObject, true);
        }
        if (mWeaponsBin != null)
        {
            NGUITools.SetActive(mWeaponsBin.gameObject, true);
        }
        if (mLootIcons != null)
        {
            NGUITools.SetActive(mLootIcons.gameObject, true);
        }
        if (mPauseButton != null)
        {
            NGUITools.SetActive(mPauseButton.gameObject, true);
        }
        if (mSkipButton != null)
        {
            NGUITools.SetActive(mSkipButton.gameObject, false);
        }
    }

    //--------------------------------------------------------------------------
    public void Handle(WeaponChangeCompleteMessage msg)
    {
        // Defense is disabled whenever the ranged weapon becomes current and enabled for any other
        // type.
        EnableDefenseButton(msg.mWeaponType != Weapon.WeaponType.Range);
    }

	//--------------------------------------------------------------------------
	// note: disabled during impact bow attack of new level
	public void Handle(HeroRangedWeaponMessage msg)
	{
        // Disables and tints the range button according to the message.
        EnableRangeButton(msg.mEnabled);
	}

    //--------------------------------------------------------------------------
    public void Handle( TutorialMessage msg )
    {
        // Every stage first disables both weapon buttons and hides the hand. Only Completed turns
        // the buttons back on.
        UIButton      meleeButton   = mSwordButton.GetComponent<UIButton>();
        UIButton      rangedButton  = mBowButton.GetComponent<UIButton>();
        meleeButton.isEnabled       = false;
        rangedButton.isEnabled      = false;
        if (mTutorialHand != null)
        {
		    NGUITools.SetActive(mTutorialHand.gameObject, false);
        }

        switch( msg.mStage )
        {
            default:
                // DO nothing
                break;

            case Tutorial.Stage.Jab:
            case Tutorial.Stage.Swipe:
                // Restore pairs with the Save taken at the Special stage.
                mChargeTutorialAnimator.Restore();
                EnableDefenseButton(false);
                break;

            case Tutorial.Stage.Defend:
                // Only the Defend stage enables the defense button and shows the hand.
                EnableDefenseButton(true);
                if (mTutorialHand != null)
                {
                    NGUITools.SetActive(mTutorialHand.gameObject, true);
                }
                break;

            case Tutorial.Stage.Special:
                Transform   meter   = mSpecialButton.FindChild("Meter");
                UIProgressBar bar   = meter.GetComponent<UIProgressBar>();

                Transform   bg      = mSpecialButton.FindChild("Background");
                UISprite    bgsprite= bg.GetComponent<UISprite>();

                // Binds the tutorial animator to the special meter and background, then saves
                // their current state for a later Restore.
                mChargeTutorialAnimator.Set(bar, bgsprite);
                mChargeTutorialAnimator.Save();
                break;

            case Tutorial.Stage.Status:
                mChargeTutorialAnimator.Restore();
                break;

            case Tutorial.Stage.Completed:
		        meleeButton.isEnabled	= true;
		        rangedButton.isEnabled	= true;
                break;
        }
    }

    //--------------------------------------------------------------------------
    public Transform GetProjectileCounter()
    {
        // LootAnimator flies arrow icons toward this transform.
        return mBowCountLabel.transform;
    }

    //--------------------------------------------------------------------------
    public Transform GetCoinCounter()
    {
        // LootAnimator flies coin icons toward this transform.
        return mCoinCounter.transform;

    }

    //--------------------------------------------------------------------------
    public void UpdateCoinCounter()
    {
        if (mCoinCounter != null)
        {
            // Called by LootAnimator when a loot icon finishes its flight.
            mCoinCounter.text = PointsManager.Instance.GetCoins().ToString();
        }
    }

    //--------------------------------------------------------------------------
    private void UpdateHiScoreCounter()
    {
        if (mHighScoreCounter != null)
        {
            mHighScoreCounter.text = PointsManager.Instance.GetHighScore().ToString();
        }
    }

    //--------------------------------------------------------------------------
    void Update()
    {
        // Runs every frame: the spiral spin (a no-op unless defense is active), then the FPS
        // counter tick, then the tutorial animator.
        SpinDefenseButton();
        mFps.Update(TimeManager.Instance.dtSec);

        mChargeTutorialAnimator.Update();
    }

	//--------------------------------------------------------------------------
	private Transform	mStatsBin;
    /// <summary>
    /// Looked up in Start.
    /// </summary>
    private Transform   mHealth;
    private Transform   mDefense;
    private Transform   mCharge;

    // switching weponry
	private Transform	mWeaponsBin;			// root

	private Transform	mSwordButton;			// button

	private Transform	mBowButton;			    // button
	private Transform	mBowCountLabel;			// label

	private Transform	mSpecialButton;		    // button

    private Transform   mDefenseButton;         // button

    private Transform mPauseButton;
    private Transform mSkipButton;
    
    private UILabel	  mKillCounter;
    private UILabel   mCoinCounter;

	private Transform mTutorialHand;

    private UILabel   mHighScoreCounter;

    private Transform mLootIcons;
    private UILabel   mBuildLabel;

    /// <summary>
    /// Remembers whether the special is charged, so charge lock and unlock can restore the button.
    /// </summary>
    private bool            mIsSpecialAvailable;

    /// <summary>
    /// Set by HeroDefenseMessage and read by SpinDefenseButton.
    /// </summary>
    private bool            mIsDefenseActive;

    private FrameRateCounter mFps = new FrameRateCounter();

    /// <summary>
    /// Used only during the tutorial stages to save and restore the special meter's look.
    /// </summary>
    private ProgressBarStateAnimator mChargeTutorialAnimator = new ProgressBarStateAnimator();
}
