using UnityEngine;

/// <summary>
/// On the player: its health and the timed power-ups (shield, razor blade, BelTufTufu turret).
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public GameObject shield;
    public GameObject razorBlade;
    public BelTufTufuController belTufTufu;

    float health;
    EnemySpawner enemySpawner;
    public EnemySpawner EnemySpawner { get { return enemySpawner; } }

    void Start()
    {
        enemySpawner = GameObject.Find("Enemies").GetComponent<EnemySpawner>();
        health = GameManager.instance.player.maxHealth;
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
