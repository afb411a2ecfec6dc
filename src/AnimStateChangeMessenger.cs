/*
 * Tracks layer 0 of an Animator by polling, and runs callbacks keyed by a state's short-name hash:
 * one when that state is left, and one when it has played through. Init supplies the Animator and
 * handlers are registered per hash. Update must then be called each frame: it compares the current
 * state's hash with the one it stored last and, while they match, watches the state's normalized
 * time. The class is marked obsolete with error set to true, so any code that refers to it fails
 * to compile.
 */
using UnityEngine;


// Wraps an Animator object and calls handlers when the current animator state changes or ends

   [System.Obsolete("Use the EventReceiver pattern instead", true)]
public class  AnimStateChangeMessenger
{
    private Animator mAnim;

    public delegate void OnStateChange();
    public delegate void OnStateEnd();

    /// <summary>
    /// Maps a state hash to its callback; Add throws on a duplicate hash, so replacing a handler
    /// needs RemoveHandler first.
    /// </summary>
    private System.Collections.Generic.Dictionary <int, OnStateChange> mChangeDict = new System.Collections.Generic.Dictionary <int, OnStateChange>();
    private System.Collections.Generic.Dictionary <int, OnStateEnd> mEndDict = new System.Collections.Generic.Dictionary <int, OnStateEnd>();

    /// <summary>
    /// Hash of the state seen on the last Update; starting at zero means the first Update that
    /// finds a nonzero hash takes the change branch, running any change handler registered under 0.
    /// </summary>
    private int mCurStateAnimIdHash = 0;
    /// <summary>
    /// Keeps the end handler to one call per stay in a state; reset whenever the hash changes.
    /// </summary>
    private bool mEndHandlerFired;

    public AnimStateChangeMessenger ()
    {
    }

    public void Init (Animator anim)
    {
        mAnim = anim;
    }

    public void AddChangeHandler (int animStateHashId, OnStateChange changeHandler)
    {
        mChangeDict.Add (animStateHashId, changeHandler);
    }

    public void AddEndHandler (int animStateHashId, OnStateEnd endHandler)
    {
        mEndDict.Add (animStateHashId, endHandler);
    }

    public void RemoveHandler (int animStateHashId)
    {
        if (mChangeDict.ContainsKey (animStateHashId))
        {
            mChangeDict.Remove (animStateHashId);
        }
        
        if (mEndDict.ContainsKey (animStateHashId))
        {
            mEndDict.Remove (animStateHashId);
        }
    }

    public void RemoveAllHandlers ()
    {
        mChangeDict.Clear ();
        mEndDict.Clear ();
    }

    public bool IsInState (int stateAnimHashId)
    {
        return mCurStateAnimIdHash == stateAnimHashId;
    }

    public void Update ()
    {
        if (mAnim == null)
        {
            return;
        }
        
        AnimatorStateInfo curState = mAnim.GetCurrentAnimatorStateInfo (0);

        // The handler looked up is the one for the previous state, so a change handler fires as
        // its state is left, not entered.
        if (curState.shortNameHash != mCurStateAnimIdHash)
        {
            if (mChangeDict.ContainsKey (mCurStateAnimIdHash))
            {
                OnStateChange changeHandler = mChangeDict [mCurStateAnimIdHash];
                changeHandler ();
            }

            mCurStateAnimIdHash = curState.shortNameHash;
            mEndHandlerFired = false;
        }
        else
        {
            // Need to check if it's in a transition, because if it's exiting, we still want it to count as "in the state".
            if (curState.normalizedTime > 1.0f && !mAnim.IsInTransition (0))
            {
                // The integer part of normalizedTime counts completed passes, so above 1.0 the
                // state has played through once; without this flag a state held past its end would
                // fire every frame.
                if (!mEndHandlerFired)
                {
                    if (mEndDict.ContainsKey (mCurStateAnimIdHash))
                    {
                        OnStateEnd endHandler = mEndDict [mCurStateAnimIdHash];
                        endHandler ();
                        // The flag is set only when a handler ran, so one added later for a
                        // still-finished state fires on the next Update.
                        mEndHandlerFired = true;
                    }
                }
            }
        }
    }
}
