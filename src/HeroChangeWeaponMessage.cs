/*
 * Empty message class; its type alone is the signal to subscribers.
 */
using UnityEngine;

public class HeroChangeWeaponMessage
{
}
