/*
 * Empty message; HeroFx answers it by playing the shuffle feet clip.
 */
using UnityEngine;

public class HeroShuffleMessage
{
}
