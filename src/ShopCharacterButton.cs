/*
 * Drives one character tile in the shop. ShopCharacterController assigns Character and index, then
 * calls SetButtonProperties, which shows either the locked panel with price and currency icon or
 * the unlocked panel, based on the unlock flag stored at that index in GameProgress. A click goes
 * through BuyOrSelect: an unlocked character becomes the selected player, and a locked one is
 * bought if the balance allows. A purchase deducts currency, records the unlock, redraws the tile,
 * selects the character and calls EventManager.ItemPurchased; the shop controllers listen on
 * OnItemPurchased to refresh their badges.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopCharacterButton : MonoBehaviour
{
    public Image characterImage;

    [Header("Unlocked Panel")]
    public GameObject unlockPanel;
    public Text unlockedNameText;

    [Header("Locked Panel")]
    public GameObject lockPanel;
    public Text priceText;
    public Text lockedNameText;

    [Space, HideInInspector]
    public Toggle toggle;

    Character character;

    Animator animator;
    /// <summary>
    /// Position shared by Database.allCharacters and AllData.characters.list; the controller sets
    /// it, pairing button i with entry i of both.
    /// </summary>
    public int index;

    public Image currencyIcon;
    public GameObject warning;

    public Character Character { set { character = value; } }

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        animator = GetComponent<Animator>();        
    }

    public void SetButtonProperties()
    {
        characterImage.sprite = character.characterSprite;
        unlockedNameText.text = character.JsonProperties.name;

        // 0 means locked; any other value draws the unlocked panel.
        if (GameProgress.instance.AllData.characters.list[index].isUnlocked == 0)
        {
            lockPanel.SetActive(true);
            unlockPanel.SetActive(false);

            currencyIcon.sprite = GameConstants.instance.currencyIconDict[character.currency];
            priceText.text = character.price.ToString();

            lockedNameText.text = character.JsonProperties.name;
        }
        else
        {
            lockPanel.SetActive(false);
            unlockPanel.SetActive(true);

            unlockedNameText.text = character.JsonProperties.name;
            warning.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the badge only when the balance in the character's currency covers the price; every
    /// currency other than Coin is checked against Gem. The controller calls this only for locked
    /// characters.
    /// </summary>
    public void SetWarningImage()
    {
        warning.SetActive(false);

        CurrencyInGame currency = character.currency;
        if (currency == CurrencyInGame.Coin)
        {
            if (GameProgress.instance.AllData.Coin >= character.price)
            {
                warning.SetActive(true);
            }
        }
        else
        {
            if (GameProgress.instance.AllData.Gem >= character.price)
            {
                warning.SetActive(true);
            }
        }
    }

    public void BuyOrSelect()
    {
        if (GameProgress.instance.AllData.characters.list[index].isUnlocked == 1) SelectCharacter();
        else TryBuyCharacter();
    }

    public void TryBuyCharacter()
    {
        int characterPrice = character.price;
        int coinAfter = GameProgress.instance.CoinAfterPurchase(characterPrice, character.currency);
        
        // A negative result is treated as unaffordable: the popup for that currency is shown and
        // nothing is spent.
        if (coinAfter < 0)
        {
            EventManager.ShowInsufficientPopUp(character.currency);
            return;
        }
        else
        {
            BuyItem(characterPrice);
        }        
    }

    void BuyItem(int itemPrice)
    {
        animator.SetTrigger("Buy");
        GameProgress.instance.CoinChange(-itemPrice, character.currency, Vector2.down, CurrencyFlowType.Spend, CurrencySource.Character);
        GameProgress.instance.BuyCharacter(character.JsonProperties.id);

        // Runs after BuyCharacter because it reads the unlock flag from GameProgress to choose the
        // panel.
        SetButtonProperties();
        SelectCharacter();
        EventManager.ItemPurchased();
        AudioManager.instance.PlayUnlockCharacter();

        FirebaseManager.LogCharacterUnlocked(character.JsonProperties.id, character.JsonProperties.name);
    }

    void SelectCharacter()
    {
        GameProgress.instance.SelectCharacter(character.JsonProperties.id);
        GameManager.instance.player = character;
        AudioManager.instance.PlayButtonSFX();
    }
}
