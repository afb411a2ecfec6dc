using UnityEngine;

public class PositionUtils
{
    /// <summary>
    /// Degrees about Y that turn +x towards the direction on the ground plane (x, z); adding 90
    /// turns +z, an object's forward, towards it.
    /// </summary>
    public static float GetRotationForDirection(Vector2 direction)
    {
        return Mathf.Atan2(-direction.y, direction.x) * Mathf.Rad2Deg;
    }
}
