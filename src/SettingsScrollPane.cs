/*
 * Fills the settings controls from Persistence in Start, then turns each later change into a
 * message, a Persistence write, or both. Handlers read UIToggle.current or UIProgressBar.current,
 * so they only make sense as NGUI event callbacks from those controls. Shadow flags publish and
 * then save through UpdateShadows. Sound and shader quality write and immediately save player
 * prefs. Orientation lock, ambient light and shadow quality only publish.
 */
using UnityEngine;

public class SettingsScrollPane : MonoBehaviour
{
	UIToggle mReceiveShadows;
	UIToggle mCastShadows;
	UIToggle mSoundFx;
	UIToggle mScreenOrientationLock;

	// Use this for initialization
	void Start ()
	{
		mReceiveShadows = GameUtils.FindChildAndGetComponent<UIToggle>( transform, "ReceiveShadowsToggle" );
		mCastShadows = GameUtils.FindChildAndGetComponent<UIToggle>( transform, "CastShadowsToggle" );

		ShadowSettings shadows = Persistence.Instance.GetShadowSettings();
		// Stored values become the toggles' starting state rather than a change, so filling the
		// pane is not meant to trigger the change handlers.
		mReceiveShadows.startsActive = shadows.mReceive;
		mCastShadows.startsActive = shadows.mCast;

		mSoundFx = GameUtils.FindChildAndGetComponent<UIToggle>( transform, "SoundFXToggle" );
		mSoundFx.startsActive = Persistence.Instance.GetSoundFx();

		UIToggle shaderType = GameUtils.FindChildAndGetComponent<UIToggle>( transform, "MonsterShading" );
		shaderType.startsActive = Persistence.Instance.GetShaderQuality();

		mScreenOrientationLock = GameUtils.FindChildAndGetComponent<UIToggle>( transform, "ScreenOrientation" );
		mScreenOrientationLock.startsActive = Persistence.Instance.IsOrientationLocked();

		UISlider ambientLight = GameUtils.FindChildAndGetComponent<UISlider>( transform, "AmbientLight/SliderBG" );
		ambientLight.value = Persistence.Instance.GetAmbientLightLevel();

		UISlider shadowQuality = GameUtils.FindChildAndGetComponent<UISlider>( transform, "ShadowQuality/SliderBG" );
		int shadVal = Persistence.Instance.GetShadowQuality();
		// The stored integer is cast to the ShadowQualityMessage.Value enum and converted into a
		// slider position by GetNormalized.
		float normVal = ShadowQualityMessage.GetNormalized( (ShadowQualityMessage.Value)shadVal );
		shadowQuality.value = normVal;
	}

	void UpdateShadows( ShadowSettings shadows )
	{
		Game.Messenger.Publish( new ShadowSettingsChangeMessage( shadows ) );
		// Listeners are notified before the new settings are saved.
		Persistence.Instance.SaveShadowSettings( shadows );
	}

	public void OnChangeCastShadows()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Toggle ) );

		// The current settings are reloaded and only one flag is changed, so the other flag keeps
		// its stored value.
		ShadowSettings shadows = Persistence.Instance.GetShadowSettings();
		shadows.mCast = UIToggle.current.value;
		UpdateShadows( shadows );
	}

	public void OnChangeReceiveShadows()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Toggle ) );

		ShadowSettings shadows = Persistence.Instance.GetShadowSettings();
		shadows.mReceive = UIToggle.current.value;
		UpdateShadows( shadows );
	}

	public void OnToggleSoundEffects()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Toggle ) );

		bool soundFx = UIToggle.current.value;
		Persistence.Instance.SetSoundFx( soundFx );
		// Saved at once rather than waiting for the settings panel's Done button.
		Persistence.Instance.SavePlayerPrefs();
	}

	public void OnToggleScreenOrientationLock()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Toggle ) );

		bool lockOrientation = UIToggle.current.value;
		// Nothing is written to Persistence here; only the message carries the new lock state.
		Game.Messenger.Publish( new ScreenOrientationLockChangeMessage( lockOrientation ) );
	}

	public void OnResetTutorial()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Primary ) );

		Tutorial.Instance.Reset();
	}

	public void OnAmbientLightValueChanged()
	{
		// UISlider derives from UIProgressBar in NGUI, so this reads the slider that raised the
		// event.
		float normVal = UIProgressBar.current.value;

		Game.Messenger.Publish( new AmbientLightLevelMessage( normVal ) );
	}

	public void OnShadowQualityChanged()
	{
		float normVal = UIProgressBar.current.value;

		// The raw 0 to 1 slider value is passed on; conversion to a quality level is left to
		// ShadowQualityMessage.
		Game.Messenger.Publish( new ShadowQualityMessage( normVal ) );
	}

	public void OnShaderQuality()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Toggle ) );

		bool shaderQuality = UIToggle.current.value;
		// The flag is stored, broadcast and then saved, in that order.
		Persistence.Instance.SetShaderQuality( shaderQuality );
		Game.Messenger.Publish( new ShaderQualityMessage( shaderQuality ) );
		Persistence.Instance.SavePlayerPrefs();
	}
}
