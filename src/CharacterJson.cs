/// <summary>
/// Saved form of a character; isUnlocked is 1 when owned, 0 when locked.
/// </summary>
[System.Serializable]
public class CharacterJson
{
    public int id;
    public string name;
    public int isUnlocked;
}
