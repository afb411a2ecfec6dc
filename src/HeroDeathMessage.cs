/*
 * Message object carrying one flag; DyingState publishes it with true.
 */
using UnityEngine;

public class HeroDeathMessage
{
	public HeroDeathMessage(bool expired)
	{
		mExpired = expired;
	}
	
	public bool mExpired;
}
