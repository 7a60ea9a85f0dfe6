/*
 * Spawns collectible special power-ups at free spawn points during a level. Awake reserves a
 * pooled block of maxSpawnedObjectOnScene objects for each power-up type. While fewer than that
 * many are out, Update counts time, and after spawnInterval it makes a weighted random pick,
 * places the object on a random unoccupied point and marks that point taken. The collect event
 * frees the point and lowers the count, which lets spawning resume.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialPowerUpManager : MonoBehaviour
{
    public int maxSpawnedObjectOnScene = 4;
    public float spawnInterval;

    public EnemySpawner enemySpawner;

    public List<CollectibleClass> allSpecialPowerUps;
    List<bool> isPowerUpSpawnedOnPosition = new List<bool>();

    public List<Transform> specialPowerUpPoints;

    int spawnedObjCount;

    int totalSpawnObjChance;

    List<GameObject> activeSpecialPowerUpsGOList = new List<GameObject>();

    float currentTime;

    bool healthIsShown;

    void Awake()
    {
        // The tutorial has no power-up pools, so the spawner is switched off there.
        if (GameManager.instance.isTutorial) { enabled = false; return; }

        enemySpawner = GameObject.Find("Enemies").GetComponent<EnemySpawner>();
        foreach (var item in allSpecialPowerUps)
        {
            // Blocks are appended in allSpecialPowerUps order; the GetRange call in
            // SpawnRandomPowerUp relies on each block being maxSpawnedObjectOnScene long.
            activeSpecialPowerUpsGOList.AddRange(ObjectPooler.instance.GetPoolObjectList(item.gameObject, maxSpawnedObjectOnScene));
        }
    }

    void CalculateTotalChance()
    {
        totalSpawnObjChance = 0;
        foreach (var item in allSpecialPowerUps)
        {
            totalSpawnObjChance += GetItemSpawnChance(item);
        }
    }

    int GetItemSpawnChance(CollectibleClass item)
    {
        int itemSpawnChance = 0;
        if (item.specialPowerUpType == SpecialPowerUpType.Health)
        {
            if (!LevelManager.instance.selectedLevel.isLevelEndless && !healthIsShown)
            {
                // Integer math: with 40 enemies, 10 dead gives 20 / 40 = 0, 20 dead gives 1 and
                // all dead gives 2, so the health weight grows only as the level nears its end.
                // Endless levels, and levels where health has already spawned, give 0.
                itemSpawnChance = item.spawnChance * (2 * enemySpawner.RealTotalDeadEnemies / enemySpawner.TotalEnemyCountInLevel);
            }
        }
        else
        {
            itemSpawnChance = item.spawnChance;
        }
        return itemSpawnChance;
    }

    void OnEnable()
    {
        EventManager.OnSpecialPowerUpCollected += OnAnItemCollected;
    }

    void OnDisable()
    {
        EventManager.OnSpecialPowerUpCollected -= OnAnItemCollected;
    }

    public void SetSpecialPowerUpPositions(Transform _transform)
    {
        foreach (Transform item in _transform)
        {
            specialPowerUpPoints.Add(item);
            // One occupancy flag per added point, matched by index.
            isPowerUpSpawnedOnPosition.Add(false);
        }
    }

    void OnAnItemCollected(int spawnedPointIndex)
    {
        isPowerUpSpawnedOnPosition[spawnedPointIndex] = false;
        spawnedObjCount--;
    }    

    void Update()
    {
        if (spawnedObjCount >= maxSpawnedObjectOnScene) return;
        
        currentTime += Time.deltaTime;
        // currentTime is reset only on a successful spawn, so a failed pick is retried on the next
        // frame.
        if (currentTime > spawnInterval)
            SpawnRandomPowerUp();
    }

    void SpawnRandomPowerUp()
    {
        CalculateTotalChance();
        // Weighted pick: weights 5, 3 and 2 give a roll from 1 to 10; a roll of 7 passes 5 and
        // stops at 8, choosing the second item.
        int randomNumber = Random.Range(1, totalSpawnObjChance + 1);
        int currentChance = 0;

        var i = 0;
        foreach (var item in allSpecialPowerUps)
        {
            currentChance += GetItemSpawnChance(item);
            if (currentChance >= randomNumber)
            {
                GameObject targetGO = ObjectPooler.instance.GetPooledObject(item.gameObject, activeSpecialPowerUpsGOList.GetRange(i * maxSpawnedObjectOnScene, maxSpawnedObjectOnScene));
                // If the chosen block has no free object, the loop goes on; since the running
                // total already covers the roll, the next type with a free object is spawned
                // instead.
                if (targetGO)
                {
                    CollectibleClass collectible = targetGO.GetComponent<CollectibleClass>();
                    int powerUpSpawnedPointIndex = GetRandomSpawnPointIndex();
                    collectible.spawnedPointIndex = powerUpSpawnedPointIndex;
                    targetGO.transform.position = specialPowerUpPoints[powerUpSpawnedPointIndex].position;
                    targetGO.SetActive(true);
                    spawnedObjCount++;
                    currentTime = 0f;

		            if (item.specialPowerUpType == SpecialPowerUpType.Health)
                    {
                        healthIsShown = true;
                    }
                    break;
                }
            }
            i++;
        }
    }

    int GetRandomSpawnPointIndex()
    {
        int randomIndex = Random.Range(0, specialPowerUpPoints.Count);

        if (!isPowerUpSpawnedOnPosition[randomIndex])
        {
            isPowerUpSpawnedOnPosition[randomIndex] = true;
            return randomIndex;
        }
        else
        {
            return GetRandomSpawnPointIndex();
        }
    }
}
