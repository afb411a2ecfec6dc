using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Added to a character that will receive animation events
/// </summary>
public class AnimEventReceiver : MonoBehaviour 
{
	public delegate void AnimEvent();

    /// <summary>
    /// Each key holds one handler; the dictionary maps animation event names to callbacks.
    /// </summary>
    private Dictionary<string, AnimEvent> mEvents = new Dictionary<string, AnimEvent>();
    // we use a dictionary string to key the event handlers
    // optionally we could use an integer enum to key the registered events

    // To register an event in a derived class, use the following:
    //    animEventReceiver.Register("footstep", this.Footstep);

    public void Register(string key, AnimEvent handler)
    {
        // Add throws when the same key is registered twice; call Clear before registering again.
        mEvents.Add(key, handler);
    }

    public void Clear()
    {
        mEvents.Clear();
    }

	protected void Call(string key)
	{
		// An unknown key only asserts and invokes nothing, so a missing registration does not stop
		// the animation.
		if(mEvents.ContainsKey(key))
		{
			mEvents[key]();
		}
		else
		{
			Dbg.Assert(false, key + " not a registered animation event.");
		}
	}
}
