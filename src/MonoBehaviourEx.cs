/*
 * Base behaviour that subscribes each instance to one shared static aggregator; overrides of Awake
 * must call base.Awake.
 */
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour
{
	public static IEventAggregator Messenger = new EventAggregator();

	public virtual void Awake()
	{
		Messenger.Subscribe(this);
	}
}
