using UnityEngine;

/// <summary>
/// Asset wrapping one character so Database can list it.
/// </summary>
[CreateAssetMenu(fileName = "Character", menuName = "Game/Character", order = 4)]
public class Character_SO : ScriptableObject
{
    public Character character;
}
