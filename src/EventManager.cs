/*
 * Static publish points that link the game's parts: a sender calls a method, which raises the
 * matching event for every handler subscribed at that moment and does nothing if there is none.
 * Handlers run at once, on the sender's call. GameManager subscribes in OnEnable and unsubscribes
 * in OnDisable. Because the events are static, they outlive scene loads, so a handler that is
 * never removed stays subscribed.
 */
using System;
using UnityEngine;

/// <summary>
/// Game-wide events; each OnX is raised by its method X.
/// </summary>
public static class EventManager
{
    public static event Action<WeaponController> OnWeaponChange;
    public static void WeaponChange(WeaponController weapon)
    {
        OnWeaponChange?.Invoke(weapon);
    }

    public static event Action<int> OnWaveCleared;
    public static void WaveCleared(int waveIndex)
    {
        OnWaveCleared?.Invoke(waveIndex);
    }

    /// <summary>
    /// Carries the new balance, not the change: a player with 100 coins who earns 25 through
    /// GameProgress.CoinChange sends 125.
    /// </summary>
    public static event Action<int, CurrencyInGame, Vector2> OnCoinChange;
    public static void CoinChange(int totalValue, CurrencyInGame currency, Vector2 animationStartPos)
    {
        OnCoinChange?.Invoke(totalValue, currency, animationStartPos);
    }

    /// <summary>
    /// EnemyController raises this once per death, after setting its State to Dead and before
    /// deactivating itself, so handlers see a dead enemy that is still active.
    /// </summary>
    public static event Action<EnemyController> OnEnemyDied;
    public static void EnemyDied(EnemyController enemyWhoDied)
    {
        OnEnemyDied?.Invoke(enemyWhoDied);
    }

    public static event Action<Transform, float, Vector3> OnEnemyShot;
    public static void EnemyShot(Transform enemyTransform, float damage, Vector3 forceVector)
    {
        OnEnemyShot?.Invoke(enemyTransform, damage, forceVector);
    }

    public static event Action<float, float, Vector3, float> OnAreaExplode;
    public static void AreaExplode(float damage, float areaRadius, Vector3 explosionPos, float pushForce)
    {
        OnAreaExplode?.Invoke(damage, areaRadius, explosionPos, pushForce);
    }

    public static event Action<int> OnSpecialPowerUp_Nuke;
    public static void SpecialPowerUp_Nuke(int damage)
    {
        OnSpecialPowerUp_Nuke?.Invoke(damage);
    }

    public static event Action<int[]> OnEnemiesReady;
    public static void EnemiesReady(int[] totalEnemyCountOnEachWave)
    {
        OnEnemiesReady?.Invoke(totalEnemyCountOnEachWave);
    }

    public static event Action OnItemPurchased;
    public static void ItemPurchased()
    {
        OnItemPurchased?.Invoke();
    }

    public static event Action<int> OnSpecialPowerUpCollected;
    public static void SpecialPowerUpCollected(int spawnedPointIndex)
    {
        OnSpecialPowerUpCollected?.Invoke(spawnedPointIndex);
    }

    public static event Action<int> OnPowerUpCollected;
    public static void PowerUpCollected(int spawnedPointIndex)
    {
        OnPowerUpCollected?.Invoke(spawnedPointIndex);
    }

    public static event Action<Transform, float> OnEnemyHealthChange;
    public static void EnemyHealthChange(Transform enemyTransform, float damage)
    {
        OnEnemyHealthChange?.Invoke(enemyTransform, damage);
    }

    /// <summary>
    /// On a win, GameManager's handler saves the stars and pays the score and gems; on a loss it
    /// returns at once.
    /// </summary>
    public static event Action<bool> OnGameOver;
    public static void GameOver(bool isWin)
    {
        OnGameOver?.Invoke(isWin);
    }

    public static event Action<CurrencyInGame> OnShowInsufficientPopUp;
    public static void ShowInsufficientPopUp(CurrencyInGame currency)
    {
        OnShowInsufficientPopUp?.Invoke(currency);
    }
}
