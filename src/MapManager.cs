/*
 * Sets up the active map when this object wakes. It picks the map at LevelManager's level index,
 * or a random one for endless levels, and deactivates all the others. It then initializes the
 * chosen map and hands its position anchors to the power-up, enemy and bunker spawners. Finally it
 * moves the tagged Player to the map's player anchor and fits the main camera's ProCamera2D
 * numeric boundaries to the map's collider, also publishing that collider statically.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;
using AdvancedInspector;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    [Expandable] public SpecialPowerUpManager specialPowerUpManager;
    [Expandable] Transform player;
    [Expandable] public EnemySpawner enemySpawner;
    [Expandable] public PowerUpSpawner bunkerSpawner;
    public List<MapController> mapControllerList;
    public static BoxCollider2D activeCameraBoundaries;
    private void Awake()
    {
        player = GameObject.FindWithTag("Player").transform;

        // The level index doubles as the list index, so mapControllerList must be ordered like the
        // levels.
        int mapIndex = LevelManager.instance.LevelIndex;

        if (LevelManager.instance.selectedLevel.isLevelEndless) //enable random level
        {
            mapIndex = GetRandomMapForEndless();
        }

        foreach (var item in mapControllerList)
        {
            item.gameObject.SetActive(false);
        }

        MapController currentMapController = mapControllerList[mapIndex];
        currentMapController.gameObject.SetActive(true);

        currentMapController.Init();

        specialPowerUpManager.SetSpecialPowerUpPositions(currentMapController.SpecialPowerupPositions);
        enemySpawner.SetEnemyPositions(currentMapController.EnemyPositions);
        bunkerSpawner.SetBunkerPositions(currentMapController.BunkerPositions);

        player.position = currentMapController.PlayerPosition.position;

        SetCameraBoundries(currentMapController.CameraBoundries);
        activeCameraBoundaries = currentMapController.CameraBoundries;
    }

    void SetCameraBoundries(BoxCollider2D boundries)
    {
        ProCamera2DNumericBoundaries mainCameraBoundries = Camera.main.GetComponent<ProCamera2DNumericBoundaries>();

        // Edges come from center ± extents: center (0, 5) with extents (10, 4) gives top 9, bottom
        // 1, left -10 and right 10.
        mainCameraBoundries.TopBoundary = boundries.bounds.center.y + boundries.bounds.extents.y;
        mainCameraBoundries.BottomBoundary = boundries.bounds.center.y - boundries.bounds.extents.y;
        mainCameraBoundries.LeftBoundary = boundries.bounds.center.x - boundries.bounds.extents.x;
        mainCameraBoundries.RightBoundary = boundries.bounds.center.x + boundries.bounds.extents.x;
    }

    int GetRandomMapForEndless()
    {
        // The integer overload excludes the upper bound, so it yields 0 to Count - 1.
        return Random.Range(0, mapControllerList.Count);
    }
}
