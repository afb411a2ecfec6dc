using System.Collections.Generic;

/// <summary>
/// Delivers a message to each subscriber implementing IHandle of the message's own type (a
/// handler of a base message type does not get derived ones), in subscription order.
/// </summary>
public class EventAggregator : IEventAggregator
{
    private List<object> mSubscribers = new List<object>();

    /// <summary>
    /// Objects handling nothing are accepted; subscribing twice still delivers once.
    /// </summary>
    public void Subscribe(object subscriber)
    {
        if (subscriber != null && IndexOf(subscriber) == -1)
        {
            mSubscribers.Add(subscriber);
        }
    }

    public void Unsubscribe(object subscriber)
    {
        int index = IndexOf(subscriber);
        if (index != -1)
        {
            mSubscribers.RemoveAt(index);
        }
    }

    public void Publish<T>(T message)
    {
        // A copy is walked, so handlers may subscribe, unsubscribe or destroy meanwhile; those
        // subscribing now get the next message, those gone are skipped.
        foreach (object subscriber in mSubscribers.ToArray())
        {
            if (IndexOf(subscriber) == -1)
            {
                continue;
            }

            // Destroyed engine objects still referenced here compare equal to null.
            UnityEngine.Object engineObject = subscriber as UnityEngine.Object;
            if (!ReferenceEquals(engineObject, null) && engineObject == null)
            {
                Unsubscribe(subscriber);
                continue;
            }

            IHandle<T> handler = subscriber as IHandle<T>;
            if (handler != null)
            {
                handler.Handle(message);
            }
        }
    }

    // By reference: engine objects compare equal to each other once destroyed.
    private int IndexOf(object subscriber)
    {
        for (int i = 0; i < mSubscribers.Count; ++i)
        {
            if (ReferenceEquals(mSubscribers[i], subscriber))
            {
                return i;
            }
        }
        return -1;
    }
}
