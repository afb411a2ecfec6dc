/*
 * Edits one ColorSwatch's color with a UIColorPicker and applies each change to the character as
 * it happens. SetMode must run first: it stores the swatch, loads the swatch's color and records
 * the picker's resulting value as the color to restore. Picker changes preview the color without
 * updating config. OK reapplies the current color with a config update, while Cancel or a
 * CloseColorSelectorMessage reapplies the original color; both then hide the panel.
 */
using UnityEngine;

public class ColorSelectionPanel : MonoBehaviour, IHandle<CloseColorSelectorMessage>
{
    #region private

    ColorSwatch mSwatch;

    UIColorPicker mColorPicker;

    /// <summary>
    /// Color the picker held right after the swatch color was loaded; Cancel restores it.
    /// </summary>
    Color mOriginalColor = Color.white;

    Color mCurColor = Color.white;
    #endregion

    #region Unity

    void Awake()
    {
        Transform colorMapTrans = transform.FindChild("Background/ColorTexture");
        mColorPicker = colorMapTrans.GetComponent<UIColorPicker>();
    }

    void Start()
    {
        Game.Messenger.Subscribe(this);
    }

    void OnDestroy()
    {
        Game.Messenger.Unsubscribe(this); 
    }


    #endregion

    #region UI Elements

    public void SetMode(ColorSwatch swatch)
    {
        mSwatch = swatch;

        CopySwatchToColorSelector(swatch.GetSwatchColor());
    }

    public void CopySwatchToColorSelector(Color swatchColor)
    {
        mColorPicker.Select(swatchColor);
        // Reads the value back from the picker instead of keeping swatchColor, so the original and
        // current colors match what the picker actually shows.
        mOriginalColor = mColorPicker.value;
        mCurColor = mOriginalColor;
    }


    public void OnColorPickerChange()
    {
        if (UIColorPicker.current == null)
        {
            return;
        }

        mCurColor = UIColorPicker.current.value;

        UpdateColor(mCurColor, false);
    }
    #endregion

    #region Buttons

    /// <summary>
    /// Maps the swatch category to color targets: a Skin swatch recolors both Head and Skin, while
    /// Hair and Costume map to one target each. updateConfig is true only when called from OK. This
    /// needs mSwatch, which SetMode sets.
    /// </summary>
    void UpdateColor(Color color, bool updateConfig)
    {
        CharacterMenuMessages.ColorChangeMessage.Target[] targets = null;
        switch (mSwatch.SwatchCategory)
        {
            case ColorSwatch.Category.Hair:
                targets = new CharacterMenuMessages.ColorChangeMessage.Target[]
                {
                    CharacterMenuMessages.ColorChangeMessage.Target.Hair
                };
                break;

            case ColorSwatch.Category.Skin:
                targets = new CharacterMenuMessages.ColorChangeMessage.Target[]
                {
                    CharacterMenuMessages.ColorChangeMessage.Target.Head,
                    CharacterMenuMessages.ColorChangeMessage.Target.Skin
                };
                break;

            case ColorSwatch.Category.Costume:
                targets = new CharacterMenuMessages.ColorChangeMessage.Target[]
                {
                    CharacterMenuMessages.ColorChangeMessage.Target.Costume
                };
                break;
        }
        
        // An unknown category leaves targets null and recolors only the swatch.
        if (targets != null)
            CharacterMenuUtils.SendColorChangeMessageForTargets(targets, color, updateConfig);
        mSwatch.UpdateSwatchColor(color);
    }

    public void OnClickOK()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));

        UpdateColor(mCurColor, true);
        NGUITools.SetActive(gameObject, false);
    }

    public void OnClickCancel()
    {
        Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Secondary));

        UpdateColor(mOriginalColor, false);
        NGUITools.SetActive(gameObject, false);
    }

    #endregion

    public void Handle(CloseColorSelectorMessage msg)
    {
        OnClickCancel();
    }
}
