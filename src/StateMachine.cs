using UnityEngine;

// T is an object that can have a state machine. State is a states name.
public class StateMachine<T> where T : Component
{
  private void Start()
  {
  }
  
  /// <summary>
  /// The owner must be set before ChangeState, since Init receives it.
  /// </summary>
  public void Init(T owner, MachineState<T> initial)
  {
    // Set to the back pointer to the real owner.
    mOwner = owner;
    
    // Set the initial state
    ChangeState(initial);
  }
  
  // call every game loop cycle
  public void Update()
  {
    // mGlobalState is never assigned here, so only the current state updates.
    if (null != mGlobalState)
    {
      mGlobalState.Update(mOwner);
    }
    
    if (null != mCurState)
    {
      mCurState.Update(mOwner);
    }
  }
  
  public void ChangeState(MachineState<T> newState)
  {
    // The previous state is kept even when it is null, so a revert after the first change does
    // nothing.
    mPrevState = mCurState;
    
    if (null != mCurState)
    {
      // The old state shuts down before the new one inits; passing null leaves no state.
      mCurState.Shutdown(mOwner);
    }
    
    mCurState = newState;
    
    if (null != mCurState)
    {
      mCurState.Init(mOwner);
    }
  }
  
  public void RevertToPreviousState()
  {
    if (mPrevState != null)
    {
      // Going back makes the reverted-from state the new previous state, so two reverts swap back
      // and forth.
      ChangeState(mPrevState);
    }
  }
  
  public MachineState<T> CurState
  {
    get
    {
      return mCurState;
    }
  }
  
  private MachineState<T> mCurState;
  private MachineState<T> mPrevState;
  private MachineState<T> mGlobalState;
  private T mOwner;
}
