/*
 * Turns warning badges on or off depending on whether the player can afford any weapon upgrade or
 * any locked character. The home badge covers both kinds, while the shop panel has a separate
 * badge for each. Player records from GameProgress are matched to Database entries by list index,
 * so both lists must share the same order and the Database lists must be at least as long.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailableItemManager : MonoBehaviour
{
    public GameObject warningImageOnHomePage;
    public GameObject warningImageWeaponOnShopPage;
    public GameObject warningImageCharacterOnShopPage;

    public void SetMainMenu()
    {
        if (CheckForAvailableItems())
        {
            warningImageOnHomePage.SetActive(true);
        }
        else
        {
            warningImageOnHomePage.SetActive(false);
        }
    }
    public void SetShotPanel()
    {
        if (CheckForAvailableWeapons())
        {
            warningImageWeaponOnShopPage.SetActive(true);
        }
        else
        {
            warningImageWeaponOnShopPage.SetActive(false);
        }

        if (CheckForAvailableCharacters())
        {
            warningImageCharacterOnShopPage.SetActive(true);
        }
        else
        {
            warningImageCharacterOnShopPage.SetActive(false);
        }
    }

    /// <summary>
    /// True when either check finds something affordable; the weapon check runs first.
    /// </summary>
    bool CheckForAvailableItems()
    {
        if (CheckForAvailableWeapons() || CheckForAvailableCharacters())
            return true;

        return false;
    }

    /// <summary>
    /// The next upgrade is at index level + 1, and when that equals the upgrade count the weapon is
    /// maxed and skipped. With five upgrades, level 3 checks index 4 and level 4 is skipped.
    /// Currency 0 is compared against coins, and any other value against gems.
    /// </summary>
    bool CheckForAvailableWeapons()
    {
        List<WeaponJson> playerWeaponList = GameProgress.instance.AllData.weapons.list;
        List<Weapon_SO> originalWeaponList = Database.Instance.weapons;
        for (int i = 0; i < playerWeaponList.Count; i++)
        {
            if(playerWeaponList[i].level + 1 != originalWeaponList[i].weaponUpgradesOnLevel.Count)
            {
                if(originalWeaponList[i].weaponUpgradesOnLevel[playerWeaponList[i].level + 1].currency == 0)
                {
                    if (GameProgress.instance.AllData.Coin >= originalWeaponList[i].weaponUpgradesOnLevel[playerWeaponList[i].level + 1].price)
                    {
                        return true;
                    }
                }
                else
                {
                    if (GameProgress.instance.AllData.Gem >= originalWeaponList[i].weaponUpgradesOnLevel[playerWeaponList[i].level + 1].price)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    bool CheckForAvailableCharacters()
    {
        List<CharacterJson> playerCharacterList = GameProgress.instance.AllData.characters.list;
        List<Character_SO> originalCharacterList = Database.Instance.allCharacters;
        for (int i = 0; i < playerCharacterList.Count; i++)
        {
            // Only characters whose isUnlocked is not 1 count, and the first affordable one ends
            // the search with true.
            if (playerCharacterList[i].isUnlocked != 1)
            {
                if (originalCharacterList[i].character.currency == 0)
                {
                    if (GameProgress.instance.AllData.Coin >= originalCharacterList[i].character.price)
                    {
                        return true;
                    }
                }
                else
                {
                    if (GameProgress.instance.AllData.Gem >= originalCharacterList[i].character.price)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
