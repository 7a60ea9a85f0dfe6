/// <summary>
/// What a currency change was for.
/// </summary>
public enum CurrencySource
{
    Character,
    Weapon,
    Reward
}
