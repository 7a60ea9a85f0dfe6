/*
 * Plays the game without a screen, as a scripted player would. It picks a save folder, hooks
 * console prints to game events, runs GameSetup, loads the menu, and between simulated taps on
 * shop tiles, the daily reward, a character and level 1 it steps the engine for set stretches of
 * time. PlayLevel fights by holding and releasing a touch toward the nearest enemy. It walks onto
 * pickups by moving the player for a single frame and keeps counts of rounds, hits, explosions and
 * kills in static fields. A second Setup and menu load then print the menu again, and the exit
 * code is 1 if the engine host recorded any error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the game as the engine would, loads the main menu, and acts as a player does -
/// the shop, the daily reward, a character, the first level, walking onto pickups - printing what
/// the game shows. It ends by itself after a bounded simulated time.
/// </summary>
public static class Program
{
    /// <summary>
    /// Read through GameSetup at each use, so after a rebuild they give the new scene's objects.
    /// </summary>
    static GameSetup.MenuScene Menu => GameSetup.menu;
    static GameSetup.LevelScene Level => GameSetup.level;

    public static int Main()
    {
        // A new player each run unless UNITY_PERSISTENT_DATA_PATH names a save folder to keep.
        if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "zombie-shooter-example-" + Environment.ProcessId));
        Console.WriteLine("Save folder: " + Application.persistentDataPath);

        // Subscribed before Setup and never removed, so they print during both menu builds and the
        // level.
        EventManager.OnShowInsufficientPopUp += currency => Console.WriteLine("  Pop-up: not enough " + currency);
        EventManager.OnWaveCleared += wave => Console.WriteLine($"  Wave {wave} cleared at {Time.time:F1} s");
        EventManager.OnGameOver += won => Console.WriteLine("  Game over: " + (won ? "level won" : "level lost"));

        GameSetup.Setup();
        // One simulated second after loading, before anything in the menu is read.
        SceneManager.LoadScene("MainMenu");
        EngineHost.Run(1);
        Console.WriteLine("== Main menu");
        PrintCounters();
        Console.WriteLine($"Stars {Menu.starText.text}, home badge {On(Menu.homeBadge)}, banner panel {On(Menu.bannerPanel)}");

        Console.WriteLine("== Shop");
        Menu.shopPanel.SetActive(true);
        EngineHost.Run(0.5f);
        PrintShop();
        Console.WriteLine("Tap: unlock the Shotgun");
        // This first tap comes before the 500-coin reward; the same tap after the reward is the
        // comparison.
        Menu.weaponTiles[1].TryUpgradeWeapon();
        Console.WriteLine("Tap: the free upgrade of the Pistol");
        Menu.freeTile.TryUpgradeWeapon();
        EngineHost.Run(0.5f);
        PrintShop();

        Console.WriteLine("== Daily reward");
        var prize = new WheelOfFortunePrize { prize = 500, currency = CurrencyInGame.Coin };
        // The reward is prepared by hand: prize, then state Active, then SetButtonProperties
        // refreshes the texts printed next.
        Menu.dailyReward.Prize = prize;
        Menu.dailyReward.state = DailyRewardState.Active;
        Menu.dailyReward.SetButtonProperties();
        Console.WriteLine($"Entry: {Menu.dailyReward.dayText.text}, prize {Menu.dailyReward.prizeAmountText.text} {prize.currency}, pressable {Menu.dailyReward.button.interactable}");
        Console.WriteLine("Tap: claim (as the reward screen does)");
        // The claim calls CoinChange directly, passing the reward button's position.
        GameProgress.instance.CoinChange(prize.prize, prize.currency, Menu.dailyReward.transform.position, CurrencyFlowType.Earn, CurrencySource.Reward);
        // After 0.1 seconds the active coins are counted as flying; after 3 more seconds the
        // inactive ones are counted as landed.
        EngineHost.Run(0.1f);
        Console.WriteLine($"Coins fly in: {Menu.coins.Count(c => c.gameObject.activeSelf)} of {Menu.coins.Length}");
        EngineHost.Run(3);
        Console.WriteLine($"Coins landed: {Menu.coins.Count(c => !c.gameObject.activeSelf)} of {Menu.coins.Length}");
        PrintCounters();

        Console.WriteLine("== Shop again");
        Console.WriteLine("Tap: unlock the Shotgun");
        Menu.weaponTiles[1].TryUpgradeWeapon();
        Console.WriteLine("Tap: buy Sarge");
        TapCharacter(1);
        EngineHost.Run(0.5f);
        PrintCounters();
        PrintShop();
        Console.WriteLine("Selected character: " + GameManager.instance.player.JsonProperties.name);
        // Going home lets the home badge be read with the shop closed.
        Menu.stateMachine.HomeButton_Action();
        Console.WriteLine($"Home: badge {On(Menu.homeBadge)}, shop open {On(Menu.shopPanel)}");

        Console.WriteLine("== Levels");
        Menu.levelsPanel.SetActive(true);
        // One Step after opening the panel, before the buttons are read.
        EngineHost.Step();
        PrintLevels();
        Console.WriteLine($"Coins before the level: {GameProgress.instance.AllData.Coin}");
        Console.WriteLine("Tap: level 1");
        Menu.levelButtons[0].LoadLevel();
        PlayLevel();

        Console.WriteLine("== Restart");
        // A second Setup rebuilds the assets and scenes; Menu and Level then refer to the new
        // build.
        GameSetup.Setup();
        SceneManager.LoadScene("MainMenu");
        EngineHost.Run(1);
        PrintCounters();
        Console.WriteLine("Selected character: " + GameManager.instance.player.JsonProperties.name);
        Menu.shopPanel.SetActive(true);
        EngineHost.Run(0.5f);
        PrintShop();
        Menu.stateMachine.HomeButton_Action();
        Menu.levelsPanel.SetActive(true);
        EngineHost.Step();
        Console.WriteLine($"Levels: stars {Menu.starText.text}");
        PrintLevels();

        Console.WriteLine($"Video ads shown: {UnityEngine.Monetization.ShowAdPlacementContent.shownCount}, errors: {EngineHost.Errors.Count}");
        // The exit code is 0 with no recorded errors and 1 otherwise.
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// Once a game-over handler sets won, every fight loop stops; heldFrames keeps counting across
    /// Fight calls, so the hold and release rhythm carries on between them.
    /// </summary>
    static bool won;
    static int kills, rounds, hits, explosions, heldFrames;
    /// <summary>
    /// The distance of each pooled bullet from the player on the last frame, or float.MaxValue
    /// while the bullet was inactive.
    /// </summary>
    static readonly Dictionary<GameObject, float> flight = new Dictionary<GameObject, float>();

    static void PlayLevel()
    {
        EngineHost.Step();
        Console.WriteLine($"== Level: scene {SceneManager.GetActiveScene().name}, world {LevelManager.instance.WorldIndex}, level {LevelManager.instance.LevelIndex}");
        // First throws if no map is active.
        var map = Level.maps.First(m => m.gameObject.activeSelf);
        var bounds = Level.cameraBounds;
        Console.WriteLine($"Map {map.name}, player at {Level.player.transform.position}, camera bounds x {bounds.LeftBoundary}..{bounds.RightBoundary}, y {bounds.BottomBoundary}..{bounds.TopBoundary}");
        Console.WriteLine($"Weapon {GameManager.instance.activeWeapon.weapon.JsonProperties.name}, a shot each {GameManager.instance.activeWeapon.shootInterval} s, health pickups heal up to {GameManager.instance.player.maxHealth}");

        // Kept in locals so these four can be removed at the end; the handlers added in Main stay.
        System.Action<bool> onGameOver = w => won = w;
        System.Action<EnemyController> onDied = e => kills++;
        System.Action<Transform, float, Vector3> onShot = (e, d, f) => hits++;
        System.Action<float, float, Vector3, float> onExplode = (d, r, p, f) => explosions++;
        EventManager.OnGameOver += onGameOver;
        EventManager.OnEnemyDied += onDied;
        EventManager.OnEnemyShot += onShot;
        EventManager.OnAreaExplode += onExplode;

        Console.WriteLine("Hold the touch on the nearest enemy, letting go now and then");
        Fight(8);
        Status();
        Console.WriteLine("Walk onto the fire ammo");
        WalkOnto(Level.ammo.transform);
        Console.WriteLine($"Bullet in use: {GameManager.instance.activeWeapon.bullets[GameManager.instance.activeBulletIndex].name}");
        Fight(4);
        Status();

        // At most 24 passes, t = 0 to 115, ending early once won; t counts passes, not game time.
        for (float t = 0; t < 120 && !won; t += 5)
        {
            // Walk onto the nearest pickup that lies on the map, as a player would.
            var pickup = UnityEngine.Object.FindObjectsOfType<CollectibleClass>()
                .OrderBy(p => (p.transform.position - Level.player.transform.position).sqrMagnitude).FirstOrDefault();
            // FirstOrDefault gives null when no pickup is left.
            if (pickup != null)
            {
                // Replace drops "(Clone)" from the names of spawned copies.
                Console.WriteLine($"{Time.time,5:F1} s  walk onto {pickup.name.Replace("(Clone)", "")}");
                WalkOnto(pickup.transform);
            }
            Fight(5);
            Status();
        }
        // Lets go and runs five more seconds so results still in progress land before the totals
        // print.
        EngineHost.Release();
        EngineHost.Run(5);
        Console.WriteLine($"End: rounds fired {rounds}, hits {hits}, explosions {explosions}, killed {kills}, score {Level.scoreText.text}, progress {Level.progress.value:P0}, stars {Level.starAnims.Count(s => s.gameObject.activeSelf)}, won {won}");
        EventManager.OnGameOver -= onGameOver;
        EventManager.OnEnemyDied -= onDied;
        EventManager.OnEnemyShot -= onShot;
        EventManager.OnAreaExplode -= onExplode;
    }

    /// <summary>Holds the touch toward the nearest enemy for two seconds, lets go for half a second, and so on.</summary>
    static void Fight(float seconds)
    {
        // Steps one FrameTime at a time; the 1e-4 margin keeps rounding in the float sum from
        // adding one extra frame at the end.
        for (float t = 0; t < seconds - 1e-4f && !won; t += EngineHost.FrameTime)
        {
            Vector3 player = Level.player.transform.position;
            // Squared distance gives the same order as distance without a square root.
            GameObject target = Level.spawner.enemyControllers.Keys.Where(g => g.activeInHierarchy)
                .OrderBy(g => (g.transform.position - player).sqrMagnitude).FirstOrDefault();
            // Before the increment, heldFrames % 75 < 60 holds for 60 frames and releases for 15,
            // then repeats; with no target the counter does not advance.
            bool held = target != null && heldFrames++ % 75 < 60;
            if (held)
                EngineHost.Touch(player + (target.transform.position - player).normalized * 2);
            else
                EngineHost.Release();
            EngineHost.Step();
            CountRounds();
            // Frame 1 is the first hold (counter 0 before the increment) and frame 61 the first
            // release (counter 60); later cycles are not printed.
            if (heldFrames == 1 || heldFrames == 61)
                Console.WriteLine($"{Time.time,5:F1} s  {(held ? "touch toward " + target.transform.position : "let go")}: player faces {Level.player.transform.rotation * Vector3.up}, "
                    + $"shot sound {AudioManager.instance.weaponShootFXSources_GO.GetComponent<AudioSource>().isPlaying}, end shot {AudioManager.instance.lastShotFXSource.isPlaying}");
        }
    }

    /// <summary>A round is fired when it is in flight and nearer the player than a frame ago (or was in the pool);
    /// turret rounds, which the player also fires while the turret is on, are not counted.</summary>
    static void CountRounds()
    {
        Bullet turretRound = GameManager.instance.belTufTufuBulletController.bullet;
        // A bullet that goes from inactive (MaxValue) to 0.5 away counts once; as it flies off, at
        // 0.9 and then 1.3, it is not counted again.
        foreach (GameObject bullet in GameManager.instance.bulletList)
        {
            float distance = bullet.activeSelf ? (bullet.transform.position - Level.player.transform.position).magnitude : float.MaxValue;
            if (bullet.activeSelf && (!flight.TryGetValue(bullet, out float before) || distance < before) && bullet.GetComponent<BulletController>().bullet != turretRound)
                rounds++;
            flight[bullet] = distance;
        }
    }

    /// <summary>
    /// Releases the touch and moves the player onto the pickup for one Step so its trigger can act,
    /// then moves the player back.
    /// </summary>
    static void WalkOnto(Transform pickup)
    {
        Vector3 start = Level.player.transform.position;
        EngineHost.Release();
        Level.player.transform.position = pickup.position;
        EngineHost.Step();
        // Putting the player back means fights always go on from the same spot.
        Level.player.transform.position = start;
    }

    /// <summary>
    /// Prints the wave, the live enemy count from Alive and the running totals.
    /// </summary>
    static void Status() => Console.WriteLine($"{Time.time,5:F1} s  wave {EnemySpawner.ActiveWaveIndex}, enemies on screen {Alive()}, rounds fired {rounds}, hits {hits}, explosions {explosions}, killed {kills}, score {Level.scoreText.text} {Level.multiplierText.text}, progress {Level.progress.value:P0}");

    /// <summary>What the UI's Toggle does on a tap: the tapped tile on, the others off, then its action.</summary>
    static void TapCharacter(int index)
    {
        foreach (var tile in Menu.characterTiles)
            tile.toggle.isOn = tile == Menu.characterTiles[index];
        Menu.characterTiles[index].BuyOrSelect();
    }

    /// <summary>
    /// Counts the spawner's enemy objects that are active in the hierarchy.
    /// </summary>
    static int Alive() => Level.spawner.enemyControllers.Keys.Count(g => g.activeInHierarchy);

    static void PrintCounters() => Console.WriteLine($"Coins {Menu.coinText.text}, gems {Menu.gemText.text}");

    static void PrintShop()
    {
        // The free tile prints only while it is active.
        if (Menu.freeTile.gameObject.activeSelf)
            Console.WriteLine($"  {Menu.freeTile.weaponNameTextUpgrade.text,-8} {Menu.freeTile.levelText.text}, price {Menu.freeTile.upgradePriceText.text}");
        foreach (var tile in Menu.weaponTiles.Where(t => t.gameObject.activeSelf))
        {
            // A visible locked panel comes first, then maxed, then the upgrade price.
            string state = tile.lockedPanel.activeSelf ? "locked, unlock " + tile.unlockPriceText.text
                : tile.maxedOut.activeSelf ? "maxed" : "upgrade " + tile.upgradePriceText.text;
            Console.WriteLine($"  {tile.weaponNameTextUpgrade.text,-8} {tile.levelText.text}, {state}, badge {On(tile.warning)}");
        }
        foreach (var tile in Menu.characterTiles)
        {
            // A character counts as owned whenever its lock panel is hidden.
            string state = tile.lockPanel.activeSelf ? "locked, price " + tile.priceText.text : "owned";
            Console.WriteLine($"  {tile.unlockedNameText.text,-8} {state}, selected {tile.toggle.isOn}, badge {On(tile.warning)}");
        }
    }

    static void PrintLevels()
    {
        foreach (var button in Menu.levelButtons)
            Console.WriteLine($"  {button.name}: {(button.lock_GO.activeSelf ? "locked" : $"open, number {button.levelNoText.text}, stars {button.starImages.Count(i => i.sprite == LevelManager.instance.litStarSprite)}")}");
        Console.WriteLine($"  Endless: {(Menu.endlessButton.lock_GO.activeSelf ? "locked" : "open")}");
    }

    /// <summary>
    /// Uses activeInHierarchy, so a child of an inactive panel reads off.
    /// </summary>
    static string On(GameObject g) => g.activeInHierarchy ? "on" : "off";
}
