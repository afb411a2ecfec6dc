/*
 * Runs the model selection controls for face items (Hair mode) and costume items. Each
 * SelectedCharacterUpdateMessage stores the character data, switches to Hair mode the first time,
 * and refreshes the "n/count" index label, the IAP panel and the nav buttons from the catalog's
 * sorted prefab ids for the current mode. A CatalogNavButtonMessage steps to the neighboring id
 * with wraparound, writes it into the character data, publishes a MeshChangeMessage and refreshes
 * the UI. SwatchGroup shows the color swatches that belong to the current mode, and a
 * PurchaseMessage hides the IAP panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SwatchGroup
{
    #region private
    ColorSwatch mHairSwatch;

    ColorSwatch mSkinSwatch;

    ColorSwatch mCostumeSwatch;
    #endregion

    public SwatchGroup()
    {
    }

    /// <summary>
    /// Looks up the three swatches by child name under parent; ModelSelect passes its own transform
    /// in Awake.
    /// </summary>
    public void Init(Transform parent)
    {
        Transform t;

        t = parent.FindChild("SkinSwatch");
        mSkinSwatch = t.GetComponent<ColorSwatch>();
        t = parent.FindChild("HairSwatch");
        mHairSwatch = t.GetComponent<ColorSwatch>();

        t = parent.FindChild("CostumeSwatch");
        mCostumeSwatch = t.GetComponent<ColorSwatch>();
    }

    /// <summary>
    /// Hair mode shows both the hair and skin swatches, Costume mode shows only the costume swatch,
    /// and Unknown hides all three.
    /// </summary>
    public void SetMode(ModelSelect.Mode mode)
    {
        NGUITools.SetActive(mHairSwatch.gameObject, mode == ModelSelect.Mode.Hair);
        NGUITools.SetActive(mSkinSwatch.gameObject, mode == ModelSelect.Mode.Hair);
        NGUITools.SetActive(mCostumeSwatch.gameObject, mode == ModelSelect.Mode.Costume);
    }
}


/// <summary>
/// Handles the ui interactions at the model selection components. (eg. Face/Costume/Color menus)
/// </summary>
public class ModelSelect : MonoBehaviour, IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>, IHandle<CharacterMenuMessages.PurchaseMessage>, IHandle<CharacterMenuMessages.CatalogNavButtonMessage>
{
    public enum Mode
    {
        Unknown,

        Hair,   // This really means Face for now

        Costume
    }
    #region private

    CustomCharacterDataEx mData;

    SwatchGroup mSwatchGroup = new SwatchGroup();

    CharacterCatalog mCat;
    
    CharacterFilter mFilter;

    UILabel mItemIndex;
    
    Transform mIAP;

    Transform mFace;

    Transform mShirt;

    /// <summary>
    /// Starts as Unknown; the first character update switches it to Hair.
    /// </summary>
    Mode mMode;

    #endregion

    #region Unity

    void Awake()
    {
        mIAP = transform.FindChild("IAP");
        // The IAP panel stays hidden until UpdateIAPState finds that a costume is not owned.
        NGUITools.SetActive(mIAP.gameObject, false);

        mSwatchGroup.Init(transform);

        mFace = transform.FindChild("Image_Face");
        mShirt = transform.FindChild("Image_Shirt");
    }
    
    void Start()
    {
        Game.Messenger.Subscribe(this);

        NGUITools.SetActive(mShirt.gameObject, false);

        // setup ui.
        Transform t = transform.FindChild("ItemIndex");
        mItemIndex = t.GetComponent<UILabel>();

        // The catalog and filter come from a CharacterMenu above the item index label; if none is
        // found, both stay null.
        CharacterMenu menu = t.GetComponentInParent<CharacterMenu>();
        if (menu != null)
        {
            mCat = menu.Catalog;
            mFilter = menu.Filter;
        }

        // Requests the selected character; the reply reaches
        // Handle(SelectedCharacterUpdateMessage), which builds the UI.
        Game.Messenger.Publish(new CharacterMenuMessages.RequestSelectedCharacterUpdateMessage());
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    #endregion

    /// <summary>
    /// Change this outfits mode to manipulate either the hair or costume prefab bundles
    /// </summary>
    /// <param name="mode"></param>
    public void SetMode(Mode mode)
    {
        mMode = mode;
        mSwatchGroup.SetMode(mode);

        Game.Messenger.Publish(new CharacterMenuMessages.RequestSelectedCharacterUpdateMessage());
    }

    #region UI Update

    private CharacterCatalog.PrefabType GetPrefabTypeFromModelMode()
    {
        // Every mode other than Hair, including Unknown, maps to Body.
        return mMode == Mode.Hair ? CharacterCatalog.PrefabType.Hair : CharacterCatalog.PrefabType.Body;
    }

    private string GetCostumeIdFromModelMode()
    {

        if (mData == null)
        {
            return string.Empty;
        }

        return mMode == Mode.Hair ? mData.mHairCostumeId : mData.mBodyCostumeId;
    }

    #region Game.Messenger

    public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
    {
        mData = msg.mCustomChar;

        if (mMode == Mode.Unknown)
        {
            SetMode(Mode.Hair);
        }

        UpdateUI();
    }

    #endregion

    private void UpdateUI()
    {
        CharacterCatalog.PrefabType prefabType = GetPrefabTypeFromModelMode();

        string costumeId = GetCostumeIdFromModelMode();

        // An empty id means no character data has arrived yet, so the UI is left as it is.
        Dbg.Assert(costumeId != string.Empty, "Data is null?!?");
        if(costumeId == string.Empty)
        {
            return;
        }

        List<string> pl = GetSortedPrefabList(mData.mRigId, mData.mCharacterId, prefabType);
        int count = pl.Count;

        int i = GetIndexPosition(pl, costumeId);
        UpdateItemIndexUI(i, count);
        UpdateIAPState(prefabType, costumeId);

        // Navigation is enabled only when there is more than one item to step through.
        Game.Messenger.Publish(new CharacterMenuMessages.NavActiveMessage(count > 1));
    }

    private void UpdateItemIndexUI(int index, int count)
    {
        // Shows a one-based position: index 2 of 5 items reads "3/5". An index of -1, meaning the
        // id is not in the list, leaves the label unchanged.
        if (mItemIndex != null && index != -1)
        {
            mItemIndex.text = (index + 1).ToString() + "/" + count.ToString();
        }
    }

    private int GetIndexPosition(List<string> sortedPrefabList, string costumeId)
    {
        for (int i = 0; i < sortedPrefabList.Count; ++i)
        {
            string s = sortedPrefabList[i];
            if (string.Compare(s, costumeId, true) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    private List<string> GetSortedPrefabList(string rigId, string characterId, CharacterCatalog.PrefabType prefabType)
    {
        // Keys come from the catalog filtered by mFilter and are sorted, so positions and stepping
        // stay consistent between calls.
        CostumeObjectMap m = mCat.GetPrefabsOfType(mData.mRigId, mData.mCharacterId, prefabType, mFilter);
        List<string> pl = m.Keys.ToList();
        pl.Sort();
        return pl;
    }

    public void Handle(CharacterMenuMessages.CatalogNavButtonMessage msg)
    {
        CharacterCatalog.PrefabType prefabType = mMode == Mode.Hair ? CharacterCatalog.PrefabType.Hair : CharacterCatalog.PrefabType.Body;

        List<string> pl = GetSortedPrefabList(mData.mRigId, mData.mCharacterId, prefabType);

        int i = GetIndexPosition(pl, mMode == Mode.Hair ? mData.mHairCostumeId : mData.mBodyCostumeId);

        // Wraps at both ends. With 4 ids, Right from index 3 gives 4, which resets to 0, and Left
        // from 0 gives -1, which resets to 3. An id not in the list gives -1, so Right picks the
        // first id and Left picks the last.
        i += msg.mDir == CharacterMenuMessages.CatalogNavButtonMessage.Direction.Right ? 1 : -1;
        if (i >= pl.Count)
        {
            i = 0;
        }
        else if(i < 0)
        {
            i = pl.Count - 1;
        }

        string costumeId = pl[i];

        // In Unknown mode no data field changes, but the mesh change is still published for a Body
        // id.
        if(mMode == Mode.Hair)
        {
            mData.mHairCostumeId = costumeId;
        }
        else if(mMode == Mode.Costume)
        {
            mData.mBodyCostumeId = costumeId;
        }
        
        Game.Messenger.Publish(new CharacterMenuMessages.MeshChangeMessage(prefabType, costumeId));

        UpdateUI();
    }
    #endregion
    private void UpdateIAPState(CharacterCatalog.PrefabType prefabType, string costumeId)
    {
        Dbg.Assert(mIAP != null, "Expected IAP object");
        if (mIAP == null)
        {
            return;
        }

        int price = 0;
        // The entitlement check also returns the item's price, which the IAP panel shows.
        bool ent = EntitlementManager.Instance.IsEntitledToCostume(mData.mRigId, mData.mCharacterId, costumeId, prefabType, out price);

        NGUITools.SetActive(mIAP.gameObject, !ent);

        if (!ent)
        {
            IAPMenu m = mIAP.GetComponent<IAPMenu>();
            // The Get button is enabled only when the player's coins are at least the price.
            bool canAfford = Persistence.Instance.GetCoins() >= price;
            m.Init(costumeId, price, prefabType, canAfford);
        }
    }

    #region Game.Messenger

    public void Handle(CharacterMenuMessages.PurchaseMessage msg)
    {
        Dbg.Assert(mIAP != null, "Expected IAP object");
        if (mIAP == null)
        {
            return;
        }

        // Hides the IAP panel after any purchase message, whichever item it names.
        NGUITools.SetActive(mIAP.gameObject, false);
    }

    #endregion
}
