/// <summary>
/// One value for each pickup kind. The default is None, so a pickup left unset is never taken for
/// Health.
/// </summary>
public enum SpecialPowerUpType
{
    None,
    Health,
    Shield,
    RazorBlade,
    BelTufTufu,
    Nuke,
    SlowTime,
    Weapon,
    Bullet
}
