/*
 * Weapon pickup: on player contact it gives the player this weapon and hides itself. It reports
 * its spawn point through the regular power-up event rather than the special one, and sets
 * GameManager's isPlayerOnWeapon.
 */
using UnityEngine;

public class CollectibleWeapon : CollectibleClass
{
    public WeaponController weaponController;

    void OnTriggerEnter2D(Collider2D col)
    {
        CollectPowerUp(col);
    }

    public override void CollectPowerUp(Collider2D colObj)
    {
        if (colObj.gameObject.tag == "Player")
        {   
            GameManager.instance.ChangeWeapon(weaponController);
            gameObject.SetActive(false);
            EventManager.PowerUpCollected(spawnedPointIndex);
            spawnedPointIndex = -1;
            GameManager.instance.isPlayerOnWeapon = true;
            // Moves the touching collider's object onto the pickup's position.
            colObj.transform.position = transform.position;
        }
    }
}
