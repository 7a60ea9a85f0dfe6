/*
 * Runs a level's enemy waves. It reads the selected level's waves and computes how many minions,
 * minibosses and bosses each wave holds. It pre-pools enemy objects per type, spawns minions on a
 * repeating timer, and releases minibosses and bosses once enough minions of the active wave have
 * died. Enemy deaths arrive through EventManager and call WaveController, which moves the static
 * activeWaveIndex on once a wave's dead count equals its total; endless levels loop back to wave 0
 * with scaled counts and randomized boss lists. Bullet, explosion and nuke damage reach the right
 * EnemyController through the enemyControllers lookup that every pool registers into.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemySpawner : MonoBehaviour
{
    public float spawnWaitTime = 0f;
    public float firstEnemySpawnWaitTime = 0f;
    public Sprite nukeEffect;
    /// <summary>
    /// Passed unchanged to every ObjectPooler.GetPooledObject call made here.
    /// </summary>
    public bool isExtendable = false;

    /// <summary>
    /// Counts minions only: SpawnMinion increments it and minion deaths decrement it, while
    /// minibosses and bosses never touch it, so maxAllowedMinionsOnScreen caps minions alone.
    /// </summary>
    private int aliveEnemyCount = 0;
    /// <summary>
    /// Counts deaths of every enemy type and is never reset in this class.
    /// </summary>
    private int realTotalDeadEnemies = 0;
    private bool isLevelEndless = false;
    /// <summary>
    /// Incremented for each cleared wave whose index is not a multiple of 4, and carried across
    /// endless loops; it drives count scaling in GetEnemyCountOnWave and picks which boss lists
    /// ControlIfBossTime reads.
    /// </summary>
    private int endlessWaveIndex = 0;
    /// <summary>
    /// Counts deaths of all types in the active wave, is zeroed when the wave advances, and must
    /// reach totalEnemiesCountOnActiveWave exactly for IsWaveCleared to return true.
    /// </summary>
    public int deadEnemiesOnActiveWave = 0;
    public int totalEnemiesCountOnActiveWave = 0;
    /// <summary>
    /// Counts only minion deaths in the active wave; every boss and miniboss spawn threshold is
    /// measured against it.
    /// </summary>
    private int bossBasedTotalDeadEnemies = 0;
    /// <summary>
    /// Counts minions successfully spawned in the active wave; SpawnMinion stops once it reaches
    /// minionCountOnWave for that wave.
    /// </summary>
    private int totalSpawnedEnemies = 0;
    private bool isNewMinionIsNeed = false;
    /// <summary>
    /// Static, so every instance shares it; Start resets it to 0.
    /// </summary>
    private static int activeWaveIndex = 0;

    /// <summary>
    /// Added to on each CalculateAllEnemyCountOnLevel call and never reset there, so each endless
    /// restart adds another loop's scaled counts.
    /// </summary>
    [SerializeField] private int totalEnemyCountInLevel = 0;
    public int RealTotalDeadEnemies { get { return this.realTotalDeadEnemies; } }
    public static int ActiveWaveIndex { get { return EnemySpawner.activeWaveIndex; } }
    public int TotalEnemyCountInLevel { get { return this.totalEnemyCountInLevel; } }
    public int BossBasedTotalDeadEnemies { get { return this.bossBasedTotalDeadEnemies; } }

    private bool isTutorial = false;

    /// <summary>
    /// Maps every pooled minion, miniboss and boss object to its controller. The damage handlers
    /// index it directly, so a hit on an object that was never registered throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<GameObject, EnemyController> enemyControllers = new Dictionary<GameObject, EnemyController>();
    public int maxAllowedMinionsOnScreen = 60;


    /// <summary>
    /// Indexed by wave index, like every four-slot per-wave array here, so a level can hold at most
    /// four waves before these arrays overflow.
    /// </summary>
    private int[] totalEnemyCountOnEachWave = new int[4];

    /// <summary>
    /// Start replaces this with the level's own array, and the isSpawned flags of its boss entries
    /// are then changed in place.
    /// </summary>
    private Wave[] allOriginalWaves = new Wave[4];
    private List<EnemyController> allMinionTypes = new List<EnemyController>();
    private List<EnemyController> allMinibossTypes = new List<EnemyController>();
    private List<EnemyController> allBossTypes = new List<EnemyController>();
    /// <summary>
    /// Per-type pools: each distinct minion controller maps to its own object-to-controller pool;
    /// the two dictionaries below do the same for minibosses and bosses.
    /// </summary>
    private Dictionary<EnemyController, Dictionary<GameObject, EnemyController>> minions = new Dictionary<EnemyController, Dictionary<GameObject, EnemyController>>();
    private Dictionary<EnemyController, Dictionary<GameObject, EnemyController>> miniBosses = new Dictionary<EnemyController, Dictionary<GameObject, EnemyController>>();
    private Dictionary<EnemyController, Dictionary<GameObject, EnemyController>> bosses = new Dictionary<EnemyController, Dictionary<GameObject, EnemyController>>();
    private List<Transform> spawnPointsList = new List<Transform>();
    /// <summary>
    /// Randomized endless-mode boss lists, one per wave; they stay null until
    /// SetBossesAndMinibossedForEndlessMode first runs on an endless restart.
    /// </summary>
    private WaveBoss[] bossesOnWaves = new WaveBoss[4];
    private WaveBoss[] miniBossesOnWaves = new WaveBoss[4];

    /// <summary>
    /// Growth added per endless loop as a fraction of the database count; GetEnemyCountOnWave
    /// overwrites all three with 1 on non-endless levels.
    /// </summary>
    private float endlessMinionCountMultiplier = 0.7f;
    private float endlessMiniBossCountMultiplier = 0.7f;
    private float endlessBossCountMultiplier = 0.8f;

    /// <summary>
    /// Scaled per-wave counts written by GetEnemyCountOnWave and read by spawning, threshold checks
    /// and wave totals.
    /// </summary>
    private int[] minionCountOnWave = new int[4];
    private int[] miniBossCountOnWave = new int[4];
    private int[] bossCountOnWave = new int[4];

    private List<AudioClip> zombieDieSFXs;

    private void Awake()
    {
        // The world's die sounds; OnEnemyDied picks one with Random.Range(0, Count), so the list
        // must not be empty.
        this.zombieDieSFXs = Database.Instance.worlds[LevelManager.instance.WorldIndex].zombieDieSFXs;
    }

    void Start()
    {
        // The static index would otherwise carry over from an earlier instance.
        EnemySpawner.activeWaveIndex = 0;
        this.allOriginalWaves = LevelManager.instance.selectedLevel.waves;
        this.isLevelEndless = LevelManager.instance.selectedLevel.isLevelEndless;

        // This fills minionCountOnWave and the other count arrays, which
        // CalculateAllEnemyCountOnActiveWave and SpawnMinion read, so it has to run first.
        this.CalculateAllEnemyCountOnLevel();
        this.FindAllTypesOfZombies(this.allOriginalWaves);
        this.isNewMinionIsNeed = true;
        // Pools must exist before WaveController starts the spawn timer, because SpawnMinion looks
        // up this.minions by type.
        this.CreatePoolOfMinions(this.allMinionTypes);
        this.CreatePoolOfMinibosses(this.allMinibossTypes);
        this.CreatePoolOfBosses(this.allBossTypes);
        this.CalculateAllEnemyCountOnActiveWave();

        EventManager.EnemiesReady(totalEnemyCountOnEachWave);
        // Wave 0 always counts as cleared, so this call goes straight on to wave 1 and starts the
        // repeating SpawnMinion timer.
        this.WaveController();
    }

    private void OnEnable()
    {
        // EventManager events are static, so OnDisable removes each of these handlers to stop the
        // events from calling a disabled spawner.
        EventManager.OnEnemyShot += this.EventManager_OnEnemyShot;
        EventManager.OnEnemyDied += this.EventManager_OnEnemyDied;
        EventManager.OnAreaExplode += EventManager_OnAreaExplode;
        EventManager.OnSpecialPowerUp_Nuke += EventManager_OnSpecialPowerUp_Nuke;
    }

    private void OnDisable()
    {
        EventManager.OnEnemyShot -= this.EventManager_OnEnemyShot;
        EventManager.OnEnemyDied -= this.EventManager_OnEnemyDied;
        EventManager.OnAreaExplode -= EventManager_OnAreaExplode;
        EventManager.OnSpecialPowerUp_Nuke -= EventManager_OnSpecialPowerUp_Nuke;
    }

    private void EventManager_OnSpecialPowerUp_Nuke(int damage)
    {
        // Sets the camera's nuke effect to full strength, then damages only active enemies whose
        // state is Moving; enemies in any other state are skipped.
        CameraEffectsManager.nukeEffectAmount = 1f;

        foreach (var item in enemyControllers)
        {
            if (item.Key.activeInHierarchy && item.Value.State == EnemyState.Moving)
            {
                item.Value.TakeDamage(damage);
            }
        }
    }

    private void EventManager_OnAreaExplode(float damage, float damageAreaRadius, Vector3 explosPos, float pushForce)
    {
        // The mask sets only the bit of the "Enemies" layer, so the overlap returns colliders on
        // that layer alone.
        Collider2D[] allCollidersInExplosRadius = Physics2D.OverlapCircleAll(explosPos, damageAreaRadius, (1 << LayerMask.NameToLayer("Enemies")));

        foreach (var item in allCollidersInExplosRadius)
        {
            Rigidbody2D rBody = item.GetComponent<Rigidbody2D>();
            // Only objects carrying both a Rigidbody2D and the "Enemy" tag take damage; each one
            // must also be a key in enemyControllers.
            if (rBody != null && rBody.tag == "Enemy")
            {
                // Push points from the blast centre outwards: a blast at (0,0) with an enemy at
                // (3,4) and pushForce 2 gives (0.6,0.8)×2 = (1.2,1.6).
                Vector3 enemyPos = rBody.transform.position - explosPos;
                Vector3 forceDirection = enemyPos.normalized * pushForce;
                this.enemyControllers[rBody.gameObject].TakeDamage(damage, forceDirection);
                // Bosses and minibosses also raise a health-change event; unlike the bullet path,
                // they keep the push here.
                if (this.enemyControllers[rBody.gameObject].characterPorperties.enemytype == EnemyType.Boss || this.enemyControllers[rBody.gameObject].characterPorperties.enemytype == EnemyType.MiniBoss)
                {
                    EventManager.EnemyHealthChange(rBody.transform, damage);
                }
            }
        }

    }

    private void EventManager_OnEnemyShot(Transform enemyTransform, float bulletDamage, Vector3 forceVector)
    {
        Vector3 _forceVector = forceVector;
        // Bosses and minibosses report a health change and get no knockback, because the force is
        // zeroed before damage is applied.
        if (this.enemyControllers[enemyTransform.gameObject].characterPorperties.enemytype == EnemyType.Boss || this.enemyControllers[enemyTransform.gameObject].characterPorperties.enemytype == EnemyType.MiniBoss)
        {
            EventManager.EnemyHealthChange(enemyTransform, bulletDamage);
            _forceVector = Vector3.zero;
        }
        this.enemyControllers[enemyTransform.gameObject].TakeDamage(bulletDamage, _forceVector);
    }

    private void EventManager_OnEnemyDied(EnemyController enemyWhoDied)
    {
        // Only minion deaths advance the boss thresholds and free a slot under the minion cap.
        // Each check returns at most one object, so one death releases at most one boss and one
        // miniboss.
        if (enemyWhoDied.characterPorperties.enemytype == EnemyType.Minion)
        {
            aliveEnemyCount--;
            deadEnemiesOnActiveWave++;
            bossBasedTotalDeadEnemies++;

            GameObject miniBossObj = this.ControlIfMiniBossTime();
            GameObject bossObj = this.ControlIfBossTime();

            if (bossObj)
            {
                this.SpawnBoss(bossObj);
            }

            if (miniBossObj)
            {
                this.SpawnMiniboss(miniBossObj);
            }
        }
        else if (enemyWhoDied.characterPorperties.enemytype == EnemyType.MiniBoss)
        {
            deadEnemiesOnActiveWave++;
        }
        else if (enemyWhoDied.characterPorperties.enemytype == EnemyType.Boss)
        {
            deadEnemiesOnActiveWave++;
        }
        // Counts every type, and runs before WaveController so that the updated counts decide
        // whether the wave is cleared.
        this.realTotalDeadEnemies++;
        this.WaveController();

        AudioManager.instance.PlayZombieDieSFX(this.zombieDieSFXs[Random.Range(0, this.zombieDieSFXs.Count)]);
    }

    /// <summary>
    /// Scales a database count by endless loop: loop = ceil((endlessWaveIndex+1)/3), and count =
    /// floor(n + n·multiplier·(loop−1)). With endlessWaveIndex 4 the loop is ceil(5/3) = 2, so 10
    /// minions at 0.7 become 17; with endlessWaveIndex 6 the loop is 3, giving 24. The result is
    /// also stored in the matching per-wave count array.
    /// </summary>
    private int GetEnemyCountOnWave(EnemyType enemyType, int countOnDB, int waveIndex)
    {
        float endlessLevelLoopIndex_decimal = (this.endlessWaveIndex + 1f) / 3f;
        int endlessLevelLoopIndex = Mathf.CeilToInt(endlessLevelLoopIndex_decimal);
        // Keeps (loop−1) from going negative.
        if (endlessLevelLoopIndex <= 0)
            endlessLevelLoopIndex = 1;

        int enemyCountOnWave = 0;
        
        // Non-endless levels get plain database counts: with every multiplier at 1 and the loop at
        // 1 when Start runs, n stays n.
        if (this.isLevelEndless == false)
        {
            endlessMinionCountMultiplier = 1f;
            endlessMiniBossCountMultiplier = 1f;
            endlessBossCountMultiplier = 1f;
        }

        switch (enemyType)
        {
            case EnemyType.Minion:
                this.minionCountOnWave[waveIndex] = Mathf.FloorToInt(countOnDB + (countOnDB * endlessMinionCountMultiplier * (endlessLevelLoopIndex - 1)));
                enemyCountOnWave = this.minionCountOnWave[waveIndex];
                break;
            case EnemyType.MiniBoss:
                this.miniBossCountOnWave[waveIndex] = Mathf.FloorToInt(countOnDB + (countOnDB * endlessMiniBossCountMultiplier * (endlessLevelLoopIndex - 1)));
                enemyCountOnWave = this.miniBossCountOnWave[waveIndex];
                break;
            case EnemyType.Boss:
                // One boss at multiplier 0.8 stays 1 on loop 2 (floor 1.8) and becomes 2 on loop 3
                // (floor 2.6).
                this.bossCountOnWave[waveIndex] = Mathf.FloorToInt(countOnDB + (countOnDB * endlessBossCountMultiplier * (endlessLevelLoopIndex - 1)));
                enemyCountOnWave = this.bossCountOnWave[waveIndex];
                break;
            default:
                break;
        }

        return enemyCountOnWave;
    }

    /// <summary>
    /// Rebuilds each wave's miniboss and boss lists for endless play. The lists have the scaled
    /// counts, each entry draws a random controller from that wave's original list and gets a
    /// random spawn rate. A count of 0 skips the inner loop, so an empty original list never
    /// reaches Random.Range.
    /// </summary>
    private void SetBossesAndMinibossedForEndlessMode()
    {
        for (int i = 0; i < miniBossCountOnWave.Length; i++)
        {
            // Empties the previous list before a fresh one replaces it in the slot.
            if (this.miniBossesOnWaves[i] != null)
                this.miniBossesOnWaves[i].enemyBoss.Clear();

            WaveBoss miniBoss = new WaveBoss();
            miniBoss.enemyBoss = new List<WaveBoss_Base>();
            for (int j = 0; j < miniBossCountOnWave[i]; j++)
            {
                int enemyIndex = UnityEngine.Random.Range(0, this.allOriginalWaves[i].miniBosses.enemyBoss.Count());
                WaveBoss_Base enemy = new WaveBoss_Base();
                enemy.enemyController = this.allOriginalWaves[i].miniBosses.enemyBoss[enemyIndex].enemyController;
                enemy.isSpawned = false;
                // Random rate in 0.2–0.8: the entry spawns once that fraction of the wave's
                // minions have died.
                enemy.spawnAfterMinionDieRate = UnityEngine.Random.Range(0.2f, 0.8f);
                miniBoss.enemyBoss.Add(enemy);
            }
            this.miniBossesOnWaves[i] = miniBoss;
        }

        for (int i = 0; i < bossCountOnWave.Length; i++)
        {
            if (this.bossesOnWaves[i] != null)
                this.bossesOnWaves[i].enemyBoss.Clear();

            WaveBoss boss = new WaveBoss();
            boss.enemyBoss = new List<WaveBoss_Base>();
            for (int j = 0; j < bossCountOnWave[i]; j++)
            {
                int enemyIndex = UnityEngine.Random.Range(0, this.allOriginalWaves[i].bosses.enemyBoss.Count());
                WaveBoss_Base enemy = new WaveBoss_Base();
                enemy.enemyController = this.allOriginalWaves[i].bosses.enemyBoss[enemyIndex].enemyController;
                enemy.isSpawned = false;
                enemy.spawnAfterMinionDieRate = UnityEngine.Random.Range(0.2f, 0.8f);
                boss.enemyBoss.Add(enemy);
            }
            this.bossesOnWaves[i] = boss;
        }

    }

    /// <summary>
    /// Computes per-wave and level totals from the database counts, scaled by the current
    /// endlessWaveIndex. It also re-arms every original boss entry so that boss entries can spawn
    /// again.
    /// </summary>
    private void CalculateAllEnemyCountOnLevel()
    {
        int waveIndex = 0;
        foreach (var wave in this.allOriginalWaves)
        {
            int enemyCountOnThisWave = 0;
            enemyCountOnThisWave += GetEnemyCountOnWave(EnemyType.Minion, wave.minions.minionCount, waveIndex);
            enemyCountOnThisWave += GetEnemyCountOnWave(EnemyType.MiniBoss, wave.miniBosses.enemyBoss.Count, waveIndex);
            enemyCountOnThisWave += GetEnemyCountOnWave(EnemyType.Boss, wave.bosses.enemyBoss.Count, waveIndex);

            this.totalEnemyCountOnEachWave[waveIndex] = enemyCountOnThisWave;
            this.totalEnemyCountInLevel += enemyCountOnThisWave;

            this.ResetBossSpawnStates(wave);
            waveIndex++;
        }
    }

    /// <summary>
    /// Clears the spawned flag on the original wave entries, which ControlIfBossTime and
    /// ControlIfMiniBossTime test before releasing a boss.
    /// </summary>
    private void ResetBossSpawnStates(Wave wave)
    {
        foreach (var item in wave.miniBosses.enemyBoss)
        {
            item.isSpawned = false;
        }

        foreach (var item in wave.bosses.enemyBoss)
        {
            item.isSpawned = false;
        }
    }

    /// <summary>
    /// Collects each distinct enemy type across all waves so that CreatePoolOf* builds one pool per
    /// type. Minions are compared by GameObject and bosses by controller reference; boss entries
    /// are also re-armed along the way.
    /// </summary>
    private void FindAllTypesOfZombies(Wave[] waves)
    {
        //find all types and set them
        foreach (var wave in waves)
        {
            foreach (var minion in wave.minions.allMinions)
            {
                if (this.allMinionTypes.Count == 0)
                {
                    this.allMinionTypes.Add(minion);
                }
                else
                {
                    int counter = 0;
                    for (int i = 0; i < this.allMinionTypes.Count; i++)
                    {
                        if (this.allMinionTypes[i].gameObject == minion.gameObject)
                        {
                            counter++;
                        }
                    }
                    if (counter == 0)
                    {
                        this.allMinionTypes.Add(minion);
                    }
                }
            }

            foreach (var miniBoss in wave.miniBosses.enemyBoss)
            {
                miniBoss.isSpawned = false;
                if (this.allMinibossTypes.Count == 0)
                {
                    this.allMinibossTypes.Add(miniBoss.enemyController);
                }
                else
                {
                    int counter = 0;
                    for (int i = 0; i < this.allMinibossTypes.Count; i++)
                    {
                        if (this.allMinibossTypes[i] == miniBoss.enemyController)
                        {
                            counter++;
                        }
                    }
                    if (counter == 0)
                    {
                        this.allMinibossTypes.Add(miniBoss.enemyController);
                    }
                }
            }

            foreach (var boss in wave.bosses.enemyBoss)
            {
                boss.isSpawned = false;
                if (this.allBossTypes.Count == 0)
                {
                    this.allBossTypes.Add(boss.enemyController);
                }
                else
                {
                    int counter = 0;
                    for (int i = 0; i < this.allBossTypes.Count; i++)
                    {
                        if (this.allBossTypes[i] == boss.enemyController)
                        {
                            counter++;
                        }
                    }
                    if (counter == 0)
                    {
                        this.allBossTypes.Add(boss.enemyController);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties enemyControllers, so this must run before Start registers the pools or every
    /// registration is lost. Spawn points are the transform's direct children, appended without
    /// clearing, and at least one is needed for GetRandomSpawnPoint.
    /// </summary>
    public void SetEnemyPositions(Transform _transform)
    {
        this.enemyControllers.Clear();
        foreach (Transform item in _transform)
        {
            this.spawnPointsList.Add(item);
        }
    }

    /// <summary>
    /// Returns one pooled boss whose time has come, or null. An entry is due when minion deaths ≥
    /// spawnAfterMinionDieRate × minionCountOnWave; for example, rate 0.5 with 20 minions releases
    /// it on the 10th minion death.
    /// </summary>
    private GameObject ControlIfBossTime()
    {
        GameObject returnBoss = null;
        // Below 3 cleared waves the level's own boss entries are used; from 3 on, the randomized
        // lists built on endless restart are used.
        if (endlessWaveIndex < 3)
        {
            foreach (var item in this.allOriginalWaves[activeWaveIndex].bosses.enemyBoss)
            {
                if (item.isSpawned == false)
                {
                    if (bossBasedTotalDeadEnemies >= item.spawnAfterMinionDieRate * this.minionCountOnWave[activeWaveIndex])
                    {
                        // A null result means no pooled object was returned; the entry stays
                        // unspawned, so a later minion death retries it, and the loop tries the
                        // next entry.
                        GameObject boss = ObjectPooler.instance.GetPooledObject(item.enemyController.gameObject, this.bosses[item.enemyController].Keys.ToList(), this.isExtendable);
                        if (boss)
                        {
                            returnBoss = boss;
                            item.isSpawned = true;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Same threshold test, applied to the randomized endless list for this wave.
            if (this.bossesOnWaves[activeWaveIndex].enemyBoss != null)
            {
                for (int i = 0; i < this.bossesOnWaves[activeWaveIndex].enemyBoss.Count; i++)
                {
                    if (this.bossesOnWaves[activeWaveIndex].enemyBoss[i].isSpawned == false)
                    {
                        if (bossBasedTotalDeadEnemies >= this.bossesOnWaves[activeWaveIndex].enemyBoss[i].spawnAfterMinionDieRate * this.minionCountOnWave[activeWaveIndex])
                        {
                            GameObject boss = ObjectPooler.instance.GetPooledObject(this.bossesOnWaves[activeWaveIndex].enemyBoss[i].enemyController.gameObject, this.bosses[this.bossesOnWaves[activeWaveIndex].enemyBoss[i].enemyController].Keys.ToList(), this.isExtendable);
                            if (boss)
                            {
                                returnBoss = boss;
                                this.bossesOnWaves[activeWaveIndex].enemyBoss[i].isSpawned = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return returnBoss;
    }

    /// <summary>
    /// Mirrors ControlIfBossTime for minibosses, using the miniboss lists and pools.
    /// </summary>
    private GameObject ControlIfMiniBossTime()
    {
        GameObject returnBoss = null;
        

        if (endlessWaveIndex < 3)
        {
            foreach (var item in this.allOriginalWaves[activeWaveIndex].miniBosses.enemyBoss)
            {
                if (item.isSpawned == false)
                {
                    if (bossBasedTotalDeadEnemies >= item.spawnAfterMinionDieRate * this.minionCountOnWave[activeWaveIndex])
                    {
                        GameObject miniBoss = ObjectPooler.instance.GetPooledObject(item.enemyController.gameObject, this.miniBosses[item.enemyController].Keys.ToList(), this.isExtendable);
                        if (miniBoss)
                        {
                            returnBoss = miniBoss;
                            item.isSpawned = true;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            if (this.miniBossesOnWaves[activeWaveIndex].enemyBoss != null)
            {
                for (int i = 0; i < this.miniBossesOnWaves[activeWaveIndex].enemyBoss.Count; i++)
                {
                    if (this.miniBossesOnWaves[activeWaveIndex].enemyBoss[i].isSpawned == false)
                    {
                        if (bossBasedTotalDeadEnemies >= this.miniBossesOnWaves[activeWaveIndex].enemyBoss[i].spawnAfterMinionDieRate * this.minionCountOnWave[activeWaveIndex])
                        {
                            GameObject miniBoss = ObjectPooler.instance.GetPooledObject(this.miniBossesOnWaves[activeWaveIndex].enemyBoss[i].enemyController.gameObject, this.miniBosses[this.miniBossesOnWaves[activeWaveIndex].enemyBoss[i].enemyController].Keys.ToList(), this.isExtendable);
                            if (miniBoss)
                            {
                                returnBoss = miniBoss;
                                this.miniBossesOnWaves[activeWaveIndex].enemyBoss[i].isSpawned = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return returnBoss;
    }

    /// <summary>
    /// Requests 60 objects per minion type and registers each one both in the shared lookup and in
    /// the per-type pool; Dictionary.Add throws if one object is returned for two types.
    /// </summary>
    private void CreatePoolOfMinions(List<EnemyController> _enemyController)
    {
        foreach (var enemyController in _enemyController)
        {
            Dictionary<GameObject, EnemyController> enemyControllerList = ObjectPooler.instance.GetEnemyControllerList(enemyController.gameObject, 60);

            foreach (var pair in enemyControllerList.Keys.ToList())
            {
                this.enemyControllers.Add(pair, enemyControllerList[pair]);
            }

            this.minions.Add(enemyController, enemyControllerList);
        }
    }

    private void CreatePoolOfMinibosses(List<EnemyController> _enemyController)
    {
        // Iterates the allMinibossTypes field directly; Start passes that same list as the
        // argument.
        foreach (var minibossController in allMinibossTypes)
        {
            Dictionary<GameObject, EnemyController> enemyControllerList = ObjectPooler.instance.GetEnemyControllerList(minibossController.gameObject, 10);

            foreach (var pair in enemyControllerList.Keys.ToList())
            {
                this.enemyControllers.Add(pair, enemyControllerList[pair]);
                // Pooled minibosses start out unspawned; WaveController clears this flag again on
                // every wave change.
                enemyControllerList[pair].isSpawned = false;
            }

            this.miniBosses.Add(minibossController, enemyControllerList);
        }
    }

    private void CreatePoolOfBosses(List<EnemyController> _enemyController)
    {
        foreach (var bossController in _enemyController)
        {
            // Ten objects per boss type, registered the same way as minions.
            Dictionary<GameObject, EnemyController> enemyControllerList = ObjectPooler.instance.GetEnemyControllerList(bossController.gameObject, 10);

            foreach (var pair in enemyControllerList.Keys.ToList())
            {
                this.enemyControllers.Add(pair, enemyControllerList[pair]);
                enemyControllerList[pair].isSpawned = false;
            }

            this.bosses.Add(bossController, enemyControllerList);
        }
    }

    /// <summary>
    /// Moves the game forward after a wave clears. While waves remain it advances the index, stops
    /// the old spawn timer, zeroes the per-wave counters and re-arms pooled bosses. It then starts
    /// a new timer with the wave's start delay and spawn interval. After the last wave an endless
    /// level restarts the loop, and any other level simply stops spawning.
    /// </summary>
    private void WaveController()
    {
        if (this.IsWaveCleared())
        {
            // Wave indexes that are multiples of 4 (index 0 here) are treated as lead-ins and do
            // not count as a cleared wave.
            if (EnemySpawner.activeWaveIndex % 4 != 0)
            {
                this.endlessWaveIndex++;
                EventManager.WaveCleared(this.endlessWaveIndex);
            }
            if (EnemySpawner.activeWaveIndex + 1 < this.allOriginalWaves.Length)
            {
                EnemySpawner.activeWaveIndex++;
                // Cancels before InvokeRepeating so that two spawn timers never run at once.
                this.CancelInvoke("SpawnMinion");
                this.bossBasedTotalDeadEnemies = 0;
                this.totalSpawnedEnemies = 0;
                this.deadEnemiesOnActiveWave = 0;

                foreach (var pool in this.miniBosses)
                {
                    foreach (var pooled in pool.Value)
                    {
                        pooled.Value.isSpawned = false;
                    }
                }
                foreach (var pool in this.bosses)
                {
                    foreach (var pooled in pool.Value)
                    {
                        pooled.Value.isSpawned = false;
                    }
                }


                this.CalculateAllEnemyCountOnActiveWave();
                // Tutorial levels start no timer; StartTutorialFight spawns their minions instead.
                if (GameManager.instance.isTutorial == false)
                    InvokeRepeating("SpawnMinion", this.allOriginalWaves[activeWaveIndex].waitingTimeBeforeWaveStart, this.allOriginalWaves[activeWaveIndex].minions.spawnIntervalTime);
            }
            else
            {
                if (this.isLevelEndless)
                {
                    this.EndlessLevelRestart();
                    // Returns because EndlessLevelRestart has already called WaveController again,
                    // which restarts the timer.
                    return;
                }
                this.CancelInvoke("SpawnMinion");
            }
        }
    }

    private void CalculateAllEnemyCountOnActiveWave()
    {
        // Sum of the scaled counts stored for the active wave.
        this.totalEnemiesCountOnActiveWave = this.minionCountOnWave[activeWaveIndex] + this.miniBossCountOnWave[activeWaveIndex] + this.bossCountOnWave[activeWaveIndex];
    }

    private bool IsWaveCleared()
    {
        bool isCleared = false;
        // Index 0, or any multiple of 4, is always cleared, so that wave's enemies are never
        // spawned or waited on.
        if (EnemySpawner.activeWaveIndex % 4 == 0)
            return true;

        if (deadEnemiesOnActiveWave == this.totalEnemiesCountOnActiveWave)
        {
            isCleared = true;
        }

        return isCleared;
    }

    private void SpawnMinion()
    {
        // Spawns only while the wave's minion quota is unmet and the number of live minions is
        // below the cap; a wave with zero minions therefore never reaches the random type pick.
        if (totalSpawnedEnemies < this.minionCountOnWave[activeWaveIndex] && aliveEnemyCount < maxAllowedMinionsOnScreen)
            this.isNewMinionIsNeed = true;
        else
            this.isNewMinionIsNeed = false;

        if (this.isNewMinionIsNeed)
        {
            // Searches the pool of a minion type picked at random from the active wave.
            GameObject minion = ObjectPooler.instance.GetPooledObject(this.allOriginalWaves[activeWaveIndex].minions.allMinions[0].gameObject, this.minions[GetRandomMinionFromActiveWave()].Keys.ToList(), this.isExtendable);

            if (minion)
            {
                // Counters rise only when the pooler returned an object, so an empty pool is
                // simply retried on the next tick.
                totalSpawnedEnemies++;
                aliveEnemyCount++;
                minion.transform.position = this.GetRandomSpawnPoint();
                minion.gameObject.SetActive(true);
            }
        }
    }

    private EnemyController GetRandomMinionFromActiveWave()
    {
        // Random.Range with ints excludes the upper bound, so any index of the list can come out.
        int randomRange = Random.Range(0, this.allOriginalWaves[activeWaveIndex].minions.allMinions.Count);
        return this.allOriginalWaves[activeWaveIndex].minions.allMinions[randomRange];

    }

    /// <summary>
    /// Places the object at a random spawn point and activates it. OnEnemyDied only calls this with
    /// a non-null object, so the logging branch is reached only by other callers.
    /// </summary>
    private void SpawnMiniboss(GameObject miniboss)
    {
        Vector3 randomSpawnPoint = this.GetRandomSpawnPoint();

        if (miniboss != null)
        {

            miniboss.transform.position = randomSpawnPoint;
            miniboss.SetActive(true);
        }
        else
        {
            Debug.Log("MINI BOSS BOŞ");
            return;
        }
    }

    private void SpawnBoss(GameObject boss)
    {
        Vector3 randomSpawnPoint = this.GetRandomSpawnPoint();

        if (boss != null)
        {

            boss.transform.position = randomSpawnPoint;
            boss.SetActive(true);
        }
        else
        {
            Debug.Log("BOSS BOŞ");
            return;
        }
    }

    private Vector3 GetRandomSpawnPoint()
    {
        // Needs at least one spawn point, or the index is out of range.
        int randomSpawnPointIndex = Random.Range(0, this.spawnPointsList.Count);
        
        return this.spawnPointsList[randomSpawnPointIndex].position;
    }

    public void StartTutorialFight()
    {
        Debug.Log("StartTutorialFight");
        // Makes five spawn attempts at once, each still limited by the wave quota and the minion
        // cap.
        for (int i = 0; i < 5; i++)
        {
            this.SpawnMinion();
        }
    }

    /// <summary>
    /// Starts the next endless loop. The counts are recomputed first with the grown
    /// endlessWaveIndex, and the randomized boss lists are then built from those counts.
    /// WaveController runs last; it treats wave 0 as cleared and starts wave 1 with the new totals.
    /// For example, with endlessWaveIndex at 3 the loop is 2, so each wave's minions grow by 70%.
    /// </summary>
    private void EndlessLevelRestart()
    {
        activeWaveIndex = 0;
        this.CalculateAllEnemyCountOnLevel();
        this.isNewMinionIsNeed = true;
        this.CalculateAllEnemyCountOnActiveWave();
        this.SetBossesAndMinibossedForEndlessMode();
        this.WaveController();
    }
}
