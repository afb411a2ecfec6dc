/*
 * Controls the options panel. It subscribes to the messenger from Start until OnDestroy, receiving
 * connection results and disconnections that keep the sign-in button's label and badge current.
 * The log in/out button either asks for the sign-in UI through a message or revokes online
 * permission and logs out. The debug section is shown only in debug builds, and its reset buttons
 * clear the high score, leaderboard, achievements or every PlayerPrefs key. Settings and credits
 * spawn their panel prefabs as children.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour,
	IHandle<ConnectionResultMessage>,
	IHandle<PlayerDisconnectionMessage>
{
	public
	CreditsPanel CreditsPanel;
	public
	SettingsPanel SettingsPanel;

	Transform mLogInOutButton;

	void Awake()
	{
		mLogInOutButton = transform.FindChild( "LogInOutButton" );

		Transform debug = transform.FindChild( "DebugOptions" );
		NGUITools.SetActive( debug.gameObject, Debug.isDebugBuild );
	}

	// Use this for initialization
	void Start ()
	{
		// Subscribe here is paired with Unsubscribe in OnDestroy, so the messenger never keeps
		// handing messages to a destroyed menu.
		Game.Messenger.Subscribe( this );
	}

	void OnDestroy()
	{
		Game.Messenger.Unsubscribe( this );
	}

	public void OnSettings()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Secondary ) );
		if( SettingsPanel != null )
		{
			NGUITools.AddChild( gameObject, SettingsPanel.gameObject );
		}
	}

	public void OnCredits()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Secondary ) );
		if( CreditsPanel != null )
		{
			NGUITools.AddChild( gameObject, CreditsPanel.gameObject );
		}
	}

	public void OnLogInOut()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Secondary ) );
		if( !Persistence.Instance.Mobile.IsConnected() )
		{
			// Sign-in is not started here. The message, carrying PostSignInAction.None, goes to
			// whatever shows the sign-in panel.
			Game.Messenger.Publish( new ShowGoogleSignInMessage( Mobile.PostSignInAction.None ) );
		}
		else
		{
			// Online permission is revoked before logging out, so nothing treats the player as
			// allowed online during the logout.
			Persistence.Instance.SetPermitOnline( false );
			Persistence.Instance.Mobile.LogOut();
		}
	}

	public void OnResetIGCP()
	{}

	public void OnResetHighScore()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.CoinUp ) );
		Persistence.Instance.SetHighScore( 0 );
	}

	public void OnResetLeaderboardHighScore()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.CoinUp ) );
		Persistence.Instance.Mobile.ResetLeaderboard();
	}

	public void OnResetAchievements()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.CoinUp ) );
		Persistence.Instance.Mobile.ResetAchievements();
	}

	public void OnResetPlayerPrefs()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.CoinUp ) );
		PlayerPrefs.DeleteAll();
	}

	public void SetLogButtonState( bool loggedIn )
	{
		if( mLogInOutButton == null )
		{
			return;
		}

		Transform textTr = mLogInOutButton.FindChild( "SignInLabel" );
		// loggedIn true means connected, so the button then offers "Sign Out".
		string text = string.Format( "Sign {0}", ( loggedIn ) ? "Out" : "In" );
		UILabel label = textTr.GetComponent<UILabel>();
		label.text = text;

		Transform logoTr = mLogInOutButton.FindChild( "GooglePlay" );
		UISprite logo = logoTr.GetComponent<UISprite>();
		// The gray badge goes with "Sign Out" and the white badge with "Sign In".
		logo.spriteName = ( loggedIn ) ? "ic_play_games_badge_gray" : "ic_play_games_badge_white";
	}

	public void Handle( ConnectionResultMessage msg )
	{
		string successCode = GP_ConnectionResultCode.SUCCESS.ToString();
		// Only a code string equal to the SUCCESS enum name counts as logged in; any other result
		// code switches the button to "Sign In".
		bool loggedIn = ( msg.mCode.CompareTo( successCode ) == 0 );

		SetLogButtonState( loggedIn );
	}

	public void Handle( PlayerDisconnectionMessage msg )
	{
		SetLogButtonState( false );
		// A disconnection updates the button like a failed connection and also withdraws online
		// permission.
		Persistence.Instance.SetPermitOnline( false );
	}
}
