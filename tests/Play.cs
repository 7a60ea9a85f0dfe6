using System;
using System.IO;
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
        GameSetup.Setup();
        SceneManager.LoadScene("MainMenu");
        EngineHost.Run(0.5f);
    }

    /// <summary>Taps the first level and runs the game scene's first frame.</summary>
    protected static void StartLevel(int levelIndex = 0)
    {
        GameManager.instance.LoadLevel(0, levelIndex);
        EngineHost.Step();
    }

    /// <summary>Quits and starts the game again on the same save.</summary>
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
