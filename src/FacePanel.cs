/*
 * Builds a character preview from the first Head prefab the catalog returns for rig "A" and
 * character "01", parents it under the base panel's mRTTOrigin, and lets two buttons recolor it.
 * Each color button makes its own UISprite the selected one and toggles the selector window.
 * Picker changes then tint that sprite and also either the hair child's material or the head's
 * skin materials.
 */
using UnityEngine;

using System.Xml.Serialization;

/// <summary>
/// This is the panel that lets you select your character and manipulate his traits
/// </summary>
[System.Obsolete("No longer used", true)]
public class FacePanel : BasePanel
{
    GameObject mHead;

    GameObject mHair;

    /// <summary>
    /// Sprite of whichever color button was pressed last; its transform decides which mesh the
    /// picker changes reach.
    /// </summary>
    UISprite mSelectedColorButton;

    Transform mHairColorButton;

    Transform mSkinColorButton;

    Transform mColorSelectorWindow;

    #region Unity
    void Start()
    {
        UIWidget w = gameObject.GetComponentInChildren<UIWidget>();
        FitWidgetToParent(w, transform.parent.gameObject);

        // setup ui.
        mSkinColorButton = transform.FindChild("ButtonSkinColor");
        mHairColorButton = transform.FindChild("ButtonHairColor");
        mColorSelectorWindow = transform.FindChild("ColorSelectorWindow");
        // The selector window starts hidden, and ToggleColorSelectWindow flips its active state.
        mColorSelectorWindow.gameObject.SetActive(false);

        Init();
        LoadFaces();
    }

    void OnDestroy()
    {
    }

    void Update()
    {
    }

    #endregion

    #region UI Handling
    public void SelectHairLeft()
    {
        Dbg.Log("Select Left");
    }

    public void SelectHairRight()
    {
        Dbg.Log("Select Right");
    }

    public void SelectFaceLeft()
    {
    }

    public void SelectFaceRight()
    {
    }

    public void SetHairColor()
    {
        if (mHairColorButton != null)
        {
            mSelectedColorButton = mHairColorButton.GetComponent<UISprite>();
        }

        // Because this toggles, a second press closes the window. Pressing the other button while
        // the window is open also closes it, though the selection still switches.
        ToggleColorSelectWindow();
    }

    public void SetSkinColor()
    {
        if (mSkinColorButton != null)
        {
            mSelectedColorButton = mSkinColorButton.GetComponent<UISprite>();
        }

        ToggleColorSelectWindow();
    }

    public void OnColorPickerChange()
    {
        if(mSelectedColorButton != null && UIColorPicker.current != null)
        {
            mSelectedColorButton.color = UIColorPicker.current.value;
            if (mHair != null && mSelectedColorButton.transform == mHairColorButton)
            {
                MeshRenderer rend = mHair.GetComponent<MeshRenderer>();
                if (rend != null)
                {
                    // Accessing material gives this renderer its own material instance, so only
                    // this hair is tinted.
                    rend.material.color = UIColorPicker.current.value;
                }
            }

            if (mHead != null && mSelectedColorButton.transform == mSkinColorButton)
            {
                MeshRenderer rend = mHead.GetComponent<MeshRenderer>();
                if (rend != null)
                {
                    foreach (Material rm in rend.materials)
                    {
                        // Material names are matched case-insensitively, so any head material with
                        // "skin" anywhere in its name takes the color.
                        if (rm.name.ToLower().IndexOf("skin") != -1)
                        {
                            rm.color = UIColorPicker.current.value;
                        }
                    }
                }
            }
        }
    }

    private void ToggleColorSelectWindow()
    {
        mColorSelectorWindow.gameObject.SetActive(!mColorSelectorWindow.gameObject.activeSelf);
    }

    #endregion


    private Transform GetHeadFromPrefab(GameObject prefab)
    {
        return GameUtils.GetTransformWithName(prefab.transform, "head", GameUtils.StringMatch.Leading);
    }
 
    private void LoadFaces()
    {
        CharacterCatalog cs = mCharacterMenu.Catalog;

        CostumeObjectMap pmaps = cs.GetPrefabsOfType("A", "01", CharacterCatalog.PrefabType.Head, null);

        if (pmaps == null || pmaps.Count == 0)
        {
            return;
        }

        GameObject p;
        // Only the first key of the map is used; the other heads are not loaded.
        if (pmaps.TryGetValue(pmaps.Keys.First(), out p))
        {
            Transform t = p.transform;
            if (t != null)
            {
                mHead = Instantiate(t.gameObject);
                mHead.transform.parent = mRTTOrigin.transform;
                GameUtils.ResetTransform(mHead.transform, false);

                // Each direct child is reset as well, and the last child whose name contains
                // "hair", in any case, becomes mHair.
                for (int i = 0; i < mHead.transform.childCount; i++)
                {
                    Transform tt = mHead.transform.GetChild(i); 
                    GameUtils.ResetTransform(tt, false);
                    if (tt.name.ToLower().IndexOf("hair") >= 0)
                    {
                        mHair = tt.gameObject;
                    }
                }
            }
        }
    }
}
