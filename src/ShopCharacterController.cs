/*
 * Fills the character shop. On Start it hands each tile its character and index, draws it, turns
 * on the toggle of the saved selected character and then refreshes the affordability badges. While
 * enabled it listens for OnItemPurchased, so the badges follow every purchase.
 */
using UnityEngine;

public class ShopCharacterController : MonoBehaviour
{
    ShopCharacterButton[] characterButtons;
    public AvailableItemManager availableItemManager;
    bool isItemsReady;

    void Awake()
    {
        // Tiles are matched to characters by order, so Content needs at least as many tiles as
        // there are characters.
        characterButtons = transform.Find("Content Mask/Content").GetComponentsInChildren<ShopCharacterButton>();
    }

    void OnEnable()
    {
        // As in the weapon shop: the first OnEnable comes before Start has given each tile its
        // character, so badges are refreshed only once the data is in place.
        if (isItemsReady) SetAvailableItems();
        EventManager.OnItemPurchased += SetAvailableItems;
    }

    void OnDisable()
    {
        EventManager.OnItemPurchased -= SetAvailableItems;
    }

    void SetAvailableItems()
    {
        availableItemManager.SetShotPanel();

        var characterSO = Database.Instance.allCharacters;
        for (int i = 0; i < characterSO.Count; i++)
        {
            // Only locked characters get a badge check; unlocked tiles hide theirs in
            // SetButtonProperties.
            if (GameProgress.instance.AllData.characters.list[i].isUnlocked != 1) characterButtons[i].SetWarningImage();
        }
    }

    void Start()
    {
        SetCharacterButtons();
    }

    void SetCharacterButtons()
    {
        var characterSO = Database.Instance.allCharacters;
        for (int i = 0; i < characterSO.Count; i++)
        {
            characterButtons[i].Character = characterSO[i].character;
            characterButtons[i].index = i;
            characterButtons[i].SetButtonProperties();

            if (characterSO[i].character.JsonProperties.id == GameProgress.instance.AllData.SelectedCharacter)
            {
                characterButtons[i].toggle.isOn = true;
                Debug.Log(characterSO[i].character.JsonProperties.id);
            }
        }

        SetAvailableItems();
        isItemsReady = true;
    }
}
