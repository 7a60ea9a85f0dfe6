/*
 * Same weapon tile as ShopWeaponButton, used by ShopWeaponController to show the first weapon
 * during the first-visit free upgrade. SetButtonProperties draws the locked, maxed or upgradable
 * state from the level. OverrideForFreeUpgrade then replaces the price with FREE and lifts the
 * tile above the rest of the UI on its own Canvas. TryUpgradeWeapon uses ItemPrice, which is 0
 * while isFreeUpgrade is set, raises the level, saves it and raises ItemPurchased. The controller
 * reacts to the saved first-visit value of 2 by hiding this tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopWeaponButton_FREE : MonoBehaviour
{
	[Header("Upgrade Panel")]
	public GameObject upgradePanel;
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
	int level;

	public GameObject warning;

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

	/// <summary>
	/// Sorting order given to the tile's Canvas in OverrideForFreeUpgrade, so the tile draws over
	/// UI that has a lower order.
	/// </summary>
	int siblingIndex = 100;

	Canvas canvas;
	GraphicRaycaster graphicRaycaster;

	int priceValue;

	/// <summary>
	/// The upgradable branch switches the Canvas override and raycaster off and rewrites the price
	/// text, which undoes OverrideForFreeUpgrade; the override therefore has to be applied again
	/// after each call.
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

			// Unlike ShopWeaponButton, this tile has no separate upgrade button to hide at max;
			// the price row, level text and Button input are turned off.
			maxedOut.SetActive(true);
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

	/// <summary>
	/// Does nothing unless IsFreeUpgrade was set to true first; the controller sets it right after
	/// SetButtonProperties.
	/// </summary>
	public void OverrideForFreeUpgrade()
	{
		if (isFreeUpgrade)
		{
			upgradePriceText.text = "FREE";
			priceValue = 0;
			currencyIconUpgrade.enabled = false;

			if (canvas != null)
			{
				// Override sorting on the UI layer makes this tile render by its own order of 100
				// instead of by its place in the hierarchy.
				canvas.overrideSorting = true;
				canvas.sortingLayerName = "UI";
				canvas.sortingOrder = siblingIndex;
				canvas.enabled = true;
				// A nested Canvas needs its own GraphicRaycaster for clicks to reach the tile, so
				// one is added if it is missing.
				if (graphicRaycaster == null) graphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
				graphicRaycaster.enabled = true;
				graphicRaycaster.ignoreReversedGraphics = true;
			}
		}		
	}

	public void SetWarningImage()
	{
		warning.SetActive(false);

		// A maxed tile has no next price and keeps its badge hidden; while the upgrade is free,
		// ItemPrice is 0, so the badge shows at any balance of zero or more.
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
		// Saving 2 ends the free upgrade: isFreeUpgrade is cleared before the redraw, and on
		// ItemPurchased the controller swaps in the regular tile for weapon 0.
		if (SaveManager.GetFirstShopVisit() != 2)
		{
			SaveManager.SaveFirstShopVisit(2);
			isFreeUpgrade = false;

		}

		animator.SetTrigger("Upgrade");
		level++;

		FirebaseManager.LogWeaponPurchased(weapon.JsonProperties.id, weapon.JsonProperties.name, level);
		SaveUpgradedWeapon();
		// The level has already moved up and isFreeUpgrade is false, so the redraw shows the paid
		// price of the next entry.
		SetButtonProperties();
		EventManager.ItemPurchased();
		AudioManager.instance.PlayMenuSFX(weapon.reloadSFX);
	}

	#region SaveLoad
	void SaveUpgradedWeapon()
	{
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

	/// <summary>
	/// Entry level + 1 is the next purchase; a free upgrade costs 0 whatever the table says.
	/// </summary>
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
    }
}
