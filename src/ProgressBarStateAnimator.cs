/*
 * Temporarily animates a progress bar and sprite, driven by its owner. Save records the original
 * value and color and arms a 0.05 s timer. Each Update tick adds 0.05 to the value, wrapping past
 * 1, and lerps the color. Restore puts back the saved values and stops the timer.
 */
using UnityEngine;

public class ProgressBarStateAnimator
{
	float mCurValue = 0f;
	float mOriginalValue = 0f;
	Color mOriginalColor = Color.white;
	UIProgressBar mBar;
	UISprite mSprite;

	StateTimer mTimer = new StateTimer( false );

	public
	void Set( UIProgressBar bar, UISprite sprite )
	{
		mBar = bar;
		mSprite = sprite;
	}

	public
	void Save()
	{
		if( mBar != null )
		{
			mOriginalValue = mBar.value;
			mCurValue = mOriginalValue;
		}
		if( mSprite != null )
		{
			mOriginalColor = mSprite.color;
		}

		mTimer.SetTriggerTime( 0.05f );
	}

	public
	void Update()
	{
		// Time is scaled by 1.5, so a tick fires after roughly 0.033 s of real frame time.
		if( mTimer.Update( TimeManager.Instance.dtSec * 1.5f ) )
		{
			mCurValue += 0.05f;
			if( mCurValue > 1f )
			{
				// Wraps around: 0.98 + 0.05 = 1.03 becomes 0.03. A value of exactly 1 is kept,
				// because the test is strictly greater.
				mCurValue = mCurValue - 1f;
			}

			if( mBar != null )
			{
				mBar.value = mCurValue;
			}
			if( mSprite != null )
			{
				mSprite.color = Color.Lerp( InGame.kColorSpecialInactive, InGame.kColorSpecialActive, mCurValue );
			}

			// Continue to cycle
			mTimer.ResetTimer( true );
		}
	}

	public
	void Restore()
	{
		if( mBar != null )
		{
			mBar.value = mOriginalValue;
		}
		if( mSprite != null )
		{
			mSprite.color = mOriginalColor;
		}

		mTimer.ResetTimer( false );
	}
}
