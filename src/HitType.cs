//击中类型：子弹打中就是射击
public enum HitType
{
    Shoot,
    Melee,
    Boom,
    /// <summary>
    /// Bullet has the same value as Shoot, so the two compare equal.
    /// </summary>
    Bullet = Shoot
}
