/*
 * Dismissable message box. Awake looks up Window/Title and Window/Message, so SetTitle and
 * SetMessage only reach the labels after Awake has run. OK destroys the panel.
 */
using UnityEngine;

public class PopupPanel : MonoBehaviour
{
	private Transform mTitle;
	private Transform mMessage;

	public void OnOK()
	{
		NGUITools.Destroy( gameObject );
	}

	void Awake()
	{
		mTitle = transform.FindChild( "Window/Title" );
		mMessage = transform.FindChild( "Window/Message" );
	}

	void SetText( Transform obj, string text )
	{
		// A target without a UILabel leaves the text unchanged instead of failing.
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

	// Update is called once per frame
	void Update () {}
}
