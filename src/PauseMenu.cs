/*
 * Pause overlay. Resume plays a sound and publishes a PauseMessage, settings spawns the settings
 * panel prefab, and the debug button is visible and effective only in debug builds.
 */
using UnityEngine;

public class PauseMenu : MenuBase
{
	public SettingsPanel SettingsPanel;
	public DebugPanel DebugPanel;

	// Use this for initialization
	void Start ()
	{
		Transform tr = transform.FindChild( "DebugButton" );
		NGUITools.SetActive( tr.gameObject, Debug.isDebugBuild );
	}

	public void OnResumeButton()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Start ) );
		Game.Messenger.Publish( new PauseMessage() );
	}

	public void OnSettingsButton()
	{
		if( SettingsPanel != null )
		{
			Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Primary ) );
			NGUITools.AddChild( gameObject, SettingsPanel.gameObject );
		}
	}

	public void OnDebugButton()
	{
		// The handler checks the build itself rather than relying only on the button being hidden
		// in Start.
		if( !Debug.isDebugBuild )
		{
			return;
		}

		if( DebugPanel != null )
		{
			NGUITools.AddChild( gameObject, DebugPanel.gameObject );
		}
	}
}
