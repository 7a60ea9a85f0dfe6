/// <summary>
/// Properties of an enemy projectile; no member is read yet.
/// </summary>
[System.Serializable]
public class ZombieProjectileProperties
{
}
