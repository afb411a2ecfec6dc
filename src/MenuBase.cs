using UnityEngine;

/// <summary>
/// Base for menu screens; mState stays null until the menu state machine calls SetState.
/// </summary>
public class MenuBase : MonoBehaviour
{
	protected
	MenuStateBase mState;

	public
	void SetState( MenuStateBase state )
	{
		mState = state;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
