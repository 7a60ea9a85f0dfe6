/*
 * Builds the weapon shop and handles the first-visit free upgrade. The saved first-visit value
 * decides slot 0. With 1, the focuser is shown, scrolling is locked and the ShopWeaponButton_FREE
 * tile stands in for weapon 0 while regular tile 0 stays hidden. With 2, the free tile is hidden
 * and regular tile 0 is filled from saved progress. Other tiles are paired by index with
 * Database.Instance.weapons and AllData.weapons.list. Badges are refreshed on Start, on each
 * re-enable and on every OnItemPurchased while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopWeaponController : MonoBehaviour
{
	ShopWeaponButton[] weaponButtons;
    ShopWeaponButton_FREE freeUpgradeButton;

    bool isItemsReady;

    public GameObject focuser;
    ScrollRect scrollRect;

    public AvailableItemManager availableItemManager;

    void Awake()
    {
        Transform buttonContainer = transform.Find("Content Mask/Content");
        weaponButtons = buttonContainer.GetComponentsInChildren<ShopWeaponButton>();
        freeUpgradeButton = buttonContainer.GetComponentInChildren<ShopWeaponButton_FREE>();
        // Every tile starts hidden; only the ones filled in SetWeaponButtons are shown again.
        freeUpgradeButton.gameObject.SetActive(false);

        foreach (var button in weaponButtons)
        {
            button.gameObject.SetActive(false);
        }

        scrollRect = GetComponent<ScrollRect>();
    }

    void Start()
    {
        SetWeaponButtons();
    }

    void OnEnable()
    {
        if (isItemsReady)
        {
            SetAvailableItems();
        }
        
        EventManager.OnItemPurchased += SetAvailableItems;
    }

    void OnDisable()
    {
        EventManager.OnItemPurchased -= SetAvailableItems;
    }

    void SetAvailableItems()
    {
        availableItemManager.SetShotPanel();

        int i = 0;
        // Reached after the free upgrade saves 2, so the regular tile for weapon 0 replaces the
        // free one and scrolling is unlocked.
        if (SaveManager.GetFirstShopVisit() == 2)
        {
            focuser.SetActive(false);
            scrollRect.enabled = true;
            freeUpgradeButton.gameObject.SetActive(false);
            weaponButtons[0].Weapon = Database.Instance.weapons[0].weapon;
            weaponButtons[0].Level = GameProgress.instance.AllData.weapons.list[0].level;
            weaponButtons[0].WeaponUpgradesOnLevel = Database.Instance.weapons[0].weaponUpgradesOnLevel;
            weaponButtons[0].SetWeaponLevel();
            weaponButtons[0].SetButtonProperties();
            weaponButtons[0].gameObject.SetActive(true);
        }
        // While the free upgrade is pending, slot 0's badge belongs to the free tile, and the loop
        // skips regular tile 0.
        if (SaveManager.GetFirstShopVisit() == 1)
        {
            i = 1;
            freeUpgradeButton.SetWarningImage();
        }
        for (; i < Database.Instance.weapons.Count; i++)
        {
            weaponButtons[i].SetWarningImage();
        }
    }

    void SetWeaponButtons()
    {
        int index = 0;
        if (isFreeUpgrade())
        {
            freeUpgradeButton.Weapon = Database.Instance.weapons[0].weapon;
            freeUpgradeButton.Level = GameProgress.instance.AllData.weapons.list[0].level;
            freeUpgradeButton.WeaponUpgradesOnLevel = Database.Instance.weapons[0].weaponUpgradesOnLevel;
            freeUpgradeButton.SetWeaponLevel();
            freeUpgradeButton.SetButtonProperties();
            freeUpgradeButton.gameObject.SetActive(true);

            // Set after SetButtonProperties and before OverrideForFreeUpgrade, which acts only
            // when the flag is true.
            freeUpgradeButton.IsFreeUpgrade = true;
            freeUpgradeButton.OverrideForFreeUpgrade();
            index = 1;
        }

        for (int i = index; i < Database.Instance.weapons.Count; i++)
        {
            weaponButtons[i].Weapon = Database.Instance.weapons[i].weapon;
            weaponButtons[i].Level = GameProgress.instance.AllData.weapons.list[i].level;
            weaponButtons[i].WeaponUpgradesOnLevel = Database.Instance.weapons[i].weaponUpgradesOnLevel;
            weaponButtons[i].SetWeaponLevel();
            weaponButtons[i].SetButtonProperties();
            weaponButtons[i].gameObject.SetActive(true);
        }

        SetAvailableItems();
        isItemsReady = true;
    }

    /// <summary>
    /// Besides returning the answer, it shows or hides the focuser and, for value 1, disables
    /// scrolling so the player stays on the free tile.
    /// </summary>
    bool isFreeUpgrade()
    {
        bool isFreeValue = false;

        // show the focuser
        if (SaveManager.GetFirstShopVisit() == 1)
        {
            focuser.SetActive(true);
            scrollRect.enabled = false;
            isFreeValue = true;
        }
        else
        {
            focuser.SetActive(false);
        }

        return isFreeValue;
    }
}
