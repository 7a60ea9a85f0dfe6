/*
 * Plays a currency pickup effect: on each coin-change event with a positive value, it moves the
 * "Coins" container to the event's start point. It then points every cached CoinAnimation child at
 * the coin or gem target, gives each one the matching sprite and shows them. Awake must run first,
 * because it finds the container and caches the children that ShowCoins later iterates over.
 */
using UnityEngine;

public class CoinAnimationManager : MonoBehaviour
{
    CoinAnimation[] coinAnimations;

    RectTransform coinsRect;

    public Transform coinTarget;
    public Transform gemTarget;

    public Sprite coinSprite;
    public Sprite gemSprite;

    private void Awake()
    {
        coinsRect = transform.Find("Coins").GetComponent<RectTransform>();

        coinAnimations = coinsRect.transform.GetComponentsInChildren<CoinAnimation>();

        HideCoins();
    }

    private void OnEnable()
    {
        EventManager.OnCoinChange += EventManager_OnCoinChange;
    }

    void OnDisable()
    {
        EventManager.OnCoinChange -= EventManager_OnCoinChange;
    }

    void EventManager_OnCoinChange(int totalCoinValue, CurrencyInGame currency, Vector2 animationStartPos)
    {
        Vector2 target = Vector2.zero;
        Sprite sprite = null;
        // A start position equal to Vector2.down (0, -1) means no animation is wanted, so only
        // positive changes that come with a real start point animate.
        if (totalCoinValue > 0 && animationStartPos != Vector2.down)
        {
            switch (currency)
            {
                case CurrencyInGame.Coin:
                    target = coinTarget.position;
                    sprite = coinSprite;
                    break;
                case CurrencyInGame.Gem:
                    target = gemTarget.position;
                    sprite = gemSprite;
                    break;
            }
            ShowCoins(animationStartPos, target, sprite);
        }
    }

    public void HideCoins()
    {
    }

    void ShowCoins(Vector2 explosionPosition, Vector2 target, Sprite sprite)
    {
        // Start and target both keep this object's z, so the effect stays on its own plane and
        // only x and y come from the event.
        Vector3 targetTemp = new Vector3(target.x, target.y, transform.position.z);
        Vector3 newExplosionPos = new Vector3(explosionPosition.x, explosionPosition.y, transform.position.z);

        AudioManager.instance.PlayGetDailyReward();
        
        coinsRect.position = newExplosionPos;
        foreach (CoinAnimation coin in coinAnimations)
        {
            coin.Target = targetTemp;
            coin.gameObject.SetActive(true);
            coin.image.sprite = sprite;
        }

        coinsRect.gameObject.SetActive(true);
    }
}
