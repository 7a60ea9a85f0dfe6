using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    static AllData Data => GameProgress.instance.AllData;

    /// <summary>Gives currency as a reward does, flying in from below the counters.</summary>
    static void Give(int amount, CurrencyInGame currency = CurrencyInGame.Coin) =>
        GameProgress.instance.CoinChange(amount, currency, new Vector2(0, -3), CurrencyFlowType.Earn, CurrencySource.Reward);

    static void Open(GameObject panel)
    {
        panel.SetActive(true);
        EngineHost.Run(0.2f);
    }

    static void SaveAndRestart(Action<AllData> edit)
    {
        edit(Data);
        GameProgress.instance.SaveAllData();
        Restart();
    }

    static void SetStars(params int[] stars) => SaveAndRestart(d =>
    {
        for (int i = 0; i < stars.Length; i++) d.worlds.list[0].levels[i].starsEarned = stars[i];
    });

    static List<CurrencyInGame> PopUps(Action tap)
    {
        var shown = new List<CurrencyInGame>();
        Action<CurrencyInGame> record = shown.Add;
        EventManager.OnShowInsufficientPopUp += record;
        try { tap(); } finally { EventManager.OnShowInsufficientPopUp -= record; }
        return shown;
    }

    /// First visit shows the free tile; coins unlock the Shotgun, which then offers its next price.
    [Fact]
    public void WeaponShopUnlocksWithCoins()
    {
        Give(200);
        Open(Menu.shopPanel);
        Assert.Equal("FREE", Menu.freeTile.upgradePriceText.text);
        Assert.True(Menu.freeTile.GetComponent<Canvas>().overrideSorting && Menu.freeTile.GetComponent<GraphicRaycaster>().enabled);
        var tile = Menu.weaponTiles[1];
        Assert.Equal("200", tile.unlockPriceText.text);
        tile.TryUpgradeWeapon();
        Assert.Equal("0", Menu.coinText.text);
        Assert.False(tile.lockedPanel.activeSelf);
        Assert.Equal("LVL 1", tile.levelText.text);
        Assert.Equal("5", tile.upgradePriceText.text);
        Assert.Equal(0, Data.weapons.list[1].level);
    }

    /// An affordable character shows a badge, is bought, selected, and another is selected back.
    [Fact]
    public void CharacterShopBuysAndSelects()
    {
        Give(200);
        Open(Menu.shopPanel);
        var sarge = Menu.characterTiles[1];
        Assert.True(sarge.warning.activeSelf);
        Assert.Equal("150", sarge.priceText.text);
        sarge.BuyOrSelect();
        Assert.Equal("50", Menu.coinText.text);
        Assert.False(sarge.lockPanel.activeSelf);
        Assert.False(sarge.warning.activeSelf);
        Assert.Equal("Sarge", GameManager.instance.player.JsonProperties.name);
        Menu.characterTiles[0].BuyOrSelect();
        Assert.Equal(0, Data.SelectedCharacter);
        Assert.Equal("Rookie", GameManager.instance.player.JsonProperties.name);
    }

    /// Home and shop badges come on when something is affordable and go off after buying.
    [Fact]
    public void BadgesFollowWhatIsAffordable()
    {
        Assert.False(Menu.homeBadge.activeSelf);
        Give(150);
        Menu.stateMachine.HomeButton_Action();
        Assert.True(Menu.homeBadge.activeSelf);
        Open(Menu.shopPanel);
        Assert.True(Menu.weaponBadge.activeSelf);
        Assert.True(Menu.characterBadge.activeSelf);
        Menu.characterTiles[1].BuyOrSelect();
        Assert.False(Menu.weaponBadge.activeSelf);
        Assert.False(Menu.characterBadge.activeSelf);
        Menu.stateMachine.HomeButton_Action();
        Assert.False(Menu.homeBadge.activeSelf);
    }

    /// A reward updates the counter and flies the coins from its start to the counter.
    [Fact]
    public void RewardFliesCoinsIntoCounter()
    {
        GameProgress.instance.CoinChange(500, CurrencyInGame.Coin, new Vector2(0, -3), CurrencyFlowType.Earn, CurrencySource.Reward);
        Assert.Equal("500", Menu.coinText.text);
        EngineHost.Step();
        Assert.All(Menu.coins, c => Assert.True(c.gameObject.activeSelf && c.transform.position.y < -2));
        Assert.Equal("Coin Icon", Menu.coins[0].image.sprite.name);
        EngineHost.Run(4);
        Assert.DoesNotContain(Menu.coins, c => c.gameObject.activeSelf);
        Give(12, CurrencyInGame.Gem);
        Assert.Equal("12", Menu.gemText.text);
        Assert.Equal("500", Menu.coinText.text);
        Assert.Equal("Gem Icon", Menu.coins[0].image.sprite.name);
    }

    /// Level 1 open, the rest locked; tapping it loads the game scene; winning it opens level 2.
    [Fact]
    public void LevelSelectLocksAndLoadsTappedLevel()
    {
        Open(Menu.levelsPanel);
        Assert.False(Menu.levelButtons[0].lock_GO.activeSelf);
        Assert.Equal("1", Menu.levelButtons[0].levelNoText.text);
        Assert.True(Menu.levelButtons[1].lock_GO.activeSelf);
        Assert.False(Menu.levelButtons[1].button.interactable);
        Assert.True(Menu.endlessButton.lock_GO.activeSelf);
        Menu.levelButtons[0].LoadLevel();
        EngineHost.Step();
        Assert.Equal(GameSetup.GameScene, SceneManager.GetActiveScene().name);
        Assert.Equal(0, LevelManager.instance.WorldIndex);
        Assert.Same(GameSetup.database.worlds[0].levels[0], LevelManager.instance.selectedLevel);
        WinLevel();
        Restart();
        Open(Menu.levelsPanel);
        Assert.Equal("3", Menu.starText.text);
        Assert.All(Menu.levelButtons[0].starImages, s => Assert.Same(LevelManager.instance.litStarSprite, s.sprite));
        Assert.False(Menu.levelButtons[1].lock_GO.activeSelf);
    }

    /// The entry filled as the reward screen would shows day, prize, icon and is pressable.
    [Fact]
    public void DailyRewardEntryShowsPrize()
    {
        var day = Menu.dailyReward;
        day.Prize = new WheelOfFortunePrize { prize = 500, currency = CurrencyInGame.Gem };
        day.state = DailyRewardState.Active;
        day.SetButtonProperties();
        Assert.Equal("DAY 1", day.dayText.text);
        Assert.Equal("500", day.prizeAmountText.text);
        Assert.Equal("Gem Icon", day.currencyIcon.sprite.name);
        Assert.True(day.button.interactable);
        Assert.True(day.dailyRewardStatePanelsDict[DailyRewardState.Active].activeSelf);
    }

    /// Back from the wheel hides it and its weapon, shows home and refreshes its badge.
    [Fact]
    public void WheelBackReturnsHome()
    {
        Give(150);
        Open(Menu.wheelPanel);
        Menu.wheelBack.GoBackToMainMenu();
        Assert.False(Menu.wheelPanel.activeSelf);
        Assert.False(Menu.wheelBack.nonInterractibleWeapon.activeSelf);
        Assert.True(Menu.stateMachine.homePanel.activeSelf);
        Assert.True(Menu.homeBadge.activeSelf);
    }

    /// Canvas and main panel heights are recorded after layout.
    [Fact]
    public void BannerManagerRecordsScreenHeights()
    {
        Assert.Equal(1920, BannerManager.TotalScreenHeight);
        Assert.Equal(1770, BannerManager.PlayableScreenHeight);
    }

    /// A slider change cuts the content's x to 20% and pins y to 1.
    [Fact]
    public void SnapScrollCutsContentOffset()
    {
        Open(Menu.levelsPanel);
        Menu.snapScroll.ValueChangedFromSlider(new Vector2(0.5f, 0));
        Vector2 position = Menu.snapScroll.GetComponent<ScrollRect>().content.anchoredPosition;
        Assert.Equal(-100f, position.x, 3);
        Assert.Equal(1f, position.y, 3);
    }

    // ---- rules ----

    /// Shotgun tile: locked (coin price), upgradable (gem price), maxed (no button, no badge).
    [Fact]
    public void WeaponTileGoesLockedUpgradableMaxed()
    {
        Give(200);
        Give(5, CurrencyInGame.Gem);
        Open(Menu.shopPanel);
        var tile = Menu.weaponTiles[1];
        Assert.True(tile.lockedPanel.activeSelf);
        Assert.False(tile.upgradePanel.activeSelf);
        Assert.Equal("Coin Icon", tile.currencyIconUnlock.sprite.name);
        tile.TryUpgradeWeapon();
        Assert.True(tile.upgradePanel.activeSelf);
        Assert.False(tile.maxedOut.activeSelf);
        Assert.Equal("Gem Icon", tile.currencyIconUpgrade.sprite.name);
        tile.TryUpgradeWeapon();
        Assert.Equal("0", Menu.gemText.text);
        Assert.Equal(1, Data.weapons.list[1].level);
        Assert.True(tile.maxedOut.activeSelf);
        Assert.False(tile.upgradeButton.activeSelf);
        Assert.False(tile.GetComponent<Button>().interactable);
        Assert.False(tile.warning.activeSelf);
    }

    /// Too few coins, then too few gems (with coins enough): only the pop-up with that currency.
    [Fact]
    public void WeaponWithoutFundsOnlyShowsPopUp()
    {
        Give(199);
        Open(Menu.shopPanel);
        var tile = Menu.weaponTiles[1];
        Assert.Equal(new[] { CurrencyInGame.Coin }, PopUps(tile.TryUpgradeWeapon));
        Assert.Equal("199", Menu.coinText.text);
        Assert.True(tile.lockedPanel.activeSelf);
        Assert.Equal(-1, Data.weapons.list[1].level);
        Give(6);
        tile.TryUpgradeWeapon();
        Assert.Equal(new[] { CurrencyInGame.Gem }, PopUps(tile.TryUpgradeWeapon));
        Assert.Equal("5", Menu.coinText.text);
        Assert.Equal(0, Data.weapons.list[1].level);
    }

    /// Too few coins for a character: pop-up only, still locked and not selected.
    [Fact]
    public void CharacterWithoutFundsOnlyShowsPopUp()
    {
        Give(149);
        Open(Menu.shopPanel);
        var sarge = Menu.characterTiles[1];
        Assert.False(sarge.warning.activeSelf);
        Assert.Equal(new[] { CurrencyInGame.Coin }, PopUps(sarge.BuyOrSelect));
        Assert.Equal("149", Menu.coinText.text);
        Assert.True(sarge.lockPanel.activeSelf);
        Assert.Equal(0, Data.characters.list[1].isUnlocked);
        Assert.Equal(0, Data.SelectedCharacter);
    }

    /// The free tile upgrades the Pistol at no cost once; then the normal tile returns and charges 250.
    [Fact]
    public void FreeUpgradeCostsNothingOnce()
    {
        Give(300);
        Open(Menu.shopPanel);
        Assert.False(Menu.weaponTiles[0].gameObject.activeSelf);
        Menu.freeTile.TryUpgradeWeapon();
        Assert.Equal("300", Menu.coinText.text);
        Assert.Equal(1, Data.weapons.list[0].level);
        Assert.Equal(2, SaveManager.GetFirstShopVisit());
        Assert.False(Menu.freeTile.gameObject.activeSelf);
        var tile = Menu.weaponTiles[0];
        Assert.True(tile.gameObject.activeSelf);
        Assert.Equal("250", tile.upgradePriceText.text);
        tile.TryUpgradeWeapon();
        Assert.Equal("50", Menu.coinText.text);
        Assert.Equal(2, Data.weapons.list[0].level);
    }

    /// A gem-priced upgrade counts gems: with gems and no coins only the weapon badges come on.
    [Fact]
    public void BadgesCountGemsForGemPrices()
    {
        SaveAndRestart(d => d.weapons.list[1].level = 0);
        Give(5, CurrencyInGame.Gem);
        Menu.stateMachine.HomeButton_Action();
        Assert.True(Menu.homeBadge.activeSelf);
        Open(Menu.shopPanel);
        Assert.True(Menu.weaponBadge.activeSelf);
        Assert.True(Menu.weaponTiles[1].warning.activeSelf);
        Assert.False(Menu.characterBadge.activeSelf);
    }

    /// Stars on level 1 light its stars and open level 2 (saved as 0), but not level 3.
    [Fact]
    public void StarsOpenOnlyTheNextLevel()
    {
        SetStars(2);
        Open(Menu.levelsPanel);
        Sprite lit = LevelManager.instance.litStarSprite;
        Assert.Equal(new[] { true, true, false }, Menu.levelButtons[0].starImages.Select(s => s.sprite == lit));
        Assert.False(Menu.levelButtons[1].lock_GO.activeSelf);
        Assert.Equal("2", Menu.levelButtons[1].levelNoText.text);
        Assert.Equal(0, Data.worlds.list[0].levels[1].starsEarned);
        Assert.True(Menu.levelButtons[2].lock_GO.activeSelf);
        Menu.levelButtons[1].LoadLevel();
        EngineHost.Step();
        Assert.Equal(1, LevelManager.instance.LevelIndex);
    }

    /// The endless button opens once stars summed over levels reach starsToUnlock (3).
    [Fact]
    public void EndlessOpensAtEnoughStars()
    {
        SetStars(2, 1);
        Open(Menu.levelsPanel);
        Assert.Equal("3", Menu.starText.text);
        Assert.False(Menu.endlessButton.lock_GO.activeSelf);
        Assert.True(Menu.endlessButton.button.interactable);
    }

    /// Coins, weapon level, the bought and selected character and the used free upgrade survive a restart.
    [Fact]
    public void RestartReadsProgressBack()
    {
        Give(300);
        Open(Menu.shopPanel);
        Menu.freeTile.TryUpgradeWeapon();
        Menu.characterTiles[1].BuyOrSelect();
        Restart();
        Open(Menu.shopPanel);
        Assert.Equal("150", Menu.coinText.text);
        Assert.False(Menu.freeTile.gameObject.activeSelf);
        Assert.Equal("LVL 2", Menu.weaponTiles[0].levelText.text);
        Assert.False(Menu.characterTiles[1].lockPanel.activeSelf);
        Assert.True(Menu.characterTiles[1].toggle.isOn);
        Assert.Equal("Sarge", GameManager.instance.player.JsonProperties.name);
    }

    /// A purchase passes Vector2.down: the counter drops but no coins fly.
    [Fact]
    public void SpendingShowsNoBurst()
    {
        Give(300);
        EngineHost.Run(4);
        Open(Menu.shopPanel);
        Menu.weaponTiles[1].TryUpgradeWeapon();
        EngineHost.Step();
        Assert.Equal("100", Menu.coinText.text);
        Assert.DoesNotContain(Menu.coins, c => c.gameObject.activeSelf);
    }

    /// Other states after an Active one: only the state's own panel shows; pressable per state.
    [Theory]
    [InlineData(DailyRewardState.ClaimedBack, false)]
    [InlineData(DailyRewardState.WantMore, true)]
    [InlineData(DailyRewardState.Inactive, false)]
    public void DailyRewardStateSetsPanelAndPress(DailyRewardState state, bool pressable)
    {
        var day = Menu.dailyReward;
        day.Prize = new WheelOfFortunePrize { prize = 50, currency = CurrencyInGame.Coin };
        day.dayNum = -1;
        day.state = DailyRewardState.Active;
        day.SetButtonProperties();
        day.state = state;
        day.SetButtonProperties();
        Assert.Equal("TODAY", day.dayText.text);
        Assert.Equal(pressable, day.button.interactable);
        Assert.All(day.dailyRewardStatePanelsDict, p => Assert.Equal(p.Key == state, p.Value.activeSelf));
    }
}
