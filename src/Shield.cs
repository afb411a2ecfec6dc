using UnityEngine;

/// <summary>
/// The item in the hero's left hand beside the sword (ItemsBehaviour.ShieldPrefab); the hero
/// builds its model from GetResourcePath and finds it with GetComponentInChildren&lt;Shield&gt;.
/// It takes no input.
/// </summary>
public class Shield : Weapon
{
}
