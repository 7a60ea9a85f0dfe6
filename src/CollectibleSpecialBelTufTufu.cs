/*
 * Pickup that, when the player touches it, frees its spawn point and starts the character's
 * BelTufTufu mode for a set time and shooting interval. It also plays a looping sound that Invoke
 * stops after the same number of seconds, flags the player in GameManager and hides itself.
 */
using UnityEngine;

public class CollectibleSpecialBelTufTufu : CollectibleClass
{
    public float seconds;
    CharacterManager characterManager;
    public float shootInterval;

    void OnEnable()
    {
        characterManager = GameManager.instance.CharacterManager;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        CollectPowerUp(col);
    }

    public override void CollectPowerUp(Collider2D colObj)
    {
        if (colObj.gameObject.tag == "Player")
        {
            EventManager.SpecialPowerUpCollected(spawnedPointIndex);
            characterManager.BelTufTufuTime(seconds, shootInterval);
            spawnedPointIndex = -1;
            PlayLoopSFX();
            Invoke("StopLoopSFX", seconds);
            GameManager.instance.isPlayerOnBelTuftufu = true;
            gameObject.SetActive(false);
        }
    }

    void PlayLoopSFX()
    {
        AudioManager.instance.PlayLoopSFX(collectSFX);
    }

    void StopLoopSFX()
    {
        AudioManager.instance.StopLoopShootSFXImmediately();
    }
}
