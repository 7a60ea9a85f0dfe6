using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new player: a fresh save folder, the engine reset, the example's assets and
/// scenes, and the main menu loaded. Engine errors fail the test.
/// </summary>
public abstract class Play : IDisposable
{
    protected static GameSetup.MenuScene Menu => GameSetup.menu;
    protected static GameSetup.LevelScene Level => GameSetup.level;
    readonly string saveFolder = Path.Combine(Path.GetTempPath(), "zombie-shooter-tests-" + Guid.NewGuid());

    protected Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
        Restart();
    }

    /// <summary>Taps the first level and runs the game scene's first frame.</summary>
    protected static void StartLevel(int levelIndex = 0)
    {
        GameManager.instance.LoadLevel(0, levelIndex);
        EngineHost.Step();
    }

    /// <summary>Enemies on the field, of one type or (null) of any.</summary>
    protected static List<EnemyController> Alive(EnemyType? type) => Level.spawner.enemyControllers.Values
        .Where(e => e.gameObject.activeInHierarchy && (type == null || e.characterPorperties.enemytype == type)).ToList();

    /// <summary>Kills each enemy as it comes, for at most the given frames, until done.</summary>
    protected static void KillUntil(Func<bool> done, int frames)
    {
        for (int f = 0; f < frames && !done(); f++)
        {
            if (Alive(null).Count > 0) Alive(null)[0].TakeDamage(1000);
            else EngineHost.Step();
        }
    }

    /// <summary>Kills each enemy as it comes until the level is won, its three stars lit in play.</summary>
    protected static void WinLevel()
    {
        bool won = false;
        Action<bool> record = w => won = w;
        EventManager.OnGameOver += record;
        KillUntil(() => won, 3000);
        EventManager.OnGameOver -= record;
        Assert.True(won);
    }

    /// <summary>Starts the game (again) on the save: a new engine with the main menu loaded.</summary>
    protected static void Restart()
    {
        GameSetup.Setup();
        SceneManager.LoadScene("MainMenu");
        EngineHost.Run(0.5f);
    }

    public void Dispose()
    {
        Exception error = EngineHost.Errors.Count > 0 ? EngineHost.Errors[0] : null;
        EngineHost.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
        Assert.Null(error);
    }
}
