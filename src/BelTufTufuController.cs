/*
 * Drives a spinning emitter that follows the player and, while enabled, fires one pooled bullet
 * from each child transform every shootInterval seconds. Awake caches the children as spawn points
 * and copies the bullet prefab's collider and scale into its bullet data. OnEnable detaches the
 * object and starts the timer, and OnDisable stops the timer and resets the transform. The same
 * file declares inspector data for bullet special effects and for damage over time.
 */
using System.Collections.Generic;
using UnityEngine;

public class BelTufTufuController : MonoBehaviour {

    public float shootInterval;
    public float rotationSpeed;
    Transform[] bulletPositions;
    public BulletController bullets;
    private float pushForce;
    public GameObject colliderObj;
    Transform parent;

    void Awake()
    {
        pushForce = 50;
        // Spawn points follow child order; children added later are not included.
        bulletPositions = new Transform[transform.childCount];
        int i = 0;
        foreach(Transform child in transform)
        {
            bulletPositions[i] = child;
            i++;
        }

        BoxCollider2D boxCollider2D = bullets.GetComponent<BoxCollider2D>();
        bullets.bullet.ColliderSize = boxCollider2D.size;
        bullets.bullet.ColliderOffset = boxCollider2D.offset;
        bullets.bullet.Scale = bullets.transform.localScale;
    }

    // Use this for initialization
    void Start () {
        parent = GameManager.instance.PlayerGO.transform;
    }

    private void OnEnable()
    {
        // Detached so the emitter's rotation and scale are its own; Update keeps it on the
        // player's position instead.
        transform.parent = null;
        colliderObj.SetActive(true);
        transform.localScale = new Vector3(1.2f, 1.2f, 1);

        // The first volley comes after one interval, not at once.
        InvokeRepeating("ShootBullets", shootInterval, shootInterval);
    }

    private void OnDisable()
    {
        if (colliderObj)
        {
            colliderObj.SetActive(false);
        }
        transform.localPosition = Vector3.zero;
        transform.eulerAngles = Vector3.zero;

        CancelInvoke();
    }

    // Update is called once per frame
    void Update () {
        transform.position = parent.position;
        // Spins around z at rotationSpeed degrees per second, turning every spawn point with it.
        transform.Rotate(0, 0, Time.deltaTime * rotationSpeed);
    }

    void ShootBullets()
    {
        List<GameObject> bullet = new List<GameObject>();

        for (int i = 0; i < bulletPositions.Length; i++)
        {
            //create new bullet
            bullet.Add(ObjectPooler.instance.GetPooledObject(bullets.gameObject, GameManager.instance.bulletList, GameManager.instance.isExtendable));
            // List index i matches spawn point i, since exactly one bullet is added per pass.
            bullet[i].SetActive(true);                                                                                 //Activate the bullet
            bullet[i].transform.position = bulletPositions[i].position;                                                //The position of the bullet is equal to the position of the bullet spawnposition
            bullet[i].transform.rotation = bulletPositions[i].rotation;   
        }
        
    }
}
[System.Serializable]
public class BulletSpecialEffect
{
    public BulletSpecialEffectEnum specialEffectEnum;

    public int priority;

    [AdvancedInspector.InspectAttribute]
    public bool isDOT;
    /// <summary>
    /// Fields tagged with a method name show in the inspector only when that member returns true:
    /// DOT settings need isDOT, and projectile settings need isProjectile.
    /// </summary>
    [AdvancedInspector.InspectAttribute("ShowDOT")]
    public DamageOverTime dotPorterties;

    [SerializeField]
    bool isProjectile;

    [AdvancedInspector.InspectAttribute("IsProjectile")]
    [SerializeField]
    float searchInterval;
    [AdvancedInspector.InspectAttribute("IsProjectile")]
    [SerializeField]
    float projectileRotationSpeed;


    public Color effectColor = Color.white;

    bool ShowDOT()
    {
        return isDOT;
    }

    public bool IsProjectile { get { return isProjectile; } }
    public float SearchInterval { get { return searchInterval; } }
    public float ProjectileRotationSpeed { get { return projectileRotationSpeed; } }
}
[System.Serializable]
public class DamageOverTime
{
    public int totalHitCount;
    public float timeInterval;
    public float damage = 1;
}
