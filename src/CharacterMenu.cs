/*
 * Runs the character selection menu. Start loads the catalog, configuration and current occasion,
 * hands them to the turntable, and subscribes to selection, mesh-change and purchase messages.
 * Each of those handlers updates the held character data or its entitlements, then re-checks
 * entitlement to enable or disable the Next button. Update builds the select panel on the first
 * frame and again whenever the orientation changes, and it drives the animated coin counter. Next
 * saves the character and loads the in-game level. Back, which Escape can also reach, saves the
 * configuration and returns to the main menu through the menu state.
 */
using UnityEngine;
using System.Collections;

public class CharacterMenu : MenuBase, IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>, IHandle<CharacterMenuMessages.MeshChangeMessage>, IHandle<CharacterMenuMessages.PurchaseMessage>
{
	public GameObject PrefabSelectPanelPortrait;
	public AudioClip BuyCharacterSound;
	public AudioClip BuyCostumeSound;

	/// <summary>
	/// Forces the first Update to build the select panel even when mOrientation already equals the
	/// current orientation, since mOrientation starts at its default value.
	/// </summary>
	private bool mInited = false;
	private DeviceOrientation mOrientation;
	private SelectPanel mSelectPanel = null;
	private CharacterCfg mCfg = null;
	private GameObject mTurnTable;
	private CustomCharacterDataEx mCharData;
	private UIButton mButtonNext;

	/// <summary>
	/// The catalog and filter are created here and passed to the turntable in Start, and the
	/// properties below expose them to other code.
	/// </summary>
	private CharacterCatalog mCat = new CharacterCatalog();
	private CharacterFilter mFilter = new CharacterFilter();

	private UILabel mCoinsLabel = null;
	private GameUtils.ValueCountAnimator mCoinAnimator = new GameUtils.ValueCountAnimator();
	private AudioSource mCoinAudio = null;
	private AudioSource mAudio = null;

	public CharacterCatalog Catalog {
		get { return mCat; }
	}

	public CharacterFilter Filter {
		get { return mFilter; }
	}

	#region Standard Unity Methods

	void Start()
	{
		/*
		 * Get all of our critical data created
		 */
	
		string rootName = Persistence.Instance.GetCharacterCatalogRoot();
		string baseName = Persistence.Instance.GetHeroBaseName();
		mCat.LoadCharacterCatalog(rootName, baseName, true);

		mCfg = new CharacterCfg();
		mCfg.Load();

		mFilter.mOccasion = OccasionManager.Instance.GetCurrentOccasion();

		/*
		 * Get our turn table ready
		 */
		mTurnTable = GameObject.Find("TurnTableCenter");
		// Init runs immediately, but Activate is deferred to the end of the frame by the
		// ActivateTurntable coroutine.
		TurnTable turnTable = mTurnTable.GetComponent<TurnTable>();
		turnTable.Init(mCat, mCfg, mFilter);
		StartCoroutine("ActivateTurntable");

		mButtonNext = GameUtils.FindChildAndGetComponent<UIButton>(transform, "Button_Next");
		// Next starts disabled and is enabled only after a handler finds the character and both
		// costumes entitled.
		AllowAdvance(false);

		mCoinsLabel = GameUtils.FindChildAndGetComponent<UILabel>(transform, "CoinBank/CoinsLabel");
		// The label text changes only through CoinCounterCallback, which the animator calls as the
		// value changes.
		mCoinAnimator.SetCallback(CoinCounterCallback);
		mCoinAnimator.SetValue(Persistence.Instance.GetCoins(), true);

		mCoinAudio = gameObject.AddComponent<AudioSource>();
		// mAudio is the source the purchase handler plays its sounds on.
		mAudio = gameObject.AddComponent<AudioSource>();

		// Both registrations are undone in OnDestroy.
		Game.Messenger.Subscribe(this);
		UICamera.onKey += HandleKey;
	}

	IEnumerator ActivateTurntable()
	{
		yield return new WaitForEndOfFrame();

		TurnTable turnTable = mTurnTable.GetComponent<TurnTable>();
		turnTable.Activate(true);
	}

	public void OnDestroy()
	{
		UICamera.onKey -= HandleKey;
		Game.Messenger.Unsubscribe(this);

		if (mTurnTable != null)
		{
			TurnTable turnTable = mTurnTable.GetComponent<TurnTable>();
			turnTable.Activate(false);
		}

		// The configuration is saved here as well as on Back, so leaving the menu any other way
		// still keeps it.
		if (mCfg != null)
		{
			mCfg.Save();
			mCfg = null;
		}
	}

	private void HandleKey(GameObject obj, KeyCode key)
	{
		// With the color selector open, Escape closes it. Otherwise Escape acts as the Back
		// button. Without a ColorSelect child, Escape does nothing.
		if (key == KeyCode.Escape)
		{
			ColorSelect select = transform.GetComponentInChildren<ColorSelect>();
			if (select != null)
			{
				if (select.IsColorSelectorOpen())
				{
					Game.Messenger.Publish(new CloseColorSelectorMessage());
				}
				else
				{
					OnBackButton();
				}
			}
		}
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Shows the value and publishes a CoinUp or CoinDown sound message that matches the direction.
	/// Any other direction publishes nothing.
	/// </summary>
	private void CoinCounterCallback(int value, GameUtils.ValueCountAnimator.Direction direction)
	{
		if (mCoinsLabel != null)
		{
			mCoinsLabel.text = value.ToString();
		}

		MenuSoundMessage msg = null;
		if(direction == GameUtils.ValueCountAnimator.Direction.Up)
		{
			msg = new MenuSoundMessage(MenuSoundMessage.Trigger.CoinUp);
		}
		else if(direction == GameUtils.ValueCountAnimator.Direction.Down)
		{
			msg = new MenuSoundMessage(MenuSoundMessage.Trigger.CoinDown);
		}

		if(msg != null)
		{
			Game.Messenger.Publish(msg);
		}
	}

	private void UpdateLayout(DeviceOrientation orientation)
	{
		Dbg.Log("UpdateLayout: " + orientation);

		// The old panel is destroyed before a new one is added, so only one select panel stays
		// under the menu.
		if (mSelectPanel != null)
		{
			NGUITools.Destroy(mSelectPanel.gameObject);
		}

		// Unknown, FaceUp and FaceDown are laid out like Portrait. Any orientation not listed adds
		// no panel.
		switch (orientation)
		{
			case DeviceOrientation.Unknown:
			case DeviceOrientation.Portrait:
			case DeviceOrientation.FaceUp:
			case DeviceOrientation.FaceDown:
			{
				GameObject go = NGUITools.AddChild(gameObject, PrefabSelectPanelPortrait);
				if (go != null) {
					mSelectPanel = go.GetComponent<SelectPanel>();
				}
				break;
			}
				
			case DeviceOrientation.LandscapeRight:
			case DeviceOrientation.LandscapeLeft:
			{
				GameObject go = NGUITools.AddChild(gameObject, PrefabSelectPanelPortrait);
				if (go != null) {
					mSelectPanel = go.GetComponent<SelectPanel>();
				}

				break;
			}

			default:
			{
				break;
			}
		}
	}
	#endregion

	#region Public

	void Update()
	{
		DeviceOrientation orientation = Input.deviceOrientation;
		if (!Application.isMobilePlatform)
		{
			// Force the inspector to a valid orientation
			orientation = DeviceOrientation.Portrait;
		}

		// orientation changed or first run through update
		if (mOrientation != orientation || !mInited)
		{
			// Example: turning from Portrait to LandscapeLeft makes the values differ, so the
			// panel is rebuilt once. After that, mOrientation matches and no rebuild happens until
			// the next change.
			UpdateLayout(orientation);
			mOrientation = orientation;
			mInited = true;
		}

		// Update our coins animation
		mCoinAnimator.Update(TimeManager.Instance.dtSec);
	}

	public void OnNextButton()
	{
		// Play Sound
		Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Start));

		// Persist the custom character
		Persistence.Instance.SetCharacterData(mCharData);

		// Analytics
		Game.Messenger.Publish(new AnalyticsMessage("CHARMENU", "PLAY", mCharData.GetString()));

		// Request state transition
		var menuStateCharacter = mState as MenuStateCharacter;
		// The character is saved and analytics are sent before this check, so they happen even
		// when mState is not a MenuStateCharacter and no level loads.
		if (menuStateCharacter != null)
		{
			Persistence.Instance.LoadLevel(Persistence.Level.InGame);
		}
	}

	public void OnBackButton()
	{
		// Play Sound
		Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Secondary));

		// Save and persist our configuration
		mCfg.Save();

		// Request state transition
		if(mState != null)
		{
			var menuStateCharacter = mState as MenuStateCharacter;
			if(menuStateCharacter != null)
			{
				menuStateCharacter.GoBackToMainMenu();
			}
		}
	}

	void AllowAdvance(bool allow)
	{
		if(mButtonNext != null)
		{
			mButtonNext.isEnabled = allow;
		}
	}

	/// <summary>
	/// Reads mCharData, not its argument. A null mCharData makes charOk false, and then the hair
	/// and body lines don't read it.
	/// </summary>
	bool IsFullyEntitled(CustomCharacterDataEx charData)
	{
		bool charOk;
		bool hairOk;
		bool bodyOk;
		// Receives the counts that the entitlement queries require as out parameters. They are not
		// used.
		int count;
		
		charOk = (mCharData != null) ? EntitlementManager.Instance.IsEntitledToCharacter(mCharData.mRigId, mCharData.mCharacterId, out count) : false;
		hairOk = charOk && EntitlementManager.Instance.IsEntitledToCostume(mCharData.mRigId, mCharData.mCharacterId, mCharData.mHairCostumeId, CharacterCatalog.PrefabType.Hair, out count);
		bodyOk = charOk && EntitlementManager.Instance.IsEntitledToCostume(mCharData.mRigId, mCharData.mCharacterId, mCharData.mBodyCostumeId, CharacterCatalog.PrefabType.Body, out count);
		
		return charOk && hairOk && bodyOk;
	}
	#endregion

	#region IHandle<T> Methods
	/// <summary>
	/// Replaces the held character data, then re-checks entitlement so Next reflects the new
	/// selection.
	/// </summary>
	public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
	{
		mCharData = msg.mCustomChar;
		bool allow = IsFullyEntitled(mCharData);
		AllowAdvance(allow);
	}

	/// <summary>
	/// A Head change edits nothing but still re-checks entitlement. Example: switching to a hair
	/// costume the player does not own disables Next.
	/// </summary>
	public void Handle(CharacterMenuMessages.MeshChangeMessage msg)
	{
		switch(msg.mPrefabType)
		{
		case CharacterCatalog.PrefabType.Hair:
			mCharData.mHairCostumeId = msg.mId;
			break;
		case CharacterCatalog.PrefabType.Head:
			break;
		case CharacterCatalog.PrefabType.Body:
			mCharData.mBodyCostumeId = msg.mId;
			break;
		}

		bool allow = IsFullyEntitled(mCharData);
		AllowAdvance(allow);
	}

	public void Handle(CharacterMenuMessages.PurchaseMessage msg)
	{
		// A message of type Unknown grants nothing and plays no sound.
		if(msg.mType == CharacterMenuMessages.PurchaseMessage.PurchaseType.Character)
		{
			EntitlementManager.Instance.AllowEntitlementToCharacter(mCharData.mRigId, mCharData.mCharacterId);
			if(mAudio != null && BuyCharacterSound != null)
			{
				AudioUtils.PlaySound(mAudio, BuyCharacterSound);
			}
		}
		else if(msg.mType == CharacterMenuMessages.PurchaseMessage.PurchaseType.Costume)
		{
			EntitlementManager.Instance.AllowEntitlementToCostume(mCharData.mRigId, mCharData.mCharacterId, msg.mCostumeId, msg.mPrefabType);
			if(mAudio != null && BuyCostumeSound != null)
			{
				AudioUtils.PlaySound(mAudio, BuyCostumeSound);
			}

		}

		bool allow = IsFullyEntitled(mCharData);
		AllowAdvance(allow);

		// The character just purchased the character/costume. Decrement their bank.
		int currentCoins = Persistence.Instance.GetCoins();
		// Example: with 500 saved coins and a cost of 120, 380 is stored, and the animator is
		// moved to 380 so the label counts there.
		int newCoinsValue = currentCoins - msg.mCost;
		Persistence.Instance.SetCoins(newCoinsValue);

		mCoinAnimator.SetValue(newCoinsValue, false);
	}
	#endregion
}
