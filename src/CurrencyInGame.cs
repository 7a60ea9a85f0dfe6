/// <summary>
/// The two currencies; Coin must stay 0, as AvailableItemManager compares a currency with 0.
/// </summary>
public enum CurrencyInGame
{
    Coin,
    Gem
}
