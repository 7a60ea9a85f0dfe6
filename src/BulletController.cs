/*
 * Moves a pooled 2D bullet along its local up axis, can steer it toward the nearest active enemy,
 * and deactivates it on a timer or on a hit. Each time it is enabled, it compares its cached
 * weapon, bullet index and BelTuftufu flag with GameManager. If any of them differ, it copies
 * stats, sprite, collider and scale from the chosen template. Enemy hits go through EventManager
 * as single-target or area damage, and blood or explosion effects are taken from ObjectPooler
 * lists.
 */
using UnityEngine;
using AdvancedInspector;

public class BulletController : MonoBehaviour
{
    public float speed;
    public float destroyTime;
    /// <summary>
    /// Sum of the bullet's damage and the active weapon's damage, set in ChangeBullet; for example,
    /// 5 and 10 give 15.
    /// </summary>
    float totalDamage;
    public Bullet bullet;

    private SpriteRenderer spriteRenderer;
    [Inspect]
    private WeaponController activeWeapon;
    private int activeBulletIndex;
    private BoxCollider2D boxCollider;

    bool isOnBelTuftufu = false;
    private Transform closestEnemy;
    /// <summary>
    /// FollowClosest compares this against squared distances, so an enemy counts only within about
    /// 4.47 units.
    /// </summary>
    private float maxEnemyDistance = 20;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if(closestEnemy != null)
        {
            if(bullet.bulletSpecialEffectProperties.IsProjectile)
            {
                Vector3 vectorToTarget = closestEnemy.position - transform.position;
                // LookRotation with forward as the view axis turns the local up axis toward the
                // target, which matches the y-axis Translate in the last line of Update.
                Quaternion q = Quaternion.LookRotation(Vector3.forward, vectorToTarget);
                // The Slerp factor scales with frame time, so at 0.02 s per frame and a rotation
                // speed of 5 the bullet turns a tenth of the remaining angle each frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * bullet.bulletSpecialEffectProperties.ProjectileRotationSpeed);
            }
        }

        transform.Translate(0f, Time.deltaTime * speed, 0f);
    }

    void OnEnable()
    {
        // Short-circuit order matters: IsWeaponChanged also caches the weapon that ChangeBullet
        // reads, and it runs before the bullet and mode check.
        if (IsWeaponChanged() || HasBulletChanged())
        {
            ChangeBullet();
        }

        // Clears any target left over from the object's previous pooled use.
        closestEnemy = null;
        if(bullet.bulletSpecialEffectProperties.IsProjectile)
        {
            // The search repeats every SearchInterval seconds and first runs after one interval,
            // so the bullet flies straight until then.
            InvokeRepeating("FollowClosest", bullet.bulletSpecialEffectProperties.SearchInterval, bullet.bulletSpecialEffectProperties.SearchInterval);
        }

        // Calls this class's Destroy, which only deactivates the object so the pool can reuse it.
        Invoke("Destroy", destroyTime);
    }

    void OnDisable()
    {
        // Cancels both the lifetime timer and the target search, so a reused bullet starts fresh
        // timers in OnEnable.
        CancelInvoke();
    }

    void Destroy()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        if(col.gameObject.tag == "Enemy") 
        {
            if (!bullet.isAreaDamage)
            {
                // The offset is not normalized, so the push grows with the distance between
                // centers; pushForce 3 and offset (2,0,0) give (6,0,0).
                Vector3 bulletForce = bullet.pushForce * (col.transform.position - transform.position);
                EventManager.EnemyShot(col.transform, totalDamage, bulletForce);

                if (bullet.destroyOnHit)
                {
                    Destroy();
                }

                SpillBlood(col.transform.position);
                AudioManager.instance.PlayZombieHitSFX();
            }
            else if (bullet.isAreaDamage)
            {
                // Area damage is centred on the bullet, while the explosion effect is placed at
                // the enemy that was hit.
                EventManager.AreaExplode(totalDamage, bullet.areaDamage.areaRadius, transform.position, bullet.pushForce);
                if (bullet.areaDamage.showExplosionEffect)
                {
                    ExplosionEffect(col.transform.position);
                }
                Destroy();
            }
        }
        else if(col.gameObject.tag =="Obstacle")
        {
            Destroy();
        }
    }

    void ExplosionEffect(Vector3 pos)
    {
        AudioManager.instance.PlayExplosionSFX(bullet.areaDamage.explodeSFX);
        GameObject obj = ObjectPooler.instance.GetPooledObject(GameManager.instance.explosionPoolObj.poolObject,GameManager.instance.explosionList);
        if (obj)
        {
            obj.transform.position = pos;
            obj.SetActive(true);
        }
    }

    void SpillBlood(Vector3 pos)
    {
        GameObject obj = ObjectPooler.instance.GetPooledObject(GameManager.instance.bloodHitPoolObj.poolObject, GameManager.instance.bloodHitList);
        if (obj)
        {
            obj.transform.position = pos;
            obj.transform.rotation = transform.rotation;
            obj.SetActive(true);
        }
    }

    bool HasWeaponChanged()
    {
        return activeWeapon != GameManager.instance.activeWeapon;
    }

    bool HasBulletChanged()
    {
        return isOnBelTuftufu != GameManager.instance.isPlayerOnBelTuftufu || activeBulletIndex != GameManager.instance.activeBulletIndex;
    }

    void ChangeBullet()
    {
        isOnBelTuftufu = GameManager.instance.isPlayerOnBelTuftufu;
        activeBulletIndex = GameManager.instance.activeBulletIndex;
        // The local variable is a template controller: the BelTufTufu one when that flag is set,
        // otherwise the weapon's entry at the active bullet index.
        var bullet = isOnBelTuftufu ? GameManager.instance.belTufTufuBulletController : GameManager.instance.activeWeapon.bullets[GameManager.instance.activeBulletIndex];
        this.bullet = bullet.bullet;
        this.speed = bullet.speed;
        this.destroyTime = bullet.destroyTime;
        // activeWeapon holds the value cached by IsWeaponChanged, which OnEnable runs before this
        // method.
        this.totalDamage = this.bullet.damage + activeWeapon.weapon.properties.damage;
        spriteRenderer.sprite = this.bullet.bulletSprite;
        boxCollider.size = this.bullet.ColliderSize;
        boxCollider.offset = this.bullet.ColliderOffset;
        transform.localScale = this.bullet.Scale;
    }

    bool IsWeaponChanged()
    {
        bool isWeaponChanged = false;
        if (HasWeaponChanged())
        {
            // Also records the bullet index, so a weapon change alone does not leave a stale
            // index.
            activeWeapon = GameManager.instance.activeWeapon;
            activeBulletIndex = GameManager.instance.activeBulletIndex;
            isWeaponChanged = true;
        }

        return isWeaponChanged;
    }

    void FollowClosest()
    {
        Transform bestTarget = null;
        float closestDistance = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        foreach(var enemyController in GameManager.instance.characterController.EnemySpawner.enemyControllers.Values)
        {
            bool isActive = enemyController.gameObject.activeInHierarchy;
            if (isActive)
            {
                var enemy = enemyController.transform;
                Vector3 directionToTarget = enemy.position - currentPosition;
                float distanceToTarget = directionToTarget.sqrMagnitude;

                // Both comparisons use squared distance, and an enemy replaces the current best
                // only when it is strictly closer.
                if (distanceToTarget < closestDistance && distanceToTarget < maxEnemyDistance)
                {
                    bestTarget = enemy;
                    closestDistance = distanceToTarget;
                }
            }
        }

        // Stays null when no active enemy is in range, and Update then stops steering.
        closestEnemy = bestTarget;
    }
}
