using UnityEngine;

/// <summary>
/// 
/// Component to hold references to the monster prefabs for efficiency
/// 
/// </summary>
public class EnemiesBehaviour : MonoBehaviour
{
    // Stun prefab to use as needed
    public GameObject PrefabStun;

    /// <summary>
    /// Prefabs per enemy type, read by the spawner and the pool.
    /// </summary>
    public GameObject Enemy01;
    public GameObject Enemy02;
    public GameObject Enemy03;
    public GameObject Enemy04;
}
