/*
 * Editor-creatable asset that wraps one ZombieProjectileProperties value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Zombie Projectile", menuName = "Zombie Fest/Zombie Projectile", order = 6)]
public class ZombieProjectile_SO : ScriptableObject
{
    public ZombieProjectileProperties properties;
}
