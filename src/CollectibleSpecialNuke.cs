/*
 * Nuke pickup: on player contact it frees its spawn point, raises the nuke event carrying
 * damageToAllEnemies, plays its sound and hides itself.
 */
using UnityEngine;

public class CollectibleSpecialNuke : CollectibleClass
{
    public int damageToAllEnemies;

    void OnTriggerEnter2D(Collider2D col)
    {
        CollectPowerUp(col);
    }

    public override void CollectPowerUp(Collider2D colObj)
    {
        if (colObj.gameObject.tag == "Player")
        {
            EventManager.SpecialPowerUpCollected(spawnedPointIndex);
            spawnedPointIndex = -1;
            EventManager.SpecialPowerUp_Nuke(damageToAllEnemies);
            PlaySFX();
            gameObject.SetActive(false);
        }
    }
}
