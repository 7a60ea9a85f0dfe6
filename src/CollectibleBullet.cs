/*
 * On contact with an object tagged Player, hands this pickup's bullet type to GameManager and
 * deactivates the pickup.
 */
using UnityEngine;

public class CollectibleBullet : MonoBehaviour
{
    public CollectibleClass col;
    public BulletController bulletController;
    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameManager.instance.ChangeBullet(bulletController);
            gameObject.SetActive(false);
        }
    }
}
