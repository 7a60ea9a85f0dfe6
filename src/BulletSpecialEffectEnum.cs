/// <summary>
/// Names a bullet's special effect; nothing reads it.
/// </summary>
public enum BulletSpecialEffectEnum
{
    None,
    DamageOverTime
}
