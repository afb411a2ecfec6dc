/// <summary>
/// Float constants for pi and its half, quarter and double, in radians.
/// </summary>
public class MathUtils
{
    public const float PI = 3.14159265f;
    public const float TWO_PI = 2.0f * PI;
    public const float HALF_PI = 0.5f * PI;
    public const float QUARTER_PI = 0.25f * PI;
}
