/*
 * Sign-in prompt with a title and a message. OK starts a mobile login only when not already
 * connected, handing over the stored post-sign-in action. OK and Cancel each play a sound and
 * destroy the panel.
 */
using UnityEngine;

public class NativeSignInPanel : MonoBehaviour
{
	private Transform mTitle;
	private Transform mMessage;
	/// <summary>
	/// Keeps its default value unless SetPostSignInAction is called before OK.
	/// </summary>
	private Mobile.PostSignInAction mPostSignInAction;

	void Awake()
	{
		mTitle = transform.FindChild( "Window/Title" );
		mMessage = transform.FindChild( "Window/Message" );
	}

	/// <summary>
	/// Text is written only when the child carries a UILabel; otherwise the call is silently
	/// ignored.
	/// </summary>
	void SetText( Transform obj, string text )
	{
		UILabel label = obj.GetComponent<UILabel>();
		if( label != null )
		{
			label.text = text;
		}
	}

	public void SetTitle( string title )
	{
		SetText( mTitle, title );
	}

	public void SetMessage( string message )
	{
		SetText( mMessage, message );
	}

	public
	void SetPostSignInAction( Mobile.PostSignInAction action )
	{
		mPostSignInAction = action;
	}

	public void OnOK()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Primary ) );
		if( !Persistence.Instance.Mobile.IsConnected() )
		{
			Persistence.Instance.Mobile.LogIn( mPostSignInAction );
		}
		NGUITools.Destroy( gameObject );
	}

	public void OnCancel()
	{
		Game.Messenger.Publish( new MenuSoundMessage( MenuSoundMessage.Trigger.Secondary ) );
		NGUITools.Destroy( gameObject );
	}
}
