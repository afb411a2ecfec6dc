// Stand-in for NGUI's UIRoot: marks the top of the UI hierarchy (the player builds "UI Root" with it).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
