/// <summary>
/// An enemy is Moving while alive; only Moving enemies take damage.
/// </summary>
public enum EnemyState
{
    Moving,
    Dead
}
