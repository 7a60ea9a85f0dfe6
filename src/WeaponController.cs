using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weapon, the seconds between its shots and its bullet prefabs; GameManager.activeBulletIndex
/// picks the bullet in use.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public Weapon weapon;
    public float shootInterval;
    public List<BulletController> bullets;
}
