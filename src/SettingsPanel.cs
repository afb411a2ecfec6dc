/*
 * Closes the settings panel: plays a sound, persists player prefs, then destroys the panel.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour
{
	void Start ()
	{
	}

	public void OnSettingsDone()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Primary ) );
		Persistence.Instance.SavePlayerPrefs();
		NGUITools.Destroy( gameObject );
	}
}
