using UnityEngine;

public class HeroDefendMessage
{
  public enum Mode
  {
    On,
    Off,
    Toggle,  // Flip on - off
    /// <summary>
    /// HeroFx plays the defend sound only for this mode.
    /// </summary>
    FromAttack, // Specific value to immediately de-activate defense.
  }
  
  public HeroDefendMessage(Mode mode)
  {
    mMode = mode;
  }
  
  /// <summary>
  /// The constructor always overwrites this Toggle default.
  /// </summary>
  public Mode mMode = Mode.Toggle;
}

// Message letting UI/Analytics/etc know about defending (since it is passive).
public class HeroDefenseMessage
{
  public HeroDefenseMessage(bool active)
  {
    mActive = active;
  }
  
  public bool mActive = false;
}
