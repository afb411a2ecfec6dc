/*
 * Holds the two title word sprites, found under Title/Horde and Title/Rush. Start records Horde's
 * world y and sets both sprites to opaque white. Update applies that reset once more on the first
 * frame and then clears the flag. InitPos shifts Horde up by half its height and Rush down by its
 * full height in screen space, converts back to world space, and records the resulting y values.
 */
using UnityEngine;

public class TitleAnimator : MonoBehaviour
{
	static float kRate = 0.5f;
	private
	UISprite mTitleHorde;
	private
	UISprite mTitleRush;

	private
	float mVertLockPos;
	private
	float mInitHordePos;
	private
	float mInitRushPos;
	private
	bool mResetTitleColor;

	void ResetTitleColor()
	{
		// Opaque white leaves the sprite art untinted.
		mTitleHorde.color = new Color( 1f, 1f, 1f, 1f );
		mTitleRush.color = new Color( 1f, 1f, 1f, 1f );
	}

	// Will initialize the title size/location to triger the words to release from the top/bottom of the screen
	void InitPos()
	{
		Camera curCam = UICamera.currentCamera;

		// Works in screen space so the widget height can be added directly, then converts the
		// result back to world space.
		Vector3 hordePos = curCam.WorldToScreenPoint( mTitleHorde.transform.position );
		hordePos.y += mTitleHorde.height * 0.5f;
		hordePos = curCam.ScreenToWorldPoint( hordePos );
		mTitleHorde.transform.position = hordePos;
		mInitHordePos = hordePos.y;

		Vector3 rushPos = curCam.WorldToScreenPoint( mTitleRush.transform.position );
		rushPos.y -= mTitleRush.height;
		rushPos = curCam.ScreenToWorldPoint( rushPos );
		mTitleRush.transform.position = rushPos;
		mInitRushPos = rushPos.y;
	}

	// Use this for initialization
	void Start ()
	{
		Transform th = transform.FindChild( "Title/Horde" );
		if( th != null )
		{
			mTitleHorde = th.GetComponent<UISprite>();
		}
		mVertLockPos = th.position.y;

		Transform tr = transform.FindChild( "Title/Rush" );
		if( tr != null )
		{
			mTitleRush = tr.GetComponent<UISprite>();
		}

		ResetTitleColor();
		// Requests one more reset in the first Update, overriding any color applied between Start
		// and that frame.
		mResetTitleColor = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if( mResetTitleColor )
		{
			ResetTitleColor();
			mResetTitleColor = false;
		}
	}
}
