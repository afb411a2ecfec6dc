/*
 * Receives animation events on the hero's animator object; Shuffle passes the kShuffle key to
 * Call, the key under which Hero registers OnShuffle.
 */
using UnityEngine;

public class HeroEventReceiver : AnimEventReceiver
{
	public static string WeaponChange = "Weapon_Change";
	public void Weapon_Change()
	{
	}

    public static string kStab = "Stab";
    public void Stab()
    {
    }

    public static string kShuffle = "Shuffle";
    public void Shuffle()
    {
        Call(kShuffle);
    }
}
