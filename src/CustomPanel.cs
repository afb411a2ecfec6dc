/*
 * Drives a customize screen for one character: face and costume option groups, hair and skin color
 * swatches, a color selector window and an IAP menu. Init must run before Start, because Start
 * calls UpdateSwatches, which reads the character data Init stores. A
 * SelectedCharacterUpdateMessage replaces that data, shows either the controls or the IAP menu
 * depending on whether the character is unlocked, and drops the cached hair prefab map. Cycling
 * hair sorts the map's keys, steps through them with wraparound, stores the new id and publishes a
 * MeshChangeMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Manages the Customize Panel UI interactions.  Receives UI input signals and
/// handles related tasks.  Communiciates with CharacterMenu to update UI and apply 
/// mesh/color changes.
/// </summary>
[System.Obsolete("Use SkullPanel instead", true)]
public class CustomPanel : MonoBehaviour, IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>
{
    # region private

    /// <summary>
    /// Indexes into mSwatches. Count sizes that array and, when stored in mSwatch, means no swatch
    /// is being edited.
    /// </summary>
    enum Swatch
    {
        Hair,
        Skin,
        Costume,

        Count
    }

    CharacterCatalog mCat;                      // Store catalog so we don't keep fetching singleton
    GameObject mFaceOptions;
    GameObject mCostumeOptions;
    Transform mHairLabel;
    Transform mCostumeLabel;
    Transform[] mSwatches = new Transform[(int)Swatch.Count];
    /// <summary>
    /// Swatch transform whose color the selector window is editing, or null when the window is
    /// closed.
    /// </summary>
    Transform mActiveSwatch;
    Transform mColorSelectorWindow;
    Swatch mSwatch = Swatch.Count;
    CustomCharacterDataEx mCustomChar;
    GameObject mControls;
    GameObject mIAPMenu;
    /// <summary>
    /// Hair prefabs for the current rig and character, loaded lazily by NextHair and set back to
    /// null on every character update.
    /// </summary>
    CostumeObjectMap mHairPrefabMap;

    # endregion

    #region Unity

    void Start()
    {
        Game.Messenger.Subscribe(this);

        const string CTRL_ROOT = "Controls/";
        mControls = transform.FindChild("Controls").gameObject; 
        mIAPMenu = transform.FindChild("IAPMenu").gameObject;
        mCostumeOptions = transform.FindChild(CTRL_ROOT + "CostumeButton/CostumeOptions").gameObject;
        mFaceOptions = transform.FindChild(CTRL_ROOT + "FaceOptions").gameObject;
        mHairLabel = transform.FindChild(CTRL_ROOT + "FaceOptions/FaceButton/HairLabel");
        mCostumeLabel = transform.FindChild(CTRL_ROOT + "CostumeButton/CostumeOptions/CostumeLabel");
        mSwatches[(int)Swatch.Hair] = transform.FindChild(CTRL_ROOT + "FaceOptions/HairSwatchOutline/HairSwatch");
        mSwatches[(int)Swatch.Skin] = transform.FindChild(CTRL_ROOT + "FaceOptions/SkinSwatchOutline/SkinSwatch");
        mSwatches[(int)Swatch.Costume] = transform.FindChild(CTRL_ROOT + "FaceOptions/CostumeSwatchOutline/CostumeSwatch");
        mColorSelectorWindow = transform.FindChild(CTRL_ROOT + "ColorSelectorWindow");

        // The screen starts with the selector window and IAP menu hidden, and with the face
        // options showing rather than the costume options.
        NGUITools.SetActive(mColorSelectorWindow.gameObject, false);
        NGUITools.SetActive(mIAPMenu, false);

        OnFaceOption();
        UpdateSwatches();
    }

    public void Init(GameObject parent, CustomCharacterDataEx charData)
    {
        // Reads the catalog from the CharacterMenu component on parent; hair cycling later queries
        // it.
        CharacterMenu menu = parent.GetComponent<CharacterMenu>();
        mCat = menu.Catalog;

        mCustomChar = charData;
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this);
    }

    void Update()
    {
    }

    #endregion

    #region Game.Messenger

    public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
    {
        mCustomChar = msg.mCustomChar;

        // Locked characters see only the IAP menu, and labels and swatches refresh only for
        // unlocked ones.
        if (mCustomChar.mUnlocked)
        {
            UpdateViz(mControls, mIAPMenu);
            UpdateLabels();
            UpdateSwatches();
        }
        else
        {
            UpdateViz(mIAPMenu, mControls);
        }

        // Clearing the cache makes the next hair cycle reload prefabs for the new character.
        ClearHairPrefabList();
    }

    #endregion

    #region UI Handling

    private void UpdateViz(GameObject focus, GameObject hide)
    {
        NGUITools.SetActive(focus, true);
        NGUITools.SetActive(hide, false);
    }

    public void OnFaceOption()
    {
        UpdateViz(mFaceOptions, mCostumeOptions);
    }

    public void OnCostumeOption()
    {
        UpdateViz(mCostumeOptions, mFaceOptions);
    }

    public void OnSkinSwatch()
    {
        OpenColorSelector(Swatch.Skin);
    }

    public void OnHairSwatch()
    {
        OpenColorSelector(Swatch.Hair);
    }

    public void OnCycleHairLeft()
    {
        NextHair(false);
    }

    public void OnCycleHairRight()
    {
        NextHair(true);
    }

    public void OnCycleCostumeLeft()
    {

    }

    public void OnCycleCostumeRight()
    {

    }

    public void OnConfirmColor()
    {
        CloseColorSelector();
    }

    private void OpenColorSelector(Swatch swatchType)
    {
        mActiveSwatch = mSwatches[(int)swatchType];
        mSwatch = swatchType;
        NGUITools.SetActive(mColorSelectorWindow.gameObject, true);
        CopyActiveSwatchToColorSelector();
    }

    private void CopyActiveSwatchToColorSelector()
    {
        // The swatch color lives in the button's defaultColor, which UpdateSwatches writes, so the
        // picker starts from the character's stored color.
        UIButton b = mActiveSwatch.GetComponent<UIButton>();

        Transform colorTexture = mColorSelectorWindow.FindChild("ColorTexture");
        UIColorPicker picker = colorTexture.GetComponent<UIColorPicker>();
        picker.Select(b.defaultColor);
    }

    private void CloseColorSelector()
    {
        NGUITools.SetActive(mColorSelectorWindow.gameObject, false);
        mActiveSwatch = null;
        mSwatch = Swatch.Count;
    }

    #endregion

    #region Labels

    private void UpdateLabels()
    {
        if (mHairLabel != null)
        {
            UILabel hairLabel = mHairLabel.GetComponent<UILabel>();
            hairLabel.text = mCustomChar.mHairCostumeId;
        }

        if (mCostumeLabel != null)
        {
            UILabel costumeLabel = mCostumeLabel.GetComponent<UILabel>();
            costumeLabel.text = mCustomChar.mBodyCostumeId;
        }
    }

    #endregion

    #region Swatches

    /// <summary>
    /// Writes only the hair and skin colors into their swatch buttons; Start finds the costume
    /// swatch slot, but it is not set here.
    /// </summary>
    private void UpdateSwatches()
    {
        KeyValuePair<int, Color>[] swatchValues = new KeyValuePair<int, Color>[]
        {
            new KeyValuePair<int, Color>((int)Swatch.Hair, mCustomChar.mHairColor),
            new KeyValuePair<int, Color>((int)Swatch.Skin, mCustomChar.mSkinColor),
        };

        foreach (KeyValuePair<int, Color> pair in swatchValues)
        {
            Transform sTransform = mSwatches[pair.Key];
            UIButton swatch = sTransform.GetComponent<UIButton>();
            swatch.defaultColor = pair.Value;
        }
    }

    #endregion

    #region Prefabs cycling

    private void NextHair(bool next)
    {
        if(mHairPrefabMap == null)
        {
            PopulateHairPrefabList();
        }

        // The sorted id list is rebuilt on every step. The new id is written into the character
        // data before the mesh change is published, so UpdateLabels shows it.
        string newHair = NextHairPrefab(next);
        mCustomChar.mHairCostumeId = newHair;
        Game.Messenger.Publish(new CharacterMenuMessages.MeshChangeMessage(CharacterCatalog.PrefabType.Hair, newHair));

        UpdateLabels();
    }

    private void PopulateHairPrefabList()
    {
        mHairPrefabMap = mCat.GetPrefabsOfType(mCustomChar.mRigId, mCustomChar.mCharacterId, CharacterCatalog.PrefabType.Hair, null);
    }

    private string NextHairPrefab(bool next)
    {
        string curHair = mCustomChar.mHairCostumeId;

        // For now I'm going to take the easy road and sort the 
        // hair/face type list every time.
        // Sort it.
        Dictionary<string, GameObject>.KeyCollection k = mHairPrefabMap.Keys;
        List<string> hl = new List<string>();
        foreach (string s in k)
        {
            hl.Add(s);
        }
        hl.Sort();

        // find where this item is.
        int ci = hl.IndexOf(curHair);
        // The current hair id must be a key of the map; the assert reports when it is not.
        Dbg.Assert(ci != -1, "Costume not found. wtf?");

        // see if we have to wrap.
        int offset = next ? 1 : -1;
        // Wraps in both directions. With ids [a, b, c], stepping back from a (index 0) gives index
        // 2, which is c, and stepping forward from c gives (2 + 1) % 3 = 0, which is a.
        if (ci == 0 && !next)
        {
            ci = hl.Count - 1;
        }
        else
        {
            ci = (ci + offset) % hl.Count;
        }

        return hl[ci];
    }

    private void ClearHairPrefabList()
    {
        if (mHairPrefabMap != null)
        {
            mHairPrefabMap.Clear();
        }
        mHairPrefabMap = null;
    }
    #endregion
}
