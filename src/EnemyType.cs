/// <summary>
/// The three kinds of enemy; each kind has its own pools and wave counts.
/// </summary>
public enum EnemyType
{
    Minion,
    MiniBoss,
    Boss
}
