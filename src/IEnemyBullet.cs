/// <summary>
/// Marks a projectile fired by an enemy.
/// </summary>
public interface IEnemyBullet
{
}
