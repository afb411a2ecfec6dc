/*
 * Drives the character selection screen's left and right catalog arrows and its character-unlock
 * purchase button through the game messenger. Awake caches child objects by name, Start subscribes
 * and adds an audio source, and OnDestroy unsubscribes. Each selected-character update refreshes
 * the purchase panel from the player's entitlement and coin balance. Clicking that panel opens a
 * confirm panel whose callback publishes the purchase.
 */
using System;
using UnityEngine;

public class SelectionContainer : MonoBehaviour,
  IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>,
  IHandle<CharacterMenuMessages.NavActiveMessage>
{
  public ConfirmUnlockPanel PrefabConfirmUnlock;
  public AudioClip PurchaseAudio;
  public AudioClip CancelAudio;

  /// <summary>
  /// Last character received from a selection update. The purchase click and its confirm callback
  /// both read it, so a selection update must arrive before the purchase button is clicked.
  /// </summary>
  private CustomCharacterDataEx mCustomChar;

  // buttons
  private UIButton mLeft;
  private UIButton mRight;
  private ModelSelect mModelSelect;

  private Transform mIAP; // deals with in app purchase right now
  private AudioSource mAudio;

  // prevents a weird bug where both nav buttons are pressed atap really fast tap
  private bool mActive = true;

  public enum Active
  {
    Head,      // head
    Costume,   // costume
    Color      // color
  }

  private void Awake()
  {
    Transform trans;
    // Children are looked up by these exact names, so renaming them in the hierarchy breaks the
    // lookups.
    trans = this.transform.FindChild("EyeArrowLeft");
    mLeft = trans.GetComponent<UIButton>();

    trans = this.transform.FindChild("EyeArrowRight");
    mRight = trans.GetComponent<UIButton>();

    trans = this.transform.FindChild("ModelSelect");
    mModelSelect = trans.GetComponent<ModelSelect>();

    mIAP = this.transform.FindChild("CharacterIAP");
  }

  private void Start()
  {
    Game.Messenger.Subscribe(this);

    // The audio source is created here, so purchase sounds are skipped until Start has run (see
    // the null check in OnUnlock).
    mAudio = this.gameObject.AddComponent<AudioSource>();
  }

  private void OnDestroy()
  {
    Game.Messenger.Unsubscribe(this);
  }

  public void SetActiveMode(ModelSelect.Mode mode)
  {
    // make sure nav buttons are shown
    NGUITools.SetActive(mModelSelect.gameObject, true);

    mModelSelect.SetMode(mode);
  }

  public void OnLeft()
  {
    // While a NavActiveMessage has disabled navigation, arrow taps publish neither the sound nor
    // the navigation message.
    if (mActive)
    {
      Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Secondary));
      Game.Messenger.Publish(new CharacterMenuMessages.CatalogNavButtonMessage(CharacterMenuMessages.CatalogNavButtonMessage.Direction.Left));
    }
  }

  public void OnRight()
  {
    if (mActive)
    {
      Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Secondary));
      Game.Messenger.Publish(new CharacterMenuMessages.CatalogNavButtonMessage(CharacterMenuMessages.CatalogNavButtonMessage.Direction.Right));
    }
  }

  public void Handle(CharacterMenuMessages.NavActiveMessage msg)
  {
    mActive = msg.mActive;
  }

  public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
  {
    mCustomChar = msg.mCustomChar;
    UpdateCharacterIAP(mCustomChar);
  }

  private void UpdateCharacterIAP(CustomCharacterDataEx data)
  {
    // A null character leaves the purchase panel as it was.
    if (data == null)
    {
      return;
    }

    UILabel priceLabel = GameUtils.FindChildAndGetComponent<UILabel>(mIAP, "PriceLabel");

    int price;
    // Besides answering whether the player owns the character, the entitlement check reports its
    // price through the out parameter.
    bool entitled = EntitlementManager.Instance.IsEntitledToCharacter(data.mRigId, data.mCharacterId, out price);

    // The purchase panel is shown only for characters the player does not own.
    NGUITools.SetActive(mIAP.gameObject, !entitled);

    if (!entitled)
    {

      // The button is enabled only if the coins cover the price. With 100 coins, a price of 150
      // gives -50 and disables it, while a price of 100 gives 0 and enables it.
      bool canBuy = Persistence.Instance.GetCoins() - price >= 0;

      UIButton button = mIAP.GetComponent<UIButton>();
      button.isEnabled = canBuy;

      priceLabel.text = price.ToString();
    }

  }

  public void OnClickPurchaseCharacterIAP()
  {
    int price;
    bool entitled = EntitlementManager.Instance.IsEntitledToCharacter(mCustomChar.mRigId, mCustomChar.mCharacterId, out price);
    Dbg.Assert(!entitled, "Clicked purchase even though the player is already entitled");

    // The confirm panel is created from the prefab as a child of this object. Its Init gets the
    // price and OnUnlock as the callback for the player's answer.
    GameObject panelGo = NGUITools.AddChild(this.gameObject, this.PrefabConfirmUnlock.gameObject);

    if (panelGo == null)
    {
      return;
    }

    ConfirmUnlockPanel panel = panelGo.GetComponent<ConfirmUnlockPanel>();
    if (panel != null)
    {
      panel.Init(price, OnUnlock);
    }
  }

  /// <summary>
  /// Callback from the confirm panel. A false answer changes nothing.
  /// </summary>
  private void OnUnlock(bool purchased)
  {
    if (purchased == true)
    {
      int price;
      // The out value is passed on as the purchase message's cost.
      bool entitled = EntitlementManager.Instance.IsEntitledToCharacter(mCustomChar.mRigId, mCustomChar.mCharacterId, out price);

      Dbg.Assert(!entitled, "Clicked purchase even though the player is already entitled");

      // Subscribers to the purchase message receive the price; this object itself only hides the
      // purchase panel and plays the sound.
      Game.Messenger.Publish(new CharacterMenuMessages.PurchaseMessage(price));

      NGUITools.SetActive(mIAP.gameObject, false);

      if (mAudio != null)
      {
        AudioUtils.PlaySound(mAudio, PurchaseAudio, 1.0f, false);
      }
    }
  }
}
