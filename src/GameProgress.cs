using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persistent singleton holding the player's saved progress; it is kept in PlayerPrefs as one JSON
/// string.
/// </summary>
public class GameProgress : MonoBehaviour
{
    public static GameProgress instance;

    const string AllDataKey = "AllData";

    public AllData AllData { get; private set; }

    void Awake()
    {
        // First instance wins; later copies are destroyed at once, as in LevelManager.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        if (PlayerPrefs.HasKey(AllDataKey))
        {
            AllData = JsonConvert.DeserializeObject<AllData>(PlayerPrefs.GetString(AllDataKey));
        }
        else
        {
            AllData = NewAllData();
        }
    }

    /// <summary>
    /// A first-run save built from Database: weapons and characters as authored, the first level of
    /// each world open (0) and the rest locked (-1). Endless levels get a slot too, so saved levels
    /// line up by index with World_SO.levels.
    /// </summary>
    AllData NewAllData()
    {
        AllData data = new AllData();

        foreach (Weapon_SO weaponSO in Database.Instance.weapons)
        {
            WeaponJson weapon = weaponSO.weapon.JsonProperties;
            data.weapons.list.Add(new WeaponJson { id = weapon.id, name = weapon.name, level = weapon.level });
        }

        foreach (Character_SO characterSO in Database.Instance.allCharacters)
        {
            CharacterJson character = characterSO.character.JsonProperties;
            data.characters.list.Add(new CharacterJson { id = character.id, name = character.name, isUnlocked = character.isUnlocked });
        }
        // The first character is the one selected at the start.
        data.SelectedCharacter = Database.Instance.allCharacters[0].character.JsonProperties.id;

        foreach (World_SO world in Database.Instance.worlds)
        {
            WorldJson worldJson = new WorldJson { id = world.id };
            for (int i = 0; i < world.levels.Count; i++)
            {
                worldJson.levels.Add(new LevelJson { starsEarned = i == 0 ? 0 : -1 });
            }
            data.worlds.list.Add(worldJson);
        }

        return data;
    }

    public void SaveAllData()
    {
        PlayerPrefs.SetString(AllDataKey, JsonConvert.SerializeObject(AllData));
        PlayerPrefs.Save();
    }

    public bool IsAdsRemoved()
    {
        return AllData.isAdsRemoved;
    }

    /// <summary>
    /// The balance of the given currency less the price; below 0 means it can't be afforded.
    /// </summary>
    public int CoinAfterPurchase(int price, CurrencyInGame currency)
    {
        if (currency == CurrencyInGame.Coin)
        {
            return AllData.Coin - price;
        }

        return AllData.Gem - price;
    }

    /// <summary>
    /// Adds amount (negative to spend), saves and sends the new total through OnCoinChange.
    /// </summary>
    public void CoinChange(int amount, CurrencyInGame currency, Vector2 startPos, CurrencyFlowType flow, CurrencySource source)
    {
        int newTotal;
        if (currency == CurrencyInGame.Coin)
        {
            AllData.Coin += amount;
            newTotal = AllData.Coin;
        }
        else
        {
            AllData.Gem += amount;
            newTotal = AllData.Gem;
        }

        SaveAllData();
        EventManager.CoinChange(newTotal, currency, startPos);
    }

    public void BuyCharacter(int id)
    {
        foreach (CharacterJson character in AllData.characters.list)
        {
            if (character.id == id)
            {
                character.isUnlocked = 1;
            }
        }

        SaveAllData();
    }

    public void SelectCharacter(int id)
    {
        AllData.SelectedCharacter = id;
        SaveAllData();
    }
}
