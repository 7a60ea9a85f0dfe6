using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// A weapon's saved properties, shop look and sounds.
/// </summary>
[System.Serializable]
public class Weapon
{
    public WeaponJson JsonProperties;

    public Sprite shopButtonSprite;
    public bool isDual;

    public AudioClip reloadSFX;
    public AudioClip firstShootSFX;
    public AudioClip endShootSFX;
    public AudioClip[] shootSFX;
    public AudioMixerGroup audioMixerGroup;

    public WeaponProperties properties = new WeaponProperties();
}

/// <summary>
/// Added to each bullet's own damage.
/// </summary>
[System.Serializable]
public class WeaponProperties
{
    public float damage;
}
