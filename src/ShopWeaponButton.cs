/*
 * Drives one weapon tile in the shop. The controller sets Weapon, Level and WeaponUpgradesOnLevel
 * and then calls SetButtonProperties, which picks one of three states from the level: locked (-1),
 * maxed (level is the last table index) or upgradable, where entry level + 1 of the table supplies
 * the next price and currency. TryUpgradeWeapon spends that price, raises the level, writes it
 * into GameProgress and saves, redraws the tile and calls EventManager.ItemPurchased so the
 * controller refreshes the badges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopWeaponButton : MonoBehaviour
{
	[Header("Upgrade Panel")]
	public GameObject upgradePanel;
	public GameObject upgradeButton;
	public Text upgradePriceText;
	public GameObject maxedOut;

	public Text levelText;
	public Slider levelSlider;
	public Image currencyIconUpgrade;
	public Text weaponNameTextUpgrade;

	[Space, Header("Locked Panel")]
	public GameObject lockedPanel;
	public Text unlockPriceText;
	public Image currencyIconUnlock;
	public Text weaponNameTextLocked;

	//Animation
	[Space]
	public Image weaponImage;
	public Image x2Image;
	public Text animationMessageText;
	
	Animator animator;

	Weapon weapon;
	List<WeaponUpgrade> weaponUpgradesOnLevel;
	/// <summary>
	/// -1 when locked; otherwise the index of the owned entry in weaponUpgradesOnLevel.
	/// </summary>
	int level;

	public GameObject warning;

	/// <summary>
	/// While set, ItemPrice returns 0; UpgradeWeapon clears it when it saves the first-visit value
	/// as 2.
	/// </summary>
	bool isFreeUpgrade;

	public bool IsFreeUpgrade { set { isFreeUpgrade = value; } }

	public int Level { set { level = value; } }

	public Weapon Weapon { set { weapon = value; } }

	public List<WeaponUpgrade> WeaponUpgradesOnLevel { set { weaponUpgradesOnLevel = value; } }

    private void Awake()
    {
		animator = GetComponent<Animator>();
		x2Image.gameObject.SetActive(false);
	}

    private void Start()
    {
		if (weapon.isDual)
        {
			x2Image.gameObject.SetActive(true);
			x2Image.sprite = weapon.shopButtonSprite;
		}
	}

	int siblingIndex = 100;

	Canvas canvas;
	GraphicRaycaster graphicRaycaster;

	int priceValue;

	/// <summary>
	/// Example with 5 table entries: level -1 is locked and priced from entry 0, level 4 is maxed,
	/// and level 2 is upgradable at entry 3's price, with the text LVL 3 and a slider of 3/5 = 0.6.
	/// </summary>
	public void SetButtonProperties()
	{
		weaponImage.sprite = weapon.shopButtonSprite;

		canvas = gameObject.GetComponent<Canvas>();
		graphicRaycaster = gameObject.GetComponent<GraphicRaycaster>();
		priceValue = 0;

		//Locked
		if (level == -1)
		{
			lockedPanel.SetActive(true);
			upgradePanel.SetActive(false);

			priceValue = weaponUpgradesOnLevel[level + 1].price;

			currencyIconUnlock.sprite = GameConstants.instance.currencyIconDict[weaponUpgradesOnLevel[level + 1].currency];
			unlockPriceText.text = string.Format("{0:#,0}", priceValue);			
		}
		//Max
		else if (level + 1 == weaponUpgradesOnLevel.Count)
		{
			string oldText = weaponUpgradesOnLevel[level].upgradeType.ToString();
			oldText = oldText.Replace("_", " "); // nerde _ varsa boslukla degistir
			animationMessageText.text = "+ " + oldText;

			lockedPanel.SetActive(false);
			upgradePanel.SetActive(true);

			maxedOut.SetActive(true);
			upgradeButton.SetActive(false);			
			// At max there is no next entry, so the price row, level text and Button input are
			// turned off.
			upgradePriceText.transform.parent.gameObject.SetActive(false);
			levelText.gameObject.SetActive(false);
			GetComponent<Button>().interactable = false;
		}
		//Upgradable
		else
        {
			lockedPanel.SetActive(false);
			upgradePanel.SetActive(true);

			maxedOut.SetActive(false);

			if (level == 0)
			{
				animationMessageText.text = "UNLOCKED";
			}
			else
			{
				string oldText = weaponUpgradesOnLevel[level].upgradeType.ToString();
				oldText = oldText.Replace("_", " "); // nerde _ varsa boslukla degistir
				animationMessageText.text = "+ " + oldText;
			}            
			
			{
				// Clears any sorting override and raycaster on this tile's own Canvas, so it draws
				// and takes input like the other tiles.
				if (canvas != null) canvas.overrideSorting = false;
				if (graphicRaycaster != null) graphicRaycaster.enabled = false;

				currencyIconUpgrade.enabled = true;
				currencyIconUpgrade.sprite = GameConstants.instance.currencyIconDict[weaponUpgradesOnLevel[level + 1].currency];
				priceValue = weaponUpgradesOnLevel[level + 1].price;
				upgradePriceText.text = string.Format("{0:#,0}", priceValue);
			}			
		}

		levelText.text = "LVL " + (level + 1).ToString();

		weaponNameTextLocked.text = weapon.JsonProperties.name;
		weaponNameTextUpgrade.text = weapon.JsonProperties.name;

		SetWeaponLevel();
	}

	public void SetWarningImage()
	{
		warning.SetActive(false);

		// A maxed weapon has no next entry to price, so its badge stays hidden.
		if (level + 1 >= weaponUpgradesOnLevel.Count) return;

		CurrencyInGame currency = ItemCurrency();
		if (currency == CurrencyInGame.Coin)
		{
			if (GameProgress.instance.AllData.Coin >= ItemPrice())
			{
				warning.SetActive(true);
			}
		}
		else
		{
			if (GameProgress.instance.AllData.Gem >= ItemPrice())
			{
				warning.SetActive(true);
			}
		}
	}

	public void SetWeaponLevel()
	{
		levelSlider.value = (float)(level + 1) / weaponUpgradesOnLevel.Count;
	}

	public void TryUpgradeWeapon()
	{
		int itemPrice = ItemPrice();
		CurrencyInGame currency = ItemCurrency();
		int coinAfter = GameProgress.instance.CoinAfterPurchase(itemPrice, currency);
		if (coinAfter < 0)
		{
			EventManager.ShowInsufficientPopUp(currency);
			return;
		}
		else
		{
			if (level < weaponUpgradesOnLevel.Count)
			{
				BuyItem(itemPrice, currency);
				UpgradeWeapon();
			}
		}
	}

	void UpgradeWeapon()
	{
		// Any saved value other than 2 is replaced by 2 here, so only the first upgrade made this
		// way can be free.
		if (SaveManager.GetFirstShopVisit() != 2)
		{
			SaveManager.SaveFirstShopVisit(2);
			isFreeUpgrade = false;

		}

		animator.SetTrigger("Upgrade");
		level++;

		FirebaseManager.LogWeaponPurchased(weapon.JsonProperties.id, weapon.JsonProperties.name, level);
		// Saved before ItemPurchased is raised, because ShopWeaponController's handler can read
		// the level back from GameProgress.
		SaveUpgradedWeapon();
		SetButtonProperties();
		EventManager.ItemPurchased();
		AudioManager.instance.PlayMenuSFX(weapon.reloadSFX);
	}

	#region SaveLoad
	void SaveUpgradedWeapon()
	{
		// Every entry whose id matches the weapon gets the new level, and then the whole save is
		// written.
		foreach (var item in GameProgress.instance.AllData.weapons.list)
		{
			if (weapon.JsonProperties.id == item.id)
			{
				item.level = level;
			}
		}

		GameProgress.instance.SaveAllData();
	}
	#endregion

	int ItemPrice()
	{
		int itemPrice = 0;
		if (!isFreeUpgrade)
		{
			itemPrice = weaponUpgradesOnLevel[level + 1].price;
		}

		return itemPrice;
	}

	CurrencyInGame ItemCurrency()
	{
		return weaponUpgradesOnLevel[level + 1].currency;
	}

	void BuyItem(int itemPrice, CurrencyInGame currency)
    {
		GameProgress.instance.CoinChange(-itemPrice, currency, Vector2.down, CurrencyFlowType.Spend, CurrencySource.Weapon);
    }
}
