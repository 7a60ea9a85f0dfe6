/*
 * Abstract base for pickups: subclasses implement CollectPowerUp, and the fields hold per-pickup
 * settings plus the spawn point index, which subclasses report on collection and then reset to -1.
 */
using UnityEngine;

[System.Serializable]
public abstract class CollectibleClass : MonoBehaviour
{
    public float destroyTime = 10;
    public SpecialPowerUpType specialPowerUpType;
    public int spawnChance = 10;
    public int spawnedPointIndex;
    [SerializeField] bool excludeInEndlessMode;
    public bool ExcludeInEndlessMode
    {
        get
        {
            return excludeInEndlessMode;
        }
    }
    public AudioClip collectSFX;
    public abstract void CollectPowerUp(Collider2D colObj);

    public void PlaySFX()
    {
        AudioManager.instance.PlayPowerUp(collectSFX);
    }
}
