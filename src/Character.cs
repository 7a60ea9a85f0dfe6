using UnityEngine;

/// <summary>
/// A playable character: its saved properties, shop look and price, and health.
/// </summary>
[System.Serializable]
public class Character
{
    public CharacterJson JsonProperties;
    public Sprite characterSprite;
    public CurrencyInGame currency;
    public int price;
    public int maxHealth;
}
