/*
 * Offers one locked costume for purchase. Init sets the item, its price label and whether the Get
 * button is enabled. OnClick opens a ConfirmUnlockPanel at the scene root, and the panel's answer
 * comes back through OnConfirmUnlock, which publishes a PurchaseMessage on purchase and plays
 * either the purchase clip or the cancel clip.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Screen that gets shown to users that have not purchased a particlar outfit
/// </summary>
public class IAPMenu : MonoBehaviour
{
    public ConfirmUnlockPanel PrefabConfirmUnlock;

    public AudioClip PurchaseAudio;

    public AudioClip CancelAudio;

    string mCostumeId = string.Empty;

    CharacterCatalog.PrefabType mPrefabType = CharacterCatalog.PrefabType.Hair;

    int mPrice;

    UIButton mGetButton;

    UILabel mCoinPrice;

    AudioSource mAudio;

    #region Unity
    void Awake()
    {
        mGetButton = GameUtils.FindChildAndGetComponent<UIButton>(transform, "GetButton");
        mCoinPrice = GameUtils.FindChildAndGetComponent<UILabel>(mGetButton.transform, "CoinPrice");
    }

    void Start()
    {
        // The audio source is only added in Start, so OnConfirmUnlock checks it before playing.
        mAudio = gameObject.AddComponent<AudioSource>();
    }
    #endregion
    
    public void Init(string costumeId, int price, CharacterCatalog.PrefabType prefabType, bool active)
    {
        mPrice = price;
        mCoinPrice.text = price.ToString();
        // ModelSelect passes whether the player's coins cover the price, so an unaffordable item
        // shows a disabled button.
        mGetButton.isEnabled = active;
        mCostumeId = costumeId;
        mPrefabType = prefabType;
    }

    public void OnClick()
    {
        GameObject go = NGUITools.AddChild(transform.root.gameObject, PrefabConfirmUnlock.gameObject);
        if(go == null)
        {
            return;
        }

        ConfirmUnlockPanel panel = go.GetComponent<ConfirmUnlockPanel>();
        panel.Init(mPrice, new ConfirmUnlockPanel.UnlockCallback(OnConfirmUnlock));
    }

    /// <summary>
    /// Passing this method to ConfirmUnlockPanel.  Accepts function of the form
    /// public void function argName(bool b); 
    /// </summary>
    /// <param name="purchased"></param>
    private void OnConfirmUnlock(bool purchased)
    {
        if (purchased)
        {
            // The price, id and prefab type are those from the last Init call.
            Game.Messenger.Publish(new CharacterMenuMessages.PurchaseMessage(mPrice, mCostumeId, mPrefabType));
        }

        if(mAudio != null)
        {
            AudioClip c = purchased ? PurchaseAudio : CancelAudio;
            AudioUtils.PlaySound(mAudio, c, 1.0f, false);
        }
    }
}
