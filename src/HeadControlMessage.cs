/*
 * Message object that carries one flag enabling or disabling head control.
 */
using UnityEngine;

public class HeadControlMessage
{
  public HeadControlMessage(bool enabled)
  {
    mEnabled = enabled;
  }

  public bool mEnabled = true;
}
