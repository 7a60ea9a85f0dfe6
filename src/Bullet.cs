/*
 * Serializable bullet settings; areaDamage appears in the inspector only when isAreaDamage is set.
 * The collider offset, size and scale are private and not serialized, so they are filled at
 * runtime, as BelTufTufuController.Awake does from the prefab's BoxCollider2D.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Bullet
{
    public Sprite bulletSprite;

    public float damage = 1;
    public float pushForce = 200;

    public BulletSpecialEffect bulletSpecialEffectProperties;
    public bool destroyOnHit;

    [AdvancedInspector.InspectAttribute]
    public bool isAreaDamage;

    [AdvancedInspector.InspectAttribute("ShowAreaDamage")]
    public I_AreaDamage areaDamage;

    Vector2 colliderOffset;
    Vector2 colliderSize;
    Vector3 scale;

    bool ShowAreaDamage()
    {
        return isAreaDamage;
    }

    public Vector2 ColliderOffset { get { return colliderOffset; } set { colliderOffset = value; } }
    public Vector2 ColliderSize { get { return colliderSize; } set { colliderSize = value; } }
    public Vector3 Scale { get { return scale; } set { scale = value; } }
}
