/*
 * Message object that carries one flag allowing or blocking input.
 */
using UnityEngine;

public class AllowInputMessage
{
  public AllowInputMessage(bool allow)
  {
    mAllow = allow;
  }
  
  public bool mAllow;
}
