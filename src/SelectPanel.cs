/*
 * Runs the character select screen's tabs. The Face and Costume tabs play a toggle sound, switch
 * the SelectionContainer to Hair or Costume mode and enlarge the chosen tab. Start finds the tabs
 * and the container, shows the occasion banner only while an occasion is current, and starts with
 * the Face tab enlarged.
 */
using UnityEngine;

/// <summary>
/// This is the panel that lets you select your character and manipulate his traits
/// </summary>
public class SelectPanel : MonoBehaviour
{
    public bool PortraitMode;
    public ModelSelect PrefabModelSelect;
    public ColorSelect PrefabColorSelect;

    SelectionContainer mSelectionContainer;
    GameObject mCurMenu;
    Transform mFaceTab;
    Transform mCostumeTab;
    Transform mColorTab;
    Transform mOccasion;

    #region Unity

    void Start()
    {
        mFaceTab = transform.FindChild("FaceTab");
        mCostumeTab = transform.FindChild("CostumeTab");
        mColorTab = transform.FindChild("ColorTab");

        // Configure Selection Container
        Transform t = transform.FindChild("SelectionContainer");
        mSelectionContainer = t.GetComponent<SelectionContainer>();

        mOccasion = transform.FindChild("Occasion");
        InitSpecialBlowout();

        ResizeButtons(mFaceTab);
    }
    #endregion

    private void InitSpecialBlowout()
    {
        int daysLeft;
        // The days-left count is passed to the banner even when no occasion is current; in that
        // case the banner is hidden.
        Occasion o = OccasionManager.Instance.GetCurrentOccasion(out daysLeft);
        SpecialBlowout sb = mOccasion.GetComponent<SpecialBlowout>();
        sb.SetDaysLeft(daysLeft);

        NGUITools.SetActive(mOccasion.gameObject, o != null);
    }

    private void ResizeButtons(Transform focus)
    {
        Transform[] btns = new Transform[] { mFaceTab.transform, mCostumeTab.transform,  mColorTab.transform };

        foreach (Transform tr in btns)
        {
            if (tr == focus)
            {
                float scale = 1.1f;
                // Stretches the focused tab to 1.1 times its height only, with width and depth
                // staying at 1, and resets every other tab to unit scale.
                focus.localScale = new Vector3(1, scale, 1);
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
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Toggle));
        mSelectionContainer.SetActiveMode(ModelSelect.Mode.Hair);
        ResizeButtons(mFaceTab);
    }

    public void OnCostumeTab()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Toggle));
        mSelectionContainer.SetActiveMode(ModelSelect.Mode.Costume);
        ResizeButtons(mCostumeTab);
    }
    #endregion
}
