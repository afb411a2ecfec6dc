using UnityEngine;

/// <summary>
/// Splash screen; after the timer fires it moves to the main menu, provided a MenuStateSplash has
/// been assigned.
/// </summary>
public class SplashMenu : MenuBase
{
	StateTimer mTimer = new StateTimer( true );

	// Use this for initialization
	void Start ()
	{
		const float kTime = 1.5f;
		float time = kTime;

		if( Debug.isDebugBuild )
		{
			// Debug builds shorten the wait from 1.5 s to 0.5 s.
			time = 0.5f;
		}
		mTimer.SetTriggerTime( time );
	}

	// Update is called once per frame
	void Update ()
	{
		if( mTimer.Update( Time.deltaTime ) )
		{
			Transition();
		}
	}

	void Transition()
	{
		MenuStateSplash state = mState as MenuStateSplash;
		if( state != null )
		{
			state.GoToMainMenu();
		}
	}
}
