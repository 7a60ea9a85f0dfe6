using UnityEngine;

/// <summary>
/// On the player: firing at the touch point, its health and the timed power-ups (shield, razor
/// blade, BelTufTufu turret).
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public GameObject shield;
    public GameObject razorBlade;
    public BelTufTufuController belTufTufu;

    float health;
    bool isShooting;
    float nextShootTime;
    EnemySpawner enemySpawner;
    public EnemySpawner EnemySpawner { get { return enemySpawner; } }

    void Start()
    {
        enemySpawner = GameObject.Find("Enemies").GetComponent<EnemySpawner>();
        health = GameManager.instance.player.maxHealth;
    }

    /// <summary>
    /// While the screen is touched the player turns to the touch point and fires the active
    /// weapon's bullet at its interval; letting go ends the fire with the end shot.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Points local Y, the axis bullets fly along, at the touch point.
            transform.rotation = Quaternion.LookRotation(Vector3.forward, touchPoint - transform.position);
            isShooting = true;

            if (Time.time >= nextShootTime)
            {
                nextShootTime = Time.time + GameManager.instance.activeWeapon.shootInterval;
                ShootBullet();
            }
        }
        else if (isShooting)
        {
            isShooting = false;
            AudioManager.instance.PlayEndShootSFX();
            AudioManager.instance.StopLoopShootSFXFadeOut();
        }
    }

    /// <summary>
    /// Takes a bullet from the shared pool and places it at the player's position and rotation, as
    /// BelTufTufuController does.
    /// </summary>
    void ShootBullet()
    {
        GameObject bullet = ObjectPooler.instance.GetPooledObject(GameManager.instance.bulletPoolObj.poolObject, GameManager.instance.bulletList, GameManager.instance.isExtendable);
        bullet.SetActive(true);
        bullet.transform.position = transform.position;
        bullet.transform.rotation = transform.rotation;
        AudioManager.instance.PlayShootSFX();
    }

    public void AddHealth(float amount)
    {
        health = Mathf.Min(health + amount, GameManager.instance.player.maxHealth);
    }

    // Invoke goes on while the power-up's object is off, which a coroutine on it would not.
    // A new pickup restarts the time instead of being cut short by the earlier one.
    public void ShieldTime(float seconds)
    {
        shield.SetActive(true);
        CancelInvoke("ShieldOff");
        Invoke("ShieldOff", seconds);
    }

    void ShieldOff()
    {
        shield.SetActive(false);
    }

    public void RazorBladeTime(float seconds)
    {
        razorBlade.SetActive(true);
        CancelInvoke("RazorBladeOff");
        Invoke("RazorBladeOff", seconds);
    }

    void RazorBladeOff()
    {
        razorBlade.SetActive(false);
    }

    public void BelTufTufuTime(float seconds, float shootInterval)
    {
        belTufTufu.shootInterval = shootInterval;
        belTufTufu.gameObject.SetActive(true);
        CancelInvoke("BelTufTufuOff");
        Invoke("BelTufTufuOff", seconds);
    }

    void BelTufTufuOff()
    {
        belTufTufu.gameObject.SetActive(false);
        GameManager.instance.isPlayerOnBelTuftufu = false;
    }
}
