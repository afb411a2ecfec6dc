/*
 * Base state; StateMachine calls Init on entry, Update every tick and Shutdown on exit.
 */
using UnityEngine;

// A base state.
public abstract class MachineState<T>
{
  public abstract string GetDesc();
  public abstract void Init(T obj);
  public abstract void Update(T obj);
  public abstract void Shutdown(T obj);
}
