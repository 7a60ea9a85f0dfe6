using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts a pooled weapon pickup, of a random weapon, on each free bunker point: at Start, and
/// spawnInterval seconds after a pickup is collected, which frees its point.
/// </summary>
public class PowerUpSpawner : MonoBehaviour
{
    public float spawnInterval = 10f;

    List<Transform> bunkerPoints = new List<Transform>();
    List<bool> isPointTaken = new List<bool>();
    // One pool for each weapon's pickup prefab, as big as the number of points.
    Dictionary<GameObject, List<GameObject>> pickupPools = new Dictionary<GameObject, List<GameObject>>();

    void OnEnable()
    {
        EventManager.OnPowerUpCollected += OnPowerUpCollected;
    }

    void OnDisable()
    {
        EventManager.OnPowerUpCollected -= OnPowerUpCollected;
    }

    public void SetBunkerPositions(Transform _transform)
    {
        foreach (Transform item in _transform)
        {
            bunkerPoints.Add(item);
            isPointTaken.Add(false);
        }
    }

    void Start()
    {
        foreach (Weapon_SO item in Database.Instance.weapons)
        {
            pickupPools[item.collectible.gameObject] = ObjectPooler.instance.GetPoolObjectList(item.collectible.gameObject, bunkerPoints.Count);
        }
        FillFreePoints();
    }

    void OnPowerUpCollected(int spawnedPointIndex)
    {
        isPointTaken[spawnedPointIndex] = false;
        Invoke("FillFreePoints", spawnInterval);
    }

    void FillFreePoints()
    {
        for (int i = 0; i < bunkerPoints.Count; i++)
        {
            if (isPointTaken[i]) continue;

            GameObject prefab = Database.Instance.weapons[Random.Range(0, Database.Instance.weapons.Count)].collectible.gameObject;
            GameObject pickup = ObjectPooler.instance.GetPooledObject(prefab, pickupPools[prefab]);
            pickup.GetComponent<CollectibleWeapon>().spawnedPointIndex = i;
            pickup.transform.position = bunkerPoints[i].position;
            pickup.SetActive(true);
            isPointTaken[i] = true;
        }
    }
}
