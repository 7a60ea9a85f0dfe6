using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One in each scene. Holds the selected character and loads levels; in the game scene it also
/// holds the player, the equipped weapon and bullet, and the shared bullet, explosion and blood
/// pools.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public GameObject PlayerGO;
    public Character player;
    public CharacterManager characterController;
    public CharacterManager CharacterManager { get { return characterController; } }

    public WeaponController activeWeapon;
    public int activeBulletIndex;

    public PoolItem bulletPoolObj;
    public List<GameObject> bulletList;
    public bool isExtendable;
    public PoolItem explosionPoolObj;
    public List<GameObject> explosionList;
    public PoolItem bloodHitPoolObj;
    public List<GameObject> bloodHitList;

    public BulletController belTufTufuBulletController;
    public bool isPlayerOnBelTuftufu;
    public bool isPlayerOnWeapon;
    public bool isTutorial;

    public ProgressBar_InGame progressBar;
    public CoinManager_InGame coinManager;

    Coroutine slowTime;

    void Awake()
    {
        instance = this;

        foreach (Character_SO item in Database.Instance.allCharacters)
        {
            if (item.character.JsonProperties.id == GameProgress.instance.AllData.SelectedCharacter)
                player = item.character;
        }
    }

    void OnEnable()
    {
        EventManager.OnGameOver += EventManager_OnGameOver;
    }

    void OnDisable()
    {
        EventManager.OnGameOver -= EventManager_OnGameOver;
    }

    /// <summary>
    /// Only the game scene has a player: there the first weapon is equipped and the pools are made.
    /// </summary>
    void Start()
    {
        if (PlayerGO == null) return;

        ChangeWeapon(Database.Instance.weapons[0].weaponController);
        bulletList = ObjectPooler.instance.GetPoolObjectList(bulletPoolObj.poolObject, bulletPoolObj.amount);
        explosionList = ObjectPooler.instance.GetPoolObjectList(explosionPoolObj.poolObject, explosionPoolObj.amount);
        bloodHitList = ObjectPooler.instance.GetPoolObjectList(bloodHitPoolObj.poolObject, bloodHitPoolObj.amount);
    }

    /// <summary>
    /// Equips the weapon at its first bullet. Its bullet prefabs' collider and scale are copied into
    /// their bullet data first, as BelTufTufuController does, because pooled bullets read them.
    /// </summary>
    public void ChangeWeapon(WeaponController weaponController)
    {
        foreach (BulletController item in weaponController.bullets)
        {
            BoxCollider2D boxCollider2D = item.GetComponent<BoxCollider2D>();
            item.bullet.ColliderSize = boxCollider2D.size;
            item.bullet.ColliderOffset = boxCollider2D.offset;
            item.bullet.Scale = item.transform.localScale;
        }

        activeWeapon = weaponController;
        activeBulletIndex = 0;
        EventManager.WeaponChange(weaponController);
    }

    /// <summary>
    /// Ammo that is not one of the active weapon's bullets keeps the current bullet.
    /// </summary>
    public void ChangeBullet(BulletController bulletController)
    {
        int index = activeWeapon.bullets.IndexOf(bulletController);
        if (index >= 0) activeBulletIndex = index;
    }

    /// <summary>
    /// A new slow time restarts the time instead of being cut short by the earlier one.
    /// </summary>
    public void SlowTime(float duration, float factor)
    {
        if (slowTime != null) StopCoroutine(slowTime);
        slowTime = StartCoroutine(SlowTimeFor(duration, factor));
    }

    /// <summary>
    /// Waits on the real clock, which the slowed time scale does not stretch.
    /// </summary>
    IEnumerator SlowTimeFor(float duration, float factor)
    {
        Time.timeScale = factor;
        float endTime = Time.realtimeSinceStartup + duration;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// A won level keeps the stars lit in play, one a cleared wave, unless more were saved before,
    /// and pays its score as coins and its gems; CoinChange saves both.
    /// </summary>
    void EventManager_OnGameOver(bool isWin)
    {
        if (!isWin) return;

        LevelJson level = GameProgress.instance.AllData.worlds.list[LevelManager.instance.WorldIndex].levels[LevelManager.instance.LevelIndex];
        int stars = 0;
        foreach (Transform star in progressBar.starAnims)
        {
            if (star.gameObject.activeSelf) stars++;
        }
        if (stars > level.starsEarned) level.starsEarned = stars;

        GameProgress.instance.CoinChange(coinManager.EarnedScore, CurrencyInGame.Coin, PlayerGO.transform.position, CurrencyFlowType.Earn, CurrencySource.Reward);
        GameProgress.instance.CoinChange(coinManager.EarnedGems, CurrencyInGame.Gem, PlayerGO.transform.position, CurrencyFlowType.Earn, CurrencySource.Reward);
    }

    public void LoadLevel(int worldIndex, int levelIndex)
    {
        LevelManager.instance.WorldIndex = worldIndex;
        LevelManager.instance.LevelIndex = levelIndex;
        LevelManager.instance.selectedLevel = Database.Instance.worlds[worldIndex].levels[levelIndex];
        SceneManager.LoadScene(Database.Instance.worlds[worldIndex].sceneName);
    }
}

/// <summary>
/// A prefab and how many copies its pool starts with.
/// </summary>
[System.Serializable]
public class PoolItem
{
    public GameObject poolObject;
    public int amount;
}
