/*
 * Publishes one ColorChangeMessage for each target, all with the same color and config flag, so
 * one call recolors several parts. An empty array publishes nothing.
 */
using UnityEngine;

public class CharacterMenuUtils
{
	public CharacterMenuUtils(){}

	public static void SendColorChangeMessageForTargets(CharacterMenuMessages.ColorChangeMessage.Target[] targets, Color color, bool updateConfig)
	{
		foreach(CharacterMenuMessages.ColorChangeMessage.Target target in targets)
		{
			Game.Messenger.Publish(new CharacterMenuMessages.ColorChangeMessage(target, color, updateConfig));
		}
	}
}
