/*
 * Tracks the score and gems earned during one level from enemy-death events, applying a kill-chain
 * multiplier. Each kill raises the multiplier up to 10 and restarts a 1.5 second window that
 * Update counts down. When that window runs out, the chain ends and the multiplier returns to 0.
 * Each kill's reward is added to a running total and shown as a pooled floating popup at the
 * enemy. Start must run before kills arrive, as it fills the popup pool and reads the level's
 * endless flag and gem reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinManager_InGame : MonoBehaviour
{
    int earnedScore;
    int earnedGems;

    public int EarnedScore
    {
        get { return earnedScore; }
    }

    public int EarnedGems
    {
        get { return earnedGems; }
    }

    Text scoreText;
    Text multiplierText;

    float waitTime = 1.5f;

    /// <summary>
    /// Upper bound on the chain multiplier; later kills in the same chain keep the multiplier at
    /// this value.
    /// </summary>
    int multiplierLimit = 10;

    public Animator multiplierAnimator;

    bool isLevelEndless = false;

    public GameObject gemPanel;
    public Text gemText;
    int gemToGiveOnBossKill;

    #region Moneyshower
    [Space]
    int maxMoneyShowerSize = 30;
    float timeCounter = 0;
    int multiplier = 0;
    bool isChainActive = false;
    List<MoneyShower> moneyShowers;
    public GameObject moneyShowerPrefab;
    public Transform worldSpaceCanvas;
    #endregion

    private void Awake()
    {
        scoreText = transform.Find("Score Text").GetComponent<Text>();
        multiplierText = transform.Find("Multiplier Text").GetComponent<Text>();
        SetCoinsTextUI();
        SetGemsTextUI();
        SetMultiplierTextUI();
    }

    private void Start()
    {
        moneyShowers = ObjectPooler.instance.GetMoneyShowerPoolObjectList(moneyShowerPrefab, maxMoneyShowerSize, worldSpaceCanvas);
        isLevelEndless = LevelManager.instance.selectedLevel.isLevelEndless;
        // The boss gem reward grows with the world: WorldIndex 0 gives 1 gem and WorldIndex 2
        // gives 3.
        gemToGiveOnBossKill = LevelManager.instance.WorldIndex + 1;
        if (isLevelEndless)
        {
            gemPanel.SetActive(true);
        }
        else
        {
            gemPanel.SetActive(false);
        }
    }

    private void Update()
    {
        if (isChainActive)
        {
            // Uses scaled Time.deltaTime, so a slowed time scale stretches the chain window.
            if (timeCounter < waitTime)
            {
                timeCounter += Time.deltaTime;
            }
            else
            {
                isChainActive = false;
                timeCounter = 0;
                multiplier = 0;
                multiplierAnimator.SetBool("Active", false);
                SetMultiplierTextUI();
            }
        }
    }

    void OnEnable()
    {
        EventManager.OnEnemyDied += EnemyDied;
    }

    private void OnDisable()
    {
        EventManager.OnEnemyDied -= EnemyDied;
    }

    void EnemyDied(EnemyController enemyWhoDied)
    {
        
        if (multiplier < multiplierLimit)
        {
            multiplier++;
        }
        isChainActive = true;
        timeCounter = 0;

        multiplierAnimator.SetBool("Active", true);

        // Example: the third kill in a chain, against an enemy with maxHealth 40.8, earns 3 * 40 =
        // 120, because the health is truncated to an int before multiplying.
        int earnedGold = multiplier * (int)enemyWhoDied.maxHealth;

        SetMultiplierTextUI();

        bool isGem = false;

        if (enemyWhoDied.characterPorperties.enemytype == EnemyType.Boss && isLevelEndless)
        {
            // Integer Random.Range returns 0 to 99, so values 0 to 30 award gems, which is 31
            // chances in 100; a gem drop replaces the gold for that kill.
            if (Random.Range(0, 100) <= 30)
            {
                isGem = true;
                earnedGems = earnedGems + gemToGiveOnBossKill;
                SetGemsTextUI();
            }
            else
            {
                earnedScore = earnedScore + earnedGold;
                SetCoinsTextUI();
            }
        }
        else
        {
            earnedScore = earnedScore + earnedGold;
            SetCoinsTextUI();
        }
        ShowMoneyShower(enemyWhoDied.transform, earnedGold, isGem);
    }

    void SetMultiplierTextUI()
    {
        multiplierText.text = "x" + multiplier.ToString();
    }

    void SetCoinsTextUI()
    {
        scoreText.text = string.Format("{0:#,0}", earnedScore);
    }

    void SetGemsTextUI()
    {
        gemText.text = string.Format("{0:#,0}", earnedGems);
    }

    void ShowMoneyShower(Transform enemyTransform, float gold, bool isGem)
    {
        // When the pooler returns no object the popup is skipped, but the reward has already been
        // counted above.
        MoneyShower moneyShower = ObjectPooler.instance.GetPooledMoneyShowerObject(moneyShowerPrefab, moneyShowers, false);

        if (moneyShower)
        {
            moneyShower.transform.position = enemyTransform.position;

            moneyShower.gameObject.SetActive(true);
            // normal altin mi. boss hediyesi mi.
            if (isGem)
            {
                moneyShower.moneyText.text = "+" + gemToGiveOnBossKill;
                moneyShower.ShowGemIcon();
                AudioManager.instance.PlayMenuSFX(AudioManager.instance.gem);
            }
            else
            {
                moneyShower.moneyText.text = "+" + gold.ToString();
                moneyShower.Grow();
            }
        }
    }
}
