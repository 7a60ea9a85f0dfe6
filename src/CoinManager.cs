/*
 * Shows the player's saved coin and gem totals in two Text labels, loading them from GameProgress
 * in Start and replacing them whenever a coin-change event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinManager : MonoBehaviour
{
    public Text coinText;
    public Text gemText;

    int currentCoin;
    int currentGem;

    void Start()
    {
        currentCoin = GameProgress.instance.AllData.Coin;
        currentGem = GameProgress.instance.AllData.Gem;

        SetCoinText(currentCoin);
        SetGemText(currentGem);
    }

    void OnEnable()
    {
        EventManager.OnCoinChange += EventManager_OnCoinChange;
    }

    private void OnDisable()
    {
        EventManager.OnCoinChange -= EventManager_OnCoinChange;
    }

    /// <summary>
    /// The event value is written as the new total rather than added, so senders must pass the full
    /// balance.
    /// </summary>
    void EventManager_OnCoinChange(int totalValue, CurrencyInGame currency, Vector2 animationStartPos)
    {
        switch (currency)
        {
            case CurrencyInGame.Coin:
                SetCoinText(totalValue);
                break;
            case CurrencyInGame.Gem:
                SetGemText(totalValue);
                break;
        }
    }

    void SetCoinText(int coinValue)
    {
        // Thousands grouping follows the current culture, e.g. 12345 becomes 12,345 under an
        // English culture.
        coinText.text = string.Format("{0:#,0}", coinValue);
    }

    void SetGemText(int value)
    {
        gemText.text = string.Format("{0:#,0}", value);
    }
}
