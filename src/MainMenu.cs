/*
 * Sets up the main menu and routes its button and key input. Awake hides the options widget and
 * fills the build label, and Start hooks the Escape key, adds an audio source, shows the occasion
 * graphic and attempts a login. Escape opens at most one quit panel at a time, and that panel's
 * cancel callback clears the stored reference so a later Escape can open another. The start button
 * acts only when the state given through MenuBase.SetState is a MenuStateMain.
 */
using UnityEngine;

public class MainMenu : MenuBase
{
	public QuitPanel PrefabQuitPanel;

	// Use this for initialization
	void Awake ()
	{
		mOptions = GameUtils.FindChildAndGetComponent<UIWidget>( transform, "Options" );
		NGUITools.SetActive( mOptions.gameObject, false );

		mBuildLabel = GameUtils.FindChildAndGetComponent<UILabel>( transform, "BuildLabel" );
		if( mBuildLabel != null )
		{
			string v = string.Empty;
			if( Debug.isDebugBuild )
			{
				v = "DEBUG ";
			}

			// Debug builds get a "DEBUG " prefix, so the label reads "DEBUG v" followed by the
			// application version; other builds show just "v" and the version.
			v = v + "v" + Application.version;
			mBuildLabel.text = v;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// input
		UICamera.onKey += HandleKey;

		mAudio = gameObject.AddComponent<AudioSource>();

		InitOccasionGraphic();

		// Try to connect to native otherwise exclude native. The game will work fine without networking support
		Game.TryLogin();
	}

	void OnDestroy()
	{
		// UICamera.onKey is a static NGUI delegate, so without this removal it would keep calling
		// HandleKey on a destroyed menu.
		UICamera.onKey -= HandleKey;
	}

	void InitOccasionGraphic()
	{
		Transform occasionRoot = transform.FindChild( "Title/OccasionGraphic" );
		if( occasionRoot == null )
		{
			return;
		}

		Occasion occasion = OccasionManager.Instance.GetCurrentOccasion();
		// The graphic stays visible only while GetCurrentOccasion returns an occasion; with null
		// it is hidden.
		NGUITools.SetActive( occasionRoot.gameObject, occasion != null );
	}

	public void OnButton()
	{
		// With no state, or a state of any other type, the button does nothing and plays no sound.
		if( mState != null )
		{
			MenuStateMain state = mState as MenuStateMain;
			if( state != null )
			{
				Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Start ) );
				state.GoToCharacterMenu();
			}
		}
	}

	public void OnOptionsButton()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Primary ) );
		// Each press flips visibility. The log button label is refreshed from the live connection
		// state on both opening and closing.
		bool curState = NGUITools.GetActive( mOptions.gameObject );
		NGUITools.SetActive( mOptions.gameObject, !curState );

		// update
		OptionsMenu om = mOptions.GetComponent<OptionsMenu>();
		om.SetLogButtonState( Persistence.Instance.Mobile.IsConnected() );
	}

	void HandleKey( GameObject obj, KeyCode key )
	{
		// The null check stops repeated Escape presses from stacking quit panels while one is
		// open.
		if( key == KeyCode.Escape && mQuitPanel == null )
		{
			mQuitPanel = NGUITools.AddChild( gameObject, PrefabQuitPanel.gameObject );
			QuitPanel quit = mQuitPanel.GetComponent<QuitPanel>();
			quit.Init( OnCancelQuit );
		}
	}

	void OnCancelQuit()
	{
		// Called by the quit panel when it is closed with Escape, so the next Escape can create a
		// fresh panel.
		mQuitPanel = null;
	}

	private GameObject mQuitPanel;
	UIWidget mOptions;

	UILabel mBuildLabel;

	AudioSource mAudio;
}
