/// <summary>
/// Saved form of a weapon; level -1 means locked.
/// </summary>
[System.Serializable]
public class WeaponJson
{
    public int id;
    public string name;
    public int level;
}
