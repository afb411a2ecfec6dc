using UnityEngine;


/// Receives animation events raised on this object
public class EventReceiver : MonoBehaviour
{
    /// <summary>
    /// Animation event handler; the event must name this method exactly to reach it.
    /// </summary>
    public void End_Die()
    {
        Dbg.Log ("End die");
    }
}
