/// <summary>
/// One entry of a weapon's upgrade list: what it costs and what it gives.
/// </summary>
[System.Serializable]
public class WeaponUpgrade
{
    public int price;
    public CurrencyInGame currency;
    public WeaponUpgradeType upgradeType;
}

/// <summary>
/// Shown in the shop with each _ turned into a space.
/// </summary>
public enum WeaponUpgradeType
{
    Damage_Up
}
