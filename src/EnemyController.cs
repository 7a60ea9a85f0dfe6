using UnityEngine;

/// <summary>
/// A pooled enemy. Each enabling gives it full health and the Moving state; at zero health it dies
/// once, reports the death and goes back to its pool.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public float maxHealth;
    public EnemyProperties characterPorperties;
    public bool isSpawned;

    float health;

    public EnemyState State { get; private set; }

    void OnEnable()
    {
        health = maxHealth;
        State = EnemyState.Moving;
    }

    /// <summary>
    /// The force pushes the enemy's body before the damage is taken.
    /// </summary>
    public void TakeDamage(float damage, Vector3 force)
    {
        GetComponent<Rigidbody2D>().AddForce(force);
        TakeDamage(damage);
    }

    public void TakeDamage(float damage)
    {
        // Only a living enemy takes damage, so it dies and is reported once.
        if (State != EnemyState.Moving) return;

        health -= damage;
        if (health <= 0)
        {
            State = EnemyState.Dead;
            EventManager.EnemyDied(this);
            gameObject.SetActive(false);
        }
    }
}

[System.Serializable]
public class EnemyProperties
{
    public EnemyType enemytype;
}
