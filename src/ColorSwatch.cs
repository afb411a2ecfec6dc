/*
 * A clickable color swatch that stores its color as its UIButton's default color. A click plays a
 * sound and asks the nearest ColorSelect above it to open for this swatch. On Start it subscribes
 * and requests the selected character, and the reply sets the hair, skin or costume color that
 * matches its category.
 */
using UnityEngine;

public class ColorSwatch : MonoBehaviour, IHandle<CharacterMenuMessages.SelectedCharacterUpdateMessage>
{
	// Exposed
	public enum Category
	{
		Hair,
		Skin,
		Costume,
		Count
	}
	/// <summary>
	/// Count is the default and matches no color, so an unset swatch turns white on each update.
	/// </summary>
	public Category SwatchCategory = Category.Count;

	public void OnClick()
	{
		Game.Messenger.Publish(new MenuSoundMessage(MenuSoundMessage.Trigger.Primary));
		OpenColorSelector();
	}

	private void OpenColorSelector()
	{
		ColorSelect selector = transform.GetComponentInParent<ColorSelect>();
		if(selector != null)
		{
			selector.OpenColorSelector(this);
		}
	}

	/// <summary>
	/// Without a UIButton, this returns white and UpdateSwatchColor changes nothing.
	/// </summary>
	public Color GetSwatchColor()
	{
		UIButton button = transform.GetComponent<UIButton>();
		if(button != null)
		{
			return button.defaultColor;
		}

		return Color.white;
	}

	public void UpdateSwatchColor(Color color)
	{
		UIButton button = transform.GetComponent<UIButton>();
		if(button != null)
		{
			button.defaultColor = color;
		}
	}
	
	#region MonoBehaviour Methods

	// Use this for initialization (custom)
	void Start () 
	{
		Game.Messenger.Subscribe(this);

		// Startup sync
		Game.Messenger.Publish(new CharacterMenuMessages.RequestSelectedCharacterUpdateMessage());
	}

	void OnDestroy()
	{
		Game.Messenger.Unsubscribe(this);
	}

	#endregion
	#region IHandle<T> Implementations

	public void Handle(CharacterMenuMessages.SelectedCharacterUpdateMessage msg)
	{
		// An update with no character leaves the swatch as it was.
		if(msg.mCustomChar == null)
		{
			return;
		}

		Color color;
		switch(SwatchCategory)
		{
			case Category.Hair:
				color = msg.mCustomChar.mHairColor;
				break;
			case Category.Skin:
				color = msg.mCustomChar.mSkinColor;
				break;
			case Category.Costume:
				color = msg.mCustomChar.mCostumeColor;
				break;
			default:
				color = Color.white;
				break;
		}

		UpdateSwatchColor(color);
	}

	#endregion
}
