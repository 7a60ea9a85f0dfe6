using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon and its bullet prefabs; GameManager.activeBulletIndex picks the bullet in use.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public Weapon weapon;
    public List<BulletController> bullets;
}
