/*
 * Pointer messages that carry a raycast hit position and the object under the pointer. The up,
 * drag and long-press messages add no fields to PositionDownMessage, so only their type sets them
 * apart.
 */
using UnityEngine;

public class PositionDownMessage
{
  public PositionDownMessage(Vector3 pos, GameObject obj)
  {
    mPosition = pos;
    mObject = obj;
  }
  
  public Vector3 mPosition;
  public GameObject mObject;
}

public class PositionUpMessage : PositionDownMessage
{
  public PositionUpMessage(Vector3 pos, GameObject obj)
    : base(pos, obj)
  {
  }
}

public class PositionDragMessage : PositionDownMessage
{
  public PositionDragMessage(Vector3 pos, GameObject obj)
    : base(pos, obj)
  {
  }
}

public class PositionLongPressMessage : PositionDownMessage
{
  public PositionLongPressMessage(Vector3 pos, GameObject obj)
    : base(pos, obj)
  {
  }
}
