using System.Collections.Generic;

/// <summary>
/// Everything the player has earned, saved as one JSON string by GameProgress.
/// </summary>
[System.Serializable]
public class AllData
{
    public int Coin;
    public int Gem;
    public int SelectedCharacter;
    public WeaponList weapons = new WeaponList();
    public CharacterList characters = new CharacterList();
    public WorldList worlds = new WorldList();
    /// <summary>
    /// Set only by an ad-removal purchase, which is not part of this code.
    /// </summary>
    public bool isAdsRemoved;
}

[System.Serializable]
public class WeaponList
{
    public List<WeaponJson> list = new List<WeaponJson>();
}

[System.Serializable]
public class CharacterList
{
    public List<CharacterJson> list = new List<CharacterJson>();
}

[System.Serializable]
public class WorldList
{
    public List<WorldJson> list = new List<WorldJson>();
}

/// <summary>
/// Saved world; levels line up by index with World_SO.levels.
/// </summary>
[System.Serializable]
public class WorldJson
{
    public int id;
    public List<LevelJson> levels = new List<LevelJson>();
}

/// <summary>
/// starsEarned: -1 locked, 0 open, 1 to 3 stars.
/// </summary>
[System.Serializable]
public class LevelJson
{
    public int starsEarned;
}
