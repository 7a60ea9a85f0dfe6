using UnityEngine;

/// <summary>
/// Scene-wide constants, such as the icon shown for each currency.
/// </summary>
public class GameConstants : MonoBehaviour
{
    public static GameConstants instance;

    public CurrencyIconDict currencyIconDict = new CurrencyIconDict();

    void Awake()
    {
        instance = this;
    }

    [System.Serializable]
    public class CurrencyIconDict : UDictionary<CurrencyInGame, Sprite>
    {
    }
}
