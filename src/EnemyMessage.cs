/*
 * Message classes about a single enemy, all sharing the Enemy reference from EnemyBaseMessage. The
 * subclasses add spawn, death (with a fade-or-destroy mode and a special-kill flag) and strike
 * (with an optional projectile).
 */
using UnityEngine;

public class EnemyBaseMessage
{
  public EnemyBaseMessage(Enemy enemy)
  {
    mEnemy = enemy;
  }
  
  public Enemy mEnemy;
}

public class EnemySpawnMessage : EnemyBaseMessage
{
  public EnemySpawnMessage(Enemy enemy)
    : base(enemy)
  {
  }
}

public class EnemyDieMessage : EnemyBaseMessage
{
  public enum State 
  {
    Fade,
    Destroy,
  }
  
  public bool mKilledBySpecial;

  public EnemyDieMessage(Enemy enemy, State state, bool killedBySpecial)
    : base(enemy)
  {
    mState = state;
    mKilledBySpecial = killedBySpecial;
  }
  
  /// <summary>
  /// The initializer runs before the single constructor, which always replaces this Destroy
  /// default.
  /// </summary>
  public State mState = State.Destroy;
}

public class EnemyStrikeMessage : EnemyBaseMessage
{
  /// <summary>
  /// Leaves mProjectile null.
  /// </summary>
  public EnemyStrikeMessage(Enemy enemy)
    : base(enemy)
  {
  }
  
  public EnemyStrikeMessage(EnemyProjectile projectile, Enemy enemy)
    : base(enemy)
  {
    mProjectile = projectile;
  }
  
  public EnemyProjectile mProjectile;
}
