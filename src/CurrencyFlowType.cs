/// <summary>
/// Direction of a currency change passed to GameProgress.CoinChange.
/// </summary>
public enum CurrencyFlowType
{
    Spend,
    Earn
}
