/*
 * Health pickup: on player contact it plays its sound, passes the player's maximum health to
 * AddHealth, reports its spawn point as freed and hides itself.
 */
using UnityEngine;

public class CollectibleSpecialHealth : CollectibleClass
{
    CharacterManager characterManager;

    void OnEnable()
    {
        // Fetched on each enable rather than once, so reactivating the object refreshes the
        // reference.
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
            PlaySFX();
            characterManager.AddHealth(GameManager.instance.player.maxHealth);
            EventManager.SpecialPowerUpCollected(spawnedPointIndex);
            spawnedPointIndex = -1;
            gameObject.SetActive(false);
        }
    }
}
