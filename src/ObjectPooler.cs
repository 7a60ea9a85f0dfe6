using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes pools of inactive copies and hands out their free (inactive) objects.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The first inactive object of the pool. When all are in use, a new copy that joins the pool if
    /// it is extendable, else null.
    /// </summary>
    public GameObject GetPooledObject(GameObject prefab, List<GameObject> pool, bool isExtendable = false)
    {
        foreach (GameObject item in pool)
        {
            if (!item.activeInHierarchy) return item;
        }

        if (!isExtendable) return null;

        GameObject newItem = NewCopy(prefab, null);
        pool.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Same rule as GetPooledObject.
    /// </summary>
    public MoneyShower GetPooledMoneyShowerObject(GameObject prefab, List<MoneyShower> pool, bool isExtendable)
    {
        foreach (MoneyShower item in pool)
        {
            if (!item.gameObject.activeInHierarchy) return item;
        }

        if (!isExtendable) return null;

        MoneyShower newItem = NewCopy(prefab, null).GetComponent<MoneyShower>();
        pool.Add(newItem);
        return newItem;
    }

    public List<GameObject> GetPoolObjectList(GameObject prefab, int count)
    {
        List<GameObject> pool = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            pool.Add(NewCopy(prefab, null));
        }
        return pool;
    }

    public Dictionary<GameObject, EnemyController> GetEnemyControllerList(GameObject prefab, int count)
    {
        Dictionary<GameObject, EnemyController> pool = new Dictionary<GameObject, EnemyController>();
        foreach (GameObject item in GetPoolObjectList(prefab, count))
        {
            pool.Add(item, item.GetComponent<EnemyController>());
        }
        return pool;
    }

    public List<MoneyShower> GetMoneyShowerPoolObjectList(GameObject prefab, int count, Transform parent)
    {
        List<MoneyShower> pool = new List<MoneyShower>();
        for (int i = 0; i < count; i++)
        {
            pool.Add(NewCopy(prefab, parent).GetComponent<MoneyShower>());
        }
        return pool;
    }

    /// <summary>
    /// An inactive copy of the prefab, under parent (none when null).
    /// </summary>
    GameObject NewCopy(GameObject prefab, Transform parent)
    {
        GameObject copy = Instantiate(prefab, parent);
        copy.SetActive(false);
        return copy;
    }
}
