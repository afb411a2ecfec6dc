/*
 * Quit confirmation panel. Start hooks Escape and shows one of six random titles. OK quits the
 * application, Cancel destroys the panel without calling the callback, and Escape calls the
 * callback given to Init and then destroys the panel.
 */
using UnityEngine;

public class QuitPanel : MonoBehaviour
{
	public delegate void QuitCallback();
	private QuitCallback mCallback;

	public void OnOK()
	{
		Application.Quit();
	}

	public void OnCancel()
	{
		NGUITools.Destroy( gameObject );
	}

	void Awake()
	{}

	// Use this for initialization
	void Start()
	{
		// input
		UICamera.onKey += HandleKey;

		string[] titles = { "Do you really want to quit right now?",
			"Are you sure you want to leave?",
			"Are you absolutely certain you want to go?",
			"Leaving so soon?",
			"And the world's last hope decided to give up.",
			"Quitter." };
		Transform tr = transform.FindChild( "Window/Title" );
		// Random.Range with ints excludes the upper bound, so the index is 0 to 5.
		SetText( tr, titles[ Random.Range( 0, titles.Length ) ] );
	}

	public
	void Init( QuitCallback callback )
	{
		mCallback = callback;
	}

	void OnDestroy()
	{
		// Removes the static NGUI key hook so a destroyed panel no longer receives Escape.
		UICamera.onKey -= HandleKey;
	}

	void HandleKey( GameObject obj, KeyCode key )
	{
		if( key == KeyCode.Escape )
		{
			// Init is optional; without it Escape still closes the panel.
			if( mCallback != null )
			{
				mCallback();
			}

			NGUITools.Destroy( gameObject );
		}
	}

	void SetText( Transform obj, string text )
	{
		UILabel label = obj.GetComponent<UILabel>();
		if( label != null )
		{
			label.text = text;
		}
	}
}
