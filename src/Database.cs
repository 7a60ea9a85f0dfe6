using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one asset listing every weapon, character and world; lists are in the same order as the
/// saved lists in AllData.
/// </summary>
[CreateAssetMenu(fileName = "Database", menuName = "Game/Database", order = 1)]
public class Database : ScriptableObject
{
    public static Database Instance;

    public List<Weapon_SO> weapons;
    public List<Character_SO> allCharacters;
    public List<World_SO> worlds;

    void OnEnable()
    {
        Instance = this;
    }
}
