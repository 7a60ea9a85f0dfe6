/*
 * Editor-creatable asset that ties a weapon's controller, collectible and stats to its upgrade
 * list, which AvailableItemManager reads at index level + 1.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "Zombie Fest/Weapon", order = 3)]
public class Weapon_SO : ScriptableObject
{
    [Expandable(false)]
    public WeaponController weaponController;
    [Expandable(false)]
    public CollectibleWeapon collectible;

    public Weapon weapon;

    [Background(0.17f, 0.38f, 0.03f)]
    public List<WeaponUpgrade> weaponUpgradesOnLevel;
}
