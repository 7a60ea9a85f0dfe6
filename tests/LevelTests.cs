using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

/// <summary>The game scene: map set-up, waves, bullets, score and progress bar, and the rules they rest on.</summary>
public class LevelTests : Play
{
    const int GemSeed = 1;
    static readonly List<EnemyController> died = new List<EnemyController>();
    static readonly List<int> cleared = new List<int>();
    static bool? won;

    static LevelTests()
    {
        EventManager.OnEnemyDied += e => died.Add(e);
        EventManager.OnWaveCleared += w => cleared.Add(w);
        EventManager.OnGameOver += w => won = w;
    }

    public LevelTests()
    {
        died.Clear();
        cleared.Clear();
        won = null;
    }

    /// <summary>Waits for the next enemy of the type and kills it.</summary>
    static EnemyController KillNext(EnemyType? type = EnemyType.Minion)
    {
        for (int f = 0; f < 300 && Alive(type).Count == 0; f++) EngineHost.Step();
        EnemyController enemy = Alive(type)[0];
        enemy.TakeDamage(1000);
        return enemy;
    }

    static void Kill(int minions)
    {
        for (int i = 0; i < minions; i++) KillNext();
    }

    /// <summary>Kills every enemy that comes until the wave is cleared.</summary>
    static void ClearWave()
    {
        int n = cleared.Count;
        KillUntil(() => cleared.Count > n, 900);
        Assert.Equal(n + 1, cleared.Count);
    }

    /// <summary>Takes a bullet from the pool as the turret does and sends it up from pos.</summary>
    static GameObject Fire(Vector3 pos)
    {
        GameManager gm = GameManager.instance;
        GameObject bullet = ObjectPooler.instance.GetPooledObject(gm.bulletPoolObj.poolObject, gm.bulletList, gm.isExtendable);
        bullet.SetActive(true);
        bullet.transform.position = pos;
        bullet.transform.rotation = Quaternion.identity;
        return bullet;
    }

    static Vector2 Push(EnemyController e) => e.GetComponent<Rigidbody2D>().velocity;
    static int Score => int.Parse(Level.scoreText.text, NumberStyles.AllowThousands);
    static List<Vector3> Points(Transform map, string group) => map.Find(group).Cast<Transform>().Select(p => p.position).ToList();

    /// The level index picks the map; player, camera bounds and spawn points come from it.
    [Fact]
    public void LevelSetsUpItsMap()
    {
        StartLevel(1);
        Assert.Equal(new[] { false, true, false }, Level.maps.Select(m => m.gameObject.activeSelf));
        Assert.Equal(new Vector3(40, 0, 0), Level.player.transform.position);
        var bounds = Camera.main.GetComponent<ProCamera2DNumericBoundaries>();
        Assert.Equal(new[] { 28f, 52f, -7f, 9f }, new[] { bounds.LeftBoundary, bounds.RightBoundary, bounds.BottomBoundary, bounds.TopBoundary });
        EngineHost.Run(2);
        Transform map = Level.maps[1].transform;
        Assert.Contains(Alive(EnemyType.Minion)[0].transform.position, Points(map, "Enemy Positions"));
        var pickups = Object.FindObjectsOfType<CollectibleClass>();
        Assert.NotEmpty(pickups);
        Assert.All(pickups, p => Assert.Contains(p.transform.position, Points(map, "Special PowerUp Positions").Concat(Points(map, "Bunker Positions"))));
    }

    /// Minions drip in on spawn points, the mini-boss comes at its share, a cleared wave starts the next.
    [Fact]
    public void WavesSpawnAndAdvance()
    {
        StartLevel();
        EngineHost.Run(5);
        Assert.Equal(6, Alive(EnemyType.Minion).Count);
        Assert.All(Alive(EnemyType.Minion), e => Assert.Contains(e.transform.position, Points(Level.maps[0].transform, "Enemy Positions")));
        Kill(2);
        Assert.Empty(Alive(EnemyType.MiniBoss));
        Kill(1);
        Assert.Single(Alive(EnemyType.MiniBoss));
        ClearWave();
        Assert.Equal(new[] { 1 }, cleared);
        Assert.Equal(2, EnemySpawner.ActiveWaveIndex);
        EngineHost.Run(1.1f);
        Assert.Single(Alive(EnemyType.Minion));
    }

    /// A held touch turns the player and fires the weapon's rounds at its interval, with its
    /// shot sounds, into the enemy, which is hurt, pushed and killed; letting go ends with the end shot.
    [Fact]
    public void HeldTouchFiresIntoEnemy()
    {
        StartLevel();
        EngineHost.Run(1.1f);
        EnemyController enemy = Alive(EnemyType.Minion)[0];
        Vector3 toEnemy = (enemy.transform.position - Level.player.transform.position).normalized;
        EngineHost.Touch(toEnemy * 2);
        EngineHost.Step();
        Assert.Equal(toEnemy, Level.player.transform.rotation * Vector3.up);
        Assert.Equal(1, GameManager.instance.bulletList.Count(b => b.activeSelf));
        Assert.True(AudioManager.instance.weaponShootFXSources_GO.GetComponent<AudioSource>().isPlaying);
        EngineHost.Run(0.2f);
        Assert.Equal(1, GameManager.instance.bulletList.Count(b => b.activeSelf));
        EngineHost.Run(0.3f);
        Assert.True(Push(enemy).x * toEnemy.x + Push(enemy).y * toEnemy.y > 0);
        Assert.Contains(GameManager.instance.bloodHitList, b => b.activeSelf);
        EngineHost.Run(0.4f);
        Assert.Contains(enemy, died);
        EngineHost.Release();
        EngineHost.Step();
        Assert.True(AudioManager.instance.lastShotFXSource.isPlaying);
        EngineHost.Run(1.6f);
        Assert.DoesNotContain(GameManager.instance.bulletList, b => b.activeSelf);
    }

    /// The fire round explodes, hurting and pushing only the enemies in its radius.
    [Fact]
    public void FireRoundExplodes()
    {
        StartLevel();
        Level.player.transform.position = Level.ammo.transform.position;
        EngineHost.Step();
        EngineHost.Run(2);
        List<EnemyController> m = Alive(EnemyType.Minion);
        m[0].transform.position = new Vector3(2, 2, 0);
        m[1].transform.position = new Vector3(3.5f, 2, 0);
        Fire(new Vector3(2, 0, 0));
        EngineHost.Run(0.5f);
        Assert.True(Push(m[1]).x > 0);
        Assert.Equal(Vector2.zero, Push(m[2]));
        Assert.Contains(GameManager.instance.explosionList, x => x.activeSelf);
        EventManager.SpecialPowerUp_Nuke(1);
        Assert.Equal(new[] { m[0], m[1] }, died);
    }

    /// The Shotgun's homing shell turns to the closest enemy in reach.
    [Fact]
    public void HomingShellTurnsToClosestEnemy()
    {
        StartLevel();
        GameManager.instance.ChangeWeapon(Database.Instance.weapons[1].weaponController);
        GameManager.instance.ChangeBullet(GameManager.instance.activeWeapon.bullets[1]);
        EngineHost.Run(1.5f);
        List<EnemyController> m = Alive(EnemyType.Minion);
        m[0].transform.position = new Vector3(4, 3, 0);
        m[1].transform.position = new Vector3(-1, 4, 0);
        Fire(new Vector3(2, 1.5f, 0));
        EngineHost.Run(1);
        Assert.Equal(new[] { m[0] }, died);
    }

    /// A kill streak multiplies each kill's reward, each kill shows its popup, the win pays the score.
    [Fact]
    public void ScoreCountsKillStreak()
    {
        StartLevel();
        Kill(2);
        Assert.Equal("9", Level.scoreText.text);
        Assert.Equal("x2", Level.multiplierText.text);
        Assert.Equal(new[] { "+3", "+6" }, Object.FindObjectsOfType<MoneyShower>().Select(p => p.moneyText.text).OrderBy(t => t));
        WinLevel();
        Assert.Equal(Score, GameProgress.instance.AllData.Coin);
    }

    /// A boss pays gems instead of score (on a seeded gem draw) only in the endless level.
    [Theory]
    [InlineData(0, "0")]
    [InlineData(3, "1")]
    public void BossPaysGemsOnlyInEndless(int level, string gems)
    {
        StartLevel(level);
        ClearWave();
        Kill(4);
        int score = Score;
        Random.InitState(GemSeed);
        KillNext(EnemyType.Boss);
        Assert.Equal(gems, Level.gemText.text);
        Assert.Equal(level == 3, Level.gemText.gameObject.activeInHierarchy);
        Assert.Equal(level == 3, Score == score);
    }

    /// The bar follows deaths, a cleared wave earns its star, the third wins the level.
    [Fact]
    public void ProgressBarStarsAndWin()
    {
        StartLevel();
        Kill(1);
        Assert.Equal(1f / 28, Level.progress.value, 4);
        for (int wave = 1; wave <= 3; wave++)
        {
            Assert.Null(won);
            ClearWave();
            EngineHost.Run(5);
            Assert.Equal(wave, Level.starAnims.Count(s => s.gameObject.activeSelf));
        }
        Assert.True(won);
    }

    // ---- rules ----

    /// Rule: the streak multiplier stops at 10 and drops after 1.5 s without a kill.
    [Fact]
    public void StreakCapsAtTenAndResets()
    {
        StartLevel();
        for (int i = 0; i < 10; i++) KillNext(null);
        int score = Score;
        KillNext();
        Assert.Equal(score + 10 * 3, Score);
        EngineHost.Run(1.4f);
        Assert.Equal("x10", Level.multiplierText.text);
        EngineHost.Run(0.2f);
        Assert.Equal("x0", Level.multiplierText.text);
    }

    /// Rule: once the endless level loops, wave 1's 6 minions grow to floor(6 + 6 * 0.7) = 10.
    [Fact]
    public void EndlessLoopScalesMinions()
    {
        StartLevel(3);
        EngineHost.Run(5);
        Assert.Equal(6, Alive(EnemyType.Minion).Count);
        ClearWave();
        ClearWave();
        ClearWave();
        EngineHost.Run(6);
        Assert.Equal(10, Alive(EnemyType.Minion).Count);
    }

    /// Rule: the boss comes at the death that reaches its share of the wave (0.5 x 8 = 4), not before.
    [Fact]
    public void BossComesAtItsShare()
    {
        StartLevel();
        ClearWave();
        Kill(3);
        Assert.Empty(Alive(EnemyType.Boss));
        Kill(1);
        Assert.Single(Alive(EnemyType.Boss));
    }

    /// Rule: the pool gives inactive objects, then null, or a new pooled copy when extendable.
    [Fact]
    public void PoolGivesFreeThenNullOrNewCopy()
    {
        StartLevel();
        List<GameObject> pool = GameManager.instance.explosionList;
        GameObject prefab = GameManager.instance.explosionPoolObj.poolObject;
        for (int i = 0; i < 5; i++)
        {
            GameObject item = ObjectPooler.instance.GetPooledObject(prefab, pool);
            Assert.False(item.activeSelf);
            item.SetActive(true);
        }
        Assert.Null(ObjectPooler.instance.GetPooledObject(prefab, pool, false));
        GameObject extra = ObjectPooler.instance.GetPooledObject(prefab, pool, true);
        Assert.Equal(6, pool.Count);
        Assert.Same(extra, pool[5]);
        Assert.NotSame(prefab, extra);
    }

    /// Rule: the nuke hits only enemies on the field, and a dead enemy is never reported again.
    [Fact]
    public void NukeKillsLiveEnemiesOnceEach()
    {
        StartLevel();
        EngineHost.Run(1.5f);
        List<EnemyController> live = Alive(EnemyType.Minion);
        EventManager.EnemyShot(live[0].transform, 100, Vector3.zero);
        EventManager.SpecialPowerUp_Nuke(100);
        EventManager.SpecialPowerUp_Nuke(100);
        live[0].TakeDamage(5);
        Assert.Equal(live, died);
    }
}
