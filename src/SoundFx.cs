/*
 * Holds a single audio clip field that Unity serializes for assignment.
 */
using UnityEngine;

public class SoundFx : MonoBehaviour
{	
		public AudioClip ArrowSpecial;
}
