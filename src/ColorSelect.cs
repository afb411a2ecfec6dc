/*
 * Owns a child ColorSelectionPanel, which Start finds by name and hides at once. OpenColorSelector
 * shows the panel and hands it the swatch to edit. IsColorSelectorOpen reports false until Start
 * has found the panel.
 */
using UnityEngine;

public class ColorSelect : MonoBehaviour
{
    #region private

    ColorSelectionPanel mColorSelectPanel;
    #endregion

    #region Unity

    void Start()
    {
        mColorSelectPanel = GameUtils.FindChildAndGetComponent<ColorSelectionPanel>(transform, "ColorSelectionPanel");

        NGUITools.SetActive(mColorSelectPanel.gameObject, false);
    }

    #endregion

    #region UI elements

    public void OpenColorSelector(ColorSwatch swatch)
    {
        NGUITools.SetActive(mColorSelectPanel.gameObject, true);
        mColorSelectPanel.SetMode(swatch);
    }

    public bool IsColorSelectorOpen()
    {
        if (mColorSelectPanel == null)
        {
            return false;
        }

        return NGUITools.GetActive(mColorSelectPanel);
    }
    #endregion

}
