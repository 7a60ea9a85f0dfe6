/*
 * Slow-time pickup: on player contact it frees its spawn point, asks GameManager to slow time by
 * timeSlowFactor for durationSeconds, plays its sound and hides itself.
 */
using UnityEngine;

public class CollectibleSpecialSlowTime : CollectibleClass
{
    public float timeSlowFactor;
    public float durationSeconds;

    void OnTriggerEnter2D(Collider2D col)
    {
        CollectPowerUp(col);
    }

    public override void CollectPowerUp(Collider2D colObj)
    {
        if (colObj.gameObject.tag == "Player")
        {
            EventManager.SpecialPowerUpCollected(spawnedPointIndex);
            GameManager.instance.SlowTime(durationSeconds, timeSlowFactor);
            PlaySFX();
            gameObject.SetActive(false);
            spawnedPointIndex = -1;
        }
    }
}
