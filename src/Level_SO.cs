using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: its waves, played in order, and whether they loop endlessly.
/// </summary>
[CreateAssetMenu(fileName = "Level", menuName = "Game/Level", order = 5)]
public class Level_SO : ScriptableObject
{
    public bool isLevelEndless;
    public Wave[] waves;
}

/// <summary>
/// A wave's minions, mini-bosses and bosses, and the wait before its first minion.
/// </summary>
[System.Serializable]
public class Wave
{
    public WaveMinions minions;
    public WaveBoss miniBosses;
    public WaveBoss bosses;
    public float waitingTimeBeforeWaveStart;
}

/// <summary>
/// How many minions a wave spawns, how often, and the minion types picked from.
/// </summary>
[System.Serializable]
public class WaveMinions
{
    public int minionCount;
    public float spawnIntervalTime;
    public List<EnemyController> allMinions;
}

[System.Serializable]
public class WaveBoss
{
    public List<WaveBoss_Base> enemyBoss;
}

/// <summary>
/// One boss entry; it comes in once spawnAfterMinionDieRate of the wave's minions have died.
/// </summary>
[System.Serializable]
public class WaveBoss_Base
{
    public EnemyController enemyController;
    public bool isSpawned;
    public float spawnAfterMinionDieRate;
}
