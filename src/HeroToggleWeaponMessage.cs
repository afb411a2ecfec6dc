/*
 * Empty message that InputBehaviour publishes when the T key is pressed.
 */
using UnityEngine;

public class HeroToggleWeaponMessage
{
}
