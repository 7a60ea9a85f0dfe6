/*
 * Razor blade pickup: on player contact it frees its spawn point, starts the character's razor
 * blade mode for the given seconds and plays a looping sound that Invoke stops after the same
 * duration, then hides itself.
 */
using UnityEngine;

public class CollectibleSpecialRazorBlade : CollectibleClass
{
    public float seconds;
    CharacterManager characterManager;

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
            characterManager.RazorBladeTime(seconds);
            spawnedPointIndex = -1;
            PlayLoopSFX();
            Invoke("StopLoopSFX", seconds);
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
