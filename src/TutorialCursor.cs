/*
 * Holds an Up or Down state set through SetState; the state is only stored here.
 */
using UnityEngine;

public class TutorialCursor : MonoBehaviour
{
    public enum State
    {
        Up,
        Down
    }

    State mState;

    // Use this for initialization
    void Start()
    {
    }

    public void SetState(State state)
    {
        mState = state;
    }
}
