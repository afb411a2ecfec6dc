/*
 * Tab panel for the character menu. Each tab publishes whether catalog navigation is active, true
 * for Face and Costume and false for Color, and enlarges itself while the other tabs return to
 * unit scale. Start finds the tabs and the SelectionContainer, then selects the Face tab.
 */
using UnityEngine;

[System.Obsolete("Use SelectPanel instead", true)]
public class SkullPanel : MonoBehaviour
{
    public bool PortraitMode;
    public ModelSelect PrefabModelSelect;
    public ColorSelect PrefabColorSelect;

    SelectionContainer mSelectionContainer;
    GameObject mCurMenu;
    Transform mFaceTab;
    Transform mCostumeTab;
    Transform mColorTab;

    #region Unity

    void Start()
    {
        mFaceTab = transform.FindChild("FaceTab");
        mCostumeTab = transform.FindChild("CostumeTab");
        mColorTab = transform.FindChild("ColorTab");

        // Configure Selection Container
        Transform t = transform.FindChild("SelectionContainer");
        mSelectionContainer = t.GetComponent<SelectionContainer>();
        
        // Selecting the Face tab here also publishes nav active true at startup.
        OnFaceTab();
    }
    #endregion 


    private void ResizeButtons(Transform focus)
    {
        Transform[] btns = new Transform[] { mFaceTab.transform, mCostumeTab.transform,  mColorTab.transform };

        foreach (Transform tr in btns)
        {
            if (tr == focus)
            {
                float scale = 1.1f;
                // Scales the focused tab uniformly by 1.1 on all three axes.
                focus.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                tr.localScale = Vector3.one;
            }
        }
    }

    #region UI handling


    public void OnFaceTab()
    {
        Game.Messenger.Publish(new CharacterMenuMessages.NavActiveMessage(true));

        ResizeButtons(mFaceTab);
    }

    public void OnCostumeTab()
    {        
        Game.Messenger.Publish(new CharacterMenuMessages.NavActiveMessage(true));

        ResizeButtons(mCostumeTab);
    }

    public void OnColorTab()
    {
        // The Color tab is the only one that turns catalog navigation off.
        Game.Messenger.Publish(new CharacterMenuMessages.NavActiveMessage(false));

        ResizeButtons(mColorTab);
    }
    #endregion
}
