//子弹类型（武器编号1霰弹枪、2火箭筒）
public enum BulletType
{
    /// <summary>
    /// Implicitly 0; the other two values match weapon numbers.
    /// </summary>
    直线,
    散弹 = 1,
    RPG = 2
}
