/*
 * Shield pickup: on player contact it frees its spawn point, starts the character's shield for the
 * given seconds, plays its sound and hides itself.
 */
using UnityEngine;

public class CollectibleSpecialShield : CollectibleClass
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
            // The index is sent before it is reset to -1 below, so listeners receive the real
            // spawn point.
            EventManager.SpecialPowerUpCollected(spawnedPointIndex);
            characterManager.ShieldTime(seconds);
            spawnedPointIndex = -1;
            PlaySFX();
            gameObject.SetActive(false);
        }
    }
}
