using UnityEngine;

/// <summary>
/// Area damage of a bullet: the blast radius, whether the explosion effect shows, and its sound.
/// </summary>
[System.Serializable]
public class I_AreaDamage
{
    public float areaRadius;
    public bool showExplosionEffect;
    public AudioClip explodeSFX;
}
