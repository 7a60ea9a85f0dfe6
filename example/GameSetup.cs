/*
 * Builds in code the assets and the two scenes the game needs, so it can run without the editor.
 * Setup resets the engine and seeds the random generator. It then fills a fresh Database with two
 * weapons, two characters and one world of four levels, and makes the bullet, effect and pickup
 * prefabs, which it keeps in static fields. Last, it hands BuildMenu and BuildLevel to EngineHost
 * under their scene names. The builders read those statics, so Setup must run before either scene
 * is built. Each builder stores its scene's key objects in menu or level, and small helpers at the
 * end create every object, blank sprite and silent clip.
 */
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The host's part that the editor's assets and scenes play in a real build: the Database with its
/// weapons, characters and world, the prefabs, and the "MainMenu" and game scenes with the objects,
/// names and tags that the scripts look up. Blank sprites and silent clips stand for art and sound.
/// No game logic lives here: it only builds.
/// </summary>
public static class GameSetup
{
    /// <summary>
    /// Used both as the world asset's sceneName and as the name BuildLevel is registered under, so
    /// the two always match.
    /// </summary>
    public const string GameScene = "World1";
    /// <summary>
    /// Replaced by a new instance on every Setup call; BuildLevel reads weapons[0] from it
    /// directly, so the weapon order set in Setup matters.
    /// </summary>
    public static Database database;
    /// <summary>The objects a player taps and reads in the last MainMenu and game scene built.</summary>
    public static MenuScene menu;
    /// <summary>
    /// Set by BuildLevel and replaced with a new holder on each build, like menu.
    /// </summary>
    public static LevelScene level;

    /// <summary>
    /// A plain holder filled by BuildMenu; it only keeps references to components that live in the
    /// scene.
    /// </summary>
    public class MenuScene
    {
        public StateMachine_MainMenu stateMachine;
        /// <summary>
        /// The three badge objects here are the same ones given to the AvailableItemManager in
        /// BuildMenu, so reading them shows the state that manager's objects are in.
        /// </summary>
        public GameObject shopPanel, levelsPanel, wheelPanel, homeBadge, weaponBadge, characterBadge, bannerPanel;
        public ShopWeaponButton_FREE freeTile;
        /// <summary>
        /// Two paid tiles, in the order they were built under the weapon shop's content.
        /// </summary>
        public ShopWeaponButton[] weaponTiles;
        public ShopCharacterButton[] characterTiles;
        /// <summary>
        /// Three buttons, while the world built in Setup holds four levels, the last one flagged
        /// endless.
        /// </summary>
        public LevelButton[] levelButtons;
        public EndlessLevelButton endlessButton;
        public Text coinText, gemText, starText;
        public DailyRewardButton dailyReward;
        public BackToMainMenuFromWheelSpin wheelBack;
        public SnapScrollSlider snapScroll;
        /// <summary>
        /// Four coin objects that sit under the coin burst; Program reads their active state to
        /// follow the reward animation.
        /// </summary>
        public CoinAnimation[] coins;
    }

    public class LevelScene
    {
        /// <summary>
        /// The shield and razor blade start inactive, and the turret is switched off right after it
        /// is made.
        /// </summary>
        public GameObject player, shield, razorBlade, ammo;
        public BelTufTufuController turret;
        public EnemySpawner spawner;
        /// <summary>
        /// Three maps placed 40 units apart along x; see Map.
        /// </summary>
        public List<MapController> maps;
        public Text scoreText, multiplierText, gemText, waveNoText;
        public Slider progress;
        public List<Transform> starAnims;
        public ProCamera2DNumericBoundaries cameraBounds;
    }

    /// <summary>
    /// Made in each Setup call and shared by the scene builders; the two icons go into both the
    /// currency dictionary and the coin burst.
    /// </summary>
    static Sprite coinIcon, gemIcon;
    /// <summary>
    /// poolBullet is the template for the level's bullet pool; turretBullet goes to both the
    /// GameManager and the turret.
    /// </summary>
    static BulletController poolBullet, turretBullet;
    static GameObject explosion, blood, moneyShower;
    /// <summary>
    /// The six power-up pickups, handed as one list to the level's power-up manager.
    /// </summary>
    static List<CollectibleClass> specialPowerUps;

    /// <summary>Resets the engine, then makes the assets and prefabs and registers both scenes.</summary>
    public static void Setup()
    {
        // Comes before anything is created, so a second Setup starts again from the reset instead
        // of adding to what the first call made.
        EngineHost.Reset();
        // A fixed seed makes Unity's random sequence the same on every run, so the printed
        // play-through repeats.
        Random.InitState(7);
        coinIcon = Art("Coin Icon");
        gemIcon = Art("Gem Icon");

        database = ScriptableObject.CreateInstance<Database>();
        // Arguments are speed, damage and push force: the pistol round flies at 12, deals 1 and
        // pushes 3.
        var pistolRound = BulletPrefab("Pistol Round", 12, 1, 3);
        var fireRound = BulletPrefab("Fire Round", 12, 1, 3);
        // Only the fire round does area damage: a radius of 2 with an explosion effect and its own
        // one-second sound.
        fireRound.bullet.isAreaDamage = true;
        fireRound.bullet.areaDamage.areaRadius = 2;
        fireRound.bullet.areaDamage.showExplosionEffect = true;
        fireRound.bullet.areaDamage.explodeSFX = Sound("Explosion", 1);
        var homingShell = BulletPrefab("Homing Shell", 8, 3, 5);
        // These three settings are private serialized fields, so they go through Set's reflection;
        // a field name that does not exist makes GetField return null and the SetValue call throw.
        Set(homingShell.bullet.bulletSpecialEffectProperties, "isProjectile", true);
        Set(homingShell.bullet.bulletSpecialEffectProperties, "searchInterval", 0.2f);
        Set(homingShell.bullet.bulletSpecialEffectProperties, "projectileRotationSpeed", 10f);
        // Arguments are id, name, level, damage, shot interval, dual, bullets, then one upgrade
        // price per extra number; the pistol gets three coin upgrades priced 0, 100 and 250. The
        // order of the bullets array matters, since BuildLevel takes index 1 as the fire round.
        database.weapons.Add(WeaponAsset(0, "Pistol", 0, 1, 0.3f, false, new[] { pistolRound, fireRound }, 0, 100, 250));
        database.weapons.Add(WeaponAsset(1, "Shotgun", -1, 3, 0.6f, true, new[] { BulletPrefab("Shell", 10, 2, 5), homingShell }, 200, 400));
        // weaponUpgradesOnLevel[1] is the shotgun's second upgrade, made by WeaponAsset at 400
        // coins and changed here to 5 gems.
        database.weapons[1].weaponUpgradesOnLevel[1].currency = CurrencyInGame.Gem;
        database.weapons[1].weaponUpgradesOnLevel[1].price = 5;
        // Arguments are id, name, isUnlocked, price and max health: Rookie gets isUnlocked 1 and
        // price 0, Sarge gets 0 and 150 coins.
        database.allCharacters.Add(CharacterAsset(0, "Rookie", 1, 0, 100));
        database.allCharacters.Add(CharacterAsset(1, "Sarge", 0, 150, 150));

        // Max health 3, 12 and 25; each call makes its own prefab, tagged Enemy.
        var minion = Enemy("Minion", EnemyType.Minion, 3);
        var miniBoss = Enemy("Mini Boss", EnemyType.MiniBoss, 12);
        var boss = Enemy("Boss", EnemyType.Boss, 25);
        var world = ScriptableObject.CreateInstance<World_SO>();
        world.name = "City";
        world.sceneName = GameScene;
        world.banner = Art("City Banner");
        world.zombieDieSFXs.Add(Sound("Zombie Die 1", 0.5f));
        world.zombieDieSFXs.Add(Sound("Zombie Die 2", 0.5f));
        // Each pass makes a new level with four new Wave objects built alike; only index 3 gets
        // isLevelEndless.
        for (int i = 0; i < 4; i++)
        {
            var level = ScriptableObject.CreateInstance<Level_SO>();
            level.isLevelEndless = i == 3;
            // Minion counts go 0, 6, 8, 10; the second wave adds the mini boss at rate 0.5, the
            // third the boss at 0.5, the fourth both at 0.3 and 0.8.
            level.waves = new[]
            {
                Wave(0, minion, null, null),
                Wave(6, minion, Boss(miniBoss, 0.5f), null),
                Wave(8, minion, null, Boss(boss, 0.5f)),
                Wave(10, minion, Boss(miniBoss, 0.3f), Boss(boss, 0.8f)),
            };
            world.levels.Add(level);
        }
        database.worlds.Add(world);

        // A prefab of its own, separate from every weapon's rounds, used as the template for the
        // level's bullet pool.
        poolBullet = BulletPrefab("Bullet", 12, 1, 3);
        turretBullet = BulletPrefab("Turret Round", 10, 2, 2);
        // Bare prefabs with no components; BuildLevel hands them to the GameManager as pool items.
        explosion = EngineHost.MakePrefab("Explosion");
        blood = EngineHost.MakePrefab("Blood");
        moneyShower = EngineHost.MakePrefab("Money Shower");
        // The money shower gets a text and a gem icon child; the in-game coin manager receives
        // this prefab.
        var shower = moneyShower.AddComponent<MoneyShower>();
        shower.moneyText = Add<Text>("Money Text", moneyShower.transform);
        shower.gemIcon = Go("Gem Icon", moneyShower.transform);

        // The last argument is the spawn chance; the six chances are 10, 5, 5, 20, 40 and 5.
        var health = Pickup<CollectibleSpecialHealth>("Health", SpecialPowerUpType.Health, 10);
        var shield = Pickup<CollectibleSpecialShield>("Shield", SpecialPowerUpType.Shield, 5);
        // Shield and razor blade last 4 seconds, the turret 5 seconds with a shot interval of 0.5.
        shield.seconds = 4;
        var razor = Pickup<CollectibleSpecialRazorBlade>("Razor Blade", SpecialPowerUpType.RazorBlade, 5);
        razor.seconds = 4;
        var turret = Pickup<CollectibleSpecialBelTufTufu>("BelTufTufu", SpecialPowerUpType.BelTufTufu, 20);
        turret.seconds = 5;
        turret.shootInterval = 0.5f;
        var nuke = Pickup<CollectibleSpecialNuke>("Nuke", SpecialPowerUpType.Nuke, 40);
        nuke.damageToAllEnemies = 100;
        // Time slow uses a factor of 0.5 for 2 seconds.
        var slow = Pickup<CollectibleSpecialSlowTime>("Slow Time", SpecialPowerUpType.SlowTime, 5);
        slow.timeSlowFactor = 0.5f;
        slow.durationSeconds = 2;
        // The order here is the order the power-up manager receives.
        specialPowerUps = new List<CollectibleClass> { health, shield, razor, turret, nuke, slow };

        // Registered only after every static the builders read has been set.
        EngineHost.RegisterScene("MainMenu", BuildMenu);
        EngineHost.RegisterScene(GameScene, BuildLevel);
    }

    // ---- scenes ----

    static void BuildMenu()
    {
        // Each build replaces menu with a new holder, so nothing from an earlier menu build is
        // kept in it.
        var m = menu = new MenuScene();
        // The manager objects are created first, each as its own root object with no parent.
        Add<GameProgress>("Game Progress");
        var levelManager = Add<LevelManager>("Level Manager");
        levelManager.litStarSprite = Art("Lit Star");
        levelManager.unlitStarSprite = Art("Unlit Star");
        BuildAudio();
        Add<AdsManager>("Ads Manager");
        Add<GooglePlayManager>("Google Play Manager");
        Add<GameManager>("Game Manager");
        var constants = Add<GameConstants>("Game Constants");
        // The same sprites also go to the coin burst near the end of this method.
        constants.currencyIconDict[CurrencyInGame.Coin] = coinIcon;
        constants.currencyIconDict[CurrencyInGame.Gem] = gemIcon;
        // Created here, but its panels are wired only at the end of the method, once they exist.
        m.stateMachine = Add<StateMachine_MainMenu>("Menu State Machine");

        Transform canvas = Go("Canvas").transform;
        // The canvas is 1080 by 1920; the main panel below is 150 shorter (1920 - 1770), and the
        // banner manager gets its RectTransform.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Transform main = Go("Main Panel", canvas).transform;
        main.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1770);
        Add<BannerManager>("Banner Manager", canvas).mainPanelRectTransform = main.GetComponent<RectTransform>();
        m.bannerPanel = Go("Banner Panel", canvas);
        // The tag marks the banner panel; BuildLevel tags its own banner panel the same way.
        m.bannerPanel.tag = "BannerPanel";

        // Path creates Score Panel and then Top Panel under main, reusing any that already exist.
        Transform top = Path(main, "Score Panel/Top Panel");
        var stars = Add<TopMenuStarManager>("Star Panel", top);
        // The chained assignment gives the star manager and the menu holder the same Text, so both
        // point at one object; the coin and gem texts below work the same way.
        m.starText = stars.starText = Add<Text>("Star Text", stars.transform);
        var coinPanel = Add<CoinManager>("Coin Panel", top);
        // Raised 4 units inside the top panel; the coin burst later uses this transform as the
        // target for both coins and gems.
        coinPanel.transform.localPosition = new Vector3(0, 4, 0);
        m.coinText = coinPanel.coinText = Add<Text>("Coin Text", coinPanel.transform);
        m.gemText = coinPanel.gemText = Add<Text>("Gem Text", coinPanel.transform);

        Transform home = Go("Home Panel", main).transform;
        // The home badge is a child of a Shop Button inside the home panel.
        m.homeBadge = Go("Badge", Go("Shop Button", home).transform);
        m.shopPanel = Go("Shop Panel", main);
        m.weaponBadge = Go("Weapons Badge", m.shopPanel.transform);
        m.characterBadge = Go("Characters Badge", m.shopPanel.transform);
        var badges = Add<AvailableItemManager>("Badges", main);
        badges.warningImageOnHomePage = m.homeBadge;
        badges.warningImageWeaponOnShopPage = m.weaponBadge;
        badges.warningImageCharacterOnShopPage = m.characterBadge;

        var weaponShop = Add<ShopWeaponController>("Weapon Shop", m.shopPanel.transform);
        // The ScrollRect sits on the same object as the shop controller.
        weaponShop.gameObject.AddComponent<ScrollRect>();
        weaponShop.focuser = Go("Focuser", weaponShop.transform);
        weaponShop.availableItemManager = badges;
        Transform weaponContent = Path(weaponShop.transform, "Content Mask/Content");
        // Only the free tile gets its own Canvas and GraphicRaycaster.
        m.freeTile = WeaponTile<ShopWeaponButton_FREE>("Free Upgrade Tile", weaponContent);
        m.freeTile.gameObject.AddComponent<Canvas>();
        m.freeTile.gameObject.AddComponent<GraphicRaycaster>();
        // Both paid tiles share the content object that already holds the free tile.
        m.weaponTiles = new[] { WeaponTile<ShopWeaponButton>("Weapon Tile 1", weaponContent), WeaponTile<ShopWeaponButton>("Weapon Tile 2", weaponContent) };

        var characterShop = Add<ShopCharacterController>("Character Shop", m.shopPanel.transform);
        characterShop.availableItemManager = badges;
        Transform characterContent = Path(characterShop.transform, "Content Mask/Content");
        // Character tiles use a Toggle instead of a Button; see CharacterTile.
        m.characterTiles = new[] { CharacterTile("Character Tile 1", characterContent), CharacterTile("Character Tile 2", characterContent) };

        m.levelsPanel = Go("Levels Panel", main);
        var world = Add<LevelContainer>("World 1", m.levelsPanel.transform);
        world.banner = Add<Image>("Banner", world.transform);
        world.worldName = Add<Text>("World Name", world.transform);
        // Path makes World Page and, under it, Level Grid Panel; the endless button below finds
        // World Page by name.
        Transform grid = Path(world.transform, "World Page/Level Grid Panel");
        m.levelButtons = new LevelButton[3];
        for (int i = 0; i < 3; i++)
        {
            // Index 0 to 2 gives the names Level 1 to Level 3.
            var button = m.levelButtons[i] = Add<LevelButton>("Level " + (i + 1), grid);
            Transform starRow = Go("Stars", button.transform).transform;
            // Three star images per button; Program counts the ones showing the lit sprite.
            button.starImages = new[] { Add<Image>("Star 1", starRow), Add<Image>("Star 2", starRow), Add<Image>("Star 3", starRow) };
            button.lock_GO = Go("Lock", button.transform);
            button.levelNoText = Add<Text>("Number", button.transform);
            button.button = button.gameObject.AddComponent<Button>();
        }
        // Must come after the Path call above: if Find returned null, Go would skip SetParent and
        // the button would end up at the scene root.
        m.endlessButton = Add<EndlessLevelButton>("Endless Level Button", world.transform.Find("World Page"));
        m.endlessButton.lock_GO = Go("Lock", m.endlessButton.transform);
        m.endlessButton.button = m.endlessButton.gameObject.AddComponent<Button>();
        m.endlessButton.starsToUnlock = 3;
        var scroll = Add<ScrollRect>("Level Scroll", m.levelsPanel.transform);
        scroll.content = Go("Content", scroll.transform).GetComponent<RectTransform>();
        // The content is anchored up to x 3 and moved 500 units left before the snap slider is
        // added to the scroll object.
        scroll.content.anchorMax = new Vector2(3, 1);
        scroll.content.anchoredPosition = new Vector2(-500, 0);
        m.snapScroll = scroll.gameObject.AddComponent<SnapScrollSlider>();

        m.wheelPanel = Go("Wheel Panel", main);
        m.wheelBack = Add<BackToMainMenuFromWheelSpin>("Back Button", m.wheelPanel.transform);
        m.wheelBack.nonInterractibleWeapon = Go("Display Weapon", m.wheelPanel.transform);
        // The back button gets the menu's single state machine.
        m.wheelBack.stateMachine = m.stateMachine;

        GameObject dailyPanel = Go("Daily Reward Panel", main);
        var day = m.dailyReward = Add<DailyRewardButton>("Day 1", dailyPanel.transform);
        day.gameObject.AddComponent<Button>();
        day.dayText = Add<Text>("Day Text", day.transform);
        day.prizeAmountText = Add<Text>("Prize Text", day.transform);
        day.currencyIcon = Add<Image>("Currency Icon", day.transform);
        // One child panel per state, named from the enum value: Active Panel, ClaimedBack Panel
        // and WantMore Panel.
        foreach (var state in new[] { DailyRewardState.Active, DailyRewardState.ClaimedBack, DailyRewardState.WantMore })
            day.dailyRewardStatePanelsDict[state] = Go(state + " Panel", day.transform);

        var burst = Add<CoinAnimationManager>("Coin Animation", canvas);
        // Coins and gems both fly to the same coin panel.
        burst.coinTarget = coinPanel.transform;
        burst.gemTarget = coinPanel.transform;
        burst.coinSprite = coinIcon;
        burst.gemSprite = gemIcon;
        Transform coins = Go("Coins", burst.transform).transform;
        Transform burstCenter = Go("Burst Center", coins).transform;
        burstCenter.localPosition = new Vector3(0, -1, 0);
        // Four coins, spaced by i - 1.5 at x -1.5, -0.5, 0.5 and 1.5, centred on the burst centre,
        // which sits one unit below them.
        m.coins = new CoinAnimation[4];
        for (int i = 0; i < m.coins.Length; i++)
        {
            var coin = m.coins[i] = Add<CoinAnimation>("Coin " + (i + 1), coins);
            coin.transform.localPosition = new Vector3(i - 1.5f, 0, 0);
            coin.gameObject.AddComponent<Rigidbody2D>();
            coin.gameObject.AddComponent<Image>();
            coin.explosPos = burstCenter;
        }

        // Wired last because these panels are created above; the home panel is kept apart from the
        // four others.
        m.stateMachine.homePanel = home.gameObject;
        m.stateMachine.otherPanels = new[] { m.shopPanel, m.levelsPanel, m.wheelPanel, dailyPanel };
        m.stateMachine.levelContainers = new[] { world };
        m.stateMachine.availableItemManager = badges;
    }

    static void BuildAudio()
    {
        // Called only from BuildMenu, so the AudioManager lives in the menu scene.
        var audio = Add<AudioManager>("Audio Manager");
        Transform t = audio.transform;
        // Sources puts several AudioSources on one child object; taking [0].gameObject hands the
        // manager the object that holds all four.
        audio.weaponShootFXSources_GO = Sources("Weapon Shoot FX", t, 4)[0].gameObject;
        audio.zombieFXSources_GO = Sources("Zombie FX", t, 3)[0].gameObject;
        Sources("Zombie Hit FX", t, 3);
        Sources("CoinCollect", t, 3);
        audio.firstShotFXSource = Sources("First Shot FX", t, 1)[0];
        audio.lastShotFXSource = Sources("Last Shot FX", t, 1)[0];
        audio.reloadFXSource = Sources("Reload FX", t, 1)[0];
        // The same AudioSource goes into both music fields.
        audio.musicSource = audio.musicAudioSource = Sources("Music", t, 1)[0];
        audio.menuSFXSource = Sources("Menu FX", t, 1)[0];
        audio.explosionSource = Sources("Explosion FX", t, 1)[0];
        audio.ambianceSource = Sources("Ambiance FX", t, 1)[0];
        audio.powerUpSource = Sources("PowerUp FX", t, 1)[0];
        audio.zombieHitClip = Sound("Zombie Hit", 0.3f);
        audio.starAC = Sound("Star", 0.5f);
        audio.buttonClick = Sound("Button Click", 0.2f);
        audio.getDailyReward = Sound("Daily Reward", 1);
        audio.unlockCharacter = Sound("Unlock Character", 1);
        audio.gem = Sound("Gem", 0.5f);
        audio.coinCollects = new[] { Sound("Coin 1", 0.3f), Sound("Coin 2", 0.3f) };
        // The three mixers are bare instances with a name only.
        audio.musicMixer = new AudioMixer { name = "Music" };
        audio.effectMixer = new AudioMixer { name = "Effects" };
        audio.voiceMixer = new AudioMixer { name = "Voice" };
        // Music clips are 60 seconds long, so Sound makes 60 * 44100 = 2,646,000 samples each.
        audio.menuMusic = Sound("Menu Music", 60);
        audio.gameMusicClipArray = new[] { Sound("Game Music 1", 60), Sound("Game Music 2", 60), Sound("Game Music 3", 60) };
    }

    static void BuildLevel()
    {
        // Each build replaces level with a new holder.
        var l = level = new LevelScene();
        var camera = Go("Main Camera");
        // Camera.main looks for a camera by this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        l.cameraBounds = camera.AddComponent<ProCamera2DNumericBoundaries>();
        var effects = camera.AddComponent<CameraEffectsManager>();

        var managers = Go("Game Manager");
        // The ObjectPooler and the GameManager share one object.
        managers.AddComponent<ObjectPooler>();
        var gameManager = managers.AddComponent<GameManager>();
        // A pool of 20 bullets with isExtendable set; explosions and blood get 5 each.
        gameManager.bulletPoolObj = new PoolItem { poolObject = poolBullet.gameObject, amount = 20 };
        gameManager.isExtendable = true;
        gameManager.explosionPoolObj = new PoolItem { poolObject = explosion, amount = 5 };
        gameManager.bloodHitPoolObj = new PoolItem { poolObject = blood, amount = 5 };
        gameManager.belTufTufuBulletController = turretBullet;

        // The player object is shared by the holder and the GameManager, and is tagged Player.
        l.player = gameManager.PlayerGO = Go("Player");
        l.player.tag = "Player";
        l.player.AddComponent<BoxCollider2D>();
        var character = gameManager.characterController = l.player.AddComponent<CharacterManager>();
        // Passing active false makes the shield and the razor blade start inactive.
        l.shield = character.shield = Go("Shield", l.player.transform, false);
        l.razorBlade = character.razorBlade = Go("Razor Blade", l.player.transform, false);
        // Add always creates an active object, so the turret is switched off on the next line.
        l.turret = character.belTufTufu = Add<BelTufTufuController>("BelTufTufu", l.player.transform);
        l.turret.gameObject.SetActive(false);
        l.turret.rotationSpeed = 45;
        l.turret.bullets = turretBullet;
        l.turret.colliderObj = Go("BelTufTufu Collider", l.player.transform, false);
        // Eight guns turned 45 degrees apart, from 0 to 315, a full circle.
        for (int i = 0; i < 8; i++)
            Go("Gun " + (i + 1), l.turret.transform).transform.localRotation = Quaternion.Euler(0, 0, 45 * i);

        // Enemies, Special Power Ups, Bunkers and Map Manager are root objects; the map manager
        // gets references to the other three.
        l.spawner = Add<EnemySpawner>("Enemies");
        l.spawner.nukeEffect = Art("Nuke Effect");
        var powerUps = Add<SpecialPowerUpManager>("Special Power Ups");
        // At most 3 power-ups on the scene at once, with a spawn interval of 1.5; bunkers use 5.
        powerUps.maxSpawnedObjectOnScene = 3;
        powerUps.spawnInterval = 1.5f;
        powerUps.allSpecialPowerUps = specialPowerUps;
        var bunkers = Add<PowerUpSpawner>("Bunkers");
        bunkers.spawnInterval = 5;
        var mapManager = Add<MapManager>("Map Manager");
        mapManager.specialPowerUpManager = powerUps;
        mapManager.enemySpawner = l.spawner;
        mapManager.bunkerSpawner = bunkers;
        // Maps at x 0, 40 and 80: with 24-wide camera bounds this leaves 16 units between
        // neighbouring maps.
        l.maps = mapManager.mapControllerList = new List<MapController> { Map("Map 1", 0), Map("Map 2", 40), Map("Map 3", 80) };

        // A bullet pickup lying on the map: it swaps the pistol's round for the fire round.
        l.ammo = Go("Fire Ammo");
        l.ammo.transform.position = new Vector3(2, -2, 0);
        l.ammo.AddComponent<BoxCollider2D>().isTrigger = true;
        // weapons[0] is the pistol and bullets[1] is its fire round, the second bullet passed to
        // WeaponAsset, so this depends on that order.
        l.ammo.AddComponent<CollectibleBullet>().bulletController = database.weapons[0].weaponController.bullets[1];

        Transform canvas = Go("Canvas").transform;
        effects.flashImage = Add<Image>("Flash", canvas);
        // The same tag as the menu's banner panel.
        Go("Banner Panel", canvas).tag = "BannerPanel";
        var score = Add<CoinManager_InGame>("Score Panel", canvas);
        l.scoreText = Add<Text>("Score Text", score.transform);
        l.multiplierText = Add<Text>("Multiplier Text", score.transform);
        score.multiplierAnimator = Add<Animator>("Multiplier", score.transform);
        // The gem panel starts inactive, and the gem text is a child of it.
        score.gemPanel = Go("Gem Panel", score.transform, false);
        l.gemText = score.gemText = Add<Text>("Gem Text", score.gemPanel.transform);
        score.moneyShowerPrefab = moneyShower;
        // The world space canvas is a root object, not a child of the canvas.
        score.worldSpaceCanvas = Go("World Space Canvas").transform;
        gameManager.coinManager = score;

        var progress = Add<ProgressBar_InGame>("Progress Bar", canvas);
        // The bar is 400 by 40, and the slider's fill area is 360 by 30.
        progress.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
        progress.enemySpawner = l.spawner;
        gameManager.progressBar = progress;
        l.progress = progress.slider = Add<Slider>("Level Slider", progress.transform);
        Go("Fill Area", progress.slider.transform).GetComponent<RectTransform>().sizeDelta = new Vector2(360, 30);
        l.starAnims = new List<Transform>();
        // Each pass adds a star rect and an inactive star animation; the animations sit at x -1, 0
        // and 1 and y 2, and Program counts the active ones.
        for (int i = 0; i < 3; i++)
        {
            progress.starRects.Add(Go("Star " + (i + 1), progress.transform).GetComponent<RectTransform>());
            var anim = Go("Star Anim " + (i + 1), progress.transform, false).transform;
            anim.position = new Vector3(i - 1, 2, 0);
            l.starAnims.Add(anim);
        }
        progress.starAnims = l.starAnims;
        // The wave message and the wave-complete animator sit on the canvas, not under the bar;
        // the animator starts inactive.
        progress.waveMessageStar = Add<SkeletonGraphic>("Wave Star", canvas);
        progress.waveCompleteAnimator = Add<Animator>("Wave Complete", canvas);
        progress.waveCompleteAnimator.gameObject.SetActive(false);
        progress.waveCompleteText = Add<Text>("Wave Complete Text", progress.waveCompleteAnimator.transform);
        // The wave number text is shared with the level holder.
        l.waveNoText = progress.waveNoOnEndlessText = Add<Text>("Wave No Text", canvas);
    }

    /// <summary>A map: camera bounds, six power-up points, the player's start, four enemy points
    /// around it and two bunkers.</summary>
    static MapController Map(string name, float x)
    {
        // Each map is a root object moved to x; every point below is local, so it moves with the
        // map.
        var map = Add<MapController>(name);
        map.transform.position = new Vector3(x, 0, 0);
        // 24 by 16, raised by 1: at map x 0 the bounds span x -12 to 12 and y -7 to 9.
        var bounds = Add<BoxCollider2D>("CameraBoundries", map.transform);
        bounds.size = new Vector2(24, 16);
        bounds.offset = new Vector2(0, 1);
        Transform points = Go("Special PowerUp Positions", map.transform).transform;
        for (int i = 0; i < 6; i++)
            Go("Point " + (i + 1), points).transform.localPosition = new Vector3(i * 2 - 5, 4, 0);
        // Left at the map's origin, the centre of the four enemy points below.
        Go("Player Position", map.transform);
        Transform enemies = Go("Enemy Positions", map.transform).transform;
        // The enemy points lie 6 units from the centre: up, right, left and down.
        Go("Enemy Point 1", enemies).transform.localPosition = new Vector3(0, 6, 0);
        Go("Enemy Point 2", enemies).transform.localPosition = new Vector3(6, 0, 0);
        Go("Enemy Point 3", enemies).transform.localPosition = new Vector3(-6, 0, 0);
        Go("Enemy Point 4", enemies).transform.localPosition = new Vector3(0, -6, 0);
        Transform bunkers = Go("Bunker Positions", map.transform).transform;
        // The two bunkers sit at (-4, -4) and (4, -4).
        Go("Bunker 1", bunkers).transform.localPosition = new Vector3(-4, -4, 0);
        Go("Bunker 2", bunkers).transform.localPosition = new Vector3(4, -4, 0);
        return map;
    }

    // ---- assets and prefabs ----

    static Weapon_SO WeaponAsset(int id, string name, int level, float damage, float shootInterval, bool dual, BulletController[] bullets, params int[] prices)
    {
        var asset = ScriptableObject.CreateInstance<Weapon_SO>();
        Weapon weapon = asset.weapon;
        // The name also names the sprite, every clip, the mixer group and both prefabs.
        weapon.JsonProperties = new WeaponJson { id = id, name = name, level = level };
        weapon.shopButtonSprite = Art(name);
        weapon.isDual = dual;
        weapon.reloadSFX = Sound(name + " Reload", 0.5f);
        weapon.firstShootSFX = Sound(name + " First Shot", 0.2f);
        weapon.endShootSFX = Sound(name + " Last Shot", 0.2f);
        // Two shot clips per weapon, each 0.2 seconds long.
        weapon.shootSFX = new[] { Sound(name + " Shot 1", 0.2f), Sound(name + " Shot 2", 0.2f) };
        weapon.audioMixerGroup = new AudioMixerGroup { name = name };
        weapon.properties.damage = damage;
        // The controller and the pickup are separate prefabs; the pickup's weaponController points
        // back to the controller.
        asset.weaponController = EngineHost.MakePrefab(name).AddComponent<WeaponController>();
        asset.weaponController.weapon = weapon;
        asset.weaponController.shootInterval = shootInterval;
        asset.weaponController.bullets.AddRange(bullets);
        GameObject pickup = EngineHost.MakePrefab(name + " Pickup");
        pickup.AddComponent<BoxCollider2D>().isTrigger = true;
        asset.collectible = pickup.AddComponent<CollectibleWeapon>();
        asset.collectible.specialPowerUpType = SpecialPowerUpType.Weapon;
        asset.collectible.weaponController = asset.weaponController;
        // One coin Damage_Up upgrade per price, so the number of prices sets the number of
        // upgrades: the pistol gets 3 (0, 100, 250), the shotgun 2 (200, 400).
        foreach (int price in prices)
            asset.weaponUpgradesOnLevel.Add(new WeaponUpgrade { price = price, currency = CurrencyInGame.Coin, upgradeType = WeaponUpgradeType.Damage_Up });
        return asset;
    }

    static Character_SO CharacterAsset(int id, string name, int isUnlocked, int price, int maxHealth)
    {
        var asset = ScriptableObject.CreateInstance<Character_SO>();
        // isUnlocked is an int, copied into the JSON properties as given.
        asset.character.JsonProperties = new CharacterJson { id = id, name = name, isUnlocked = isUnlocked };
        asset.character.characterSprite = Art(name);
        asset.character.currency = CurrencyInGame.Coin;
        asset.character.price = price;
        asset.character.maxHealth = maxHealth;
        return asset;
    }

    static Wave Wave(int minionCount, EnemyController minion, WaveBoss_Base miniBoss, WaveBoss_Base boss)
    {
        // Each call builds a new Wave with a one-second wait before it starts and a 0.4-second
        // minion spawn interval.
        var wave = new Wave { waitingTimeBeforeWaveStart = 1 };
        wave.minions = new WaveMinions { minionCount = minionCount, spawnIntervalTime = 0.4f, allMinions = new List<EnemyController>() };
        // With minionCount 0, as in the first wave, the minion list stays empty.
        if (minionCount > 0) wave.minions.allMinions.Add(minion);
        wave.miniBosses = new WaveBoss { enemyBoss = new List<WaveBoss_Base>() };
        wave.bosses = new WaveBoss { enemyBoss = new List<WaveBoss_Base>() };
        // A null argument leaves that list empty rather than holding a null entry.
        if (miniBoss != null) wave.miniBosses.enemyBoss.Add(miniBoss);
        if (boss != null) wave.bosses.enemyBoss.Add(boss);
        return wave;
    }

    static WaveBoss_Base Boss(EnemyController enemy, float rate) =>
        new WaveBoss_Base { enemyController = enemy, spawnAfterMinionDieRate = rate };

    static EnemyController Enemy(string name, EnemyType type, float maxHealth)
    {
        GameObject prefab = EngineHost.MakePrefab(name);
        prefab.tag = "Enemy";
        // Put on the layer named Enemies, with a Rigidbody2D and a solid collider.
        prefab.layer = LayerMask.NameToLayer("Enemies");
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<BoxCollider2D>();
        var enemy = prefab.AddComponent<EnemyController>();
        enemy.maxHealth = maxHealth;
        enemy.characterPorperties.enemytype = type;
        return enemy;
    }

    static BulletController BulletPrefab(string name, float speed, float damage, float pushForce)
    {
        GameObject prefab = EngineHost.MakePrefab(name);
        prefab.AddComponent<SpriteRenderer>();
        var box = prefab.AddComponent<BoxCollider2D>();
        // A trigger collider of 0.2 by 0.4; destroyTime and destroyOnHit are the same for every
        // bullet, and only speed, damage and push force vary.
        box.isTrigger = true;
        box.size = new Vector2(0.2f, 0.4f);
        var bullet = prefab.AddComponent<BulletController>();
        bullet.speed = speed;
        bullet.destroyTime = 1.5f;
        bullet.bullet.bulletSprite = Art(name);
        bullet.bullet.damage = damage;
        bullet.bullet.pushForce = pushForce;
        bullet.bullet.destroyOnHit = true;
        return bullet;
    }

    /// <summary>
    /// Returns the concrete type, so Setup can set type-specific fields such as the shield's
    /// seconds on the result.
    /// </summary>
    static T Pickup<T>(string name, SpecialPowerUpType type, int spawnChance) where T : CollectibleClass
    {
        GameObject prefab = EngineHost.MakePrefab(name);
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        var pickup = prefab.AddComponent<T>();
        pickup.specialPowerUpType = type;
        pickup.spawnChance = spawnChance;
        // The collect sound is named after the pickup and lasts 0.5 seconds.
        pickup.collectSFX = Sound(name, 0.5f);
        return pickup;
    }

    /// <summary>
    /// T is only known to be a MonoBehaviour, so fields are set through dynamic; a field the
    /// runtime type lacks throws a RuntimeBinderException when its line runs.
    /// </summary>
    static T WeaponTile<T>(string name, Transform parent) where T : MonoBehaviour
    {
        var tile = Add<T>(name, parent);
        tile.gameObject.AddComponent<Animator>();
        tile.gameObject.AddComponent<Button>();
        dynamic t = tile;
        GameObject upgrade = t.upgradePanel = Go("Upgrade Panel", tile.transform);
        // The upgrade button is set only when the tile is a ShopWeaponButton.
        if (tile is ShopWeaponButton) t.upgradeButton = Go("Upgrade Button", upgrade.transform);
        Transform price = Go("Price", upgrade.transform).transform;
        t.upgradePriceText = Add<Text>("Price Text", price);
        t.currencyIconUpgrade = Add<Image>("Currency Icon", price);
        t.maxedOut = Go("Maxed Out", upgrade.transform);
        t.levelText = Add<Text>("Level Text", upgrade.transform);
        t.levelSlider = Add<Slider>("Level Slider", upgrade.transform);
        t.weaponNameTextUpgrade = Add<Text>("Name", upgrade.transform);
        // The locked panel gets its own price text, currency icon and name, separate from those in
        // the upgrade panel.
        GameObject locked = t.lockedPanel = Go("Locked Panel", tile.transform);
        t.unlockPriceText = Add<Text>("Price Text", locked.transform);
        t.currencyIconUnlock = Add<Image>("Currency Icon", locked.transform);
        t.weaponNameTextLocked = Add<Text>("Name", locked.transform);
        t.weaponImage = Add<Image>("Weapon Image", tile.transform);
        t.x2Image = Add<Image>("x2 Image", tile.transform);
        t.animationMessageText = Add<Text>("Animation Message", tile.transform);
        t.warning = Go("Warning", tile.transform);
        return tile;
    }

    static ShopCharacterButton CharacterTile(string name, Transform parent)
    {
        var tile = Add<ShopCharacterButton>(name, parent);
        tile.gameObject.AddComponent<Toggle>();
        tile.gameObject.AddComponent<Animator>();
        tile.characterImage = Add<Image>("Character Image", tile.transform);
        tile.unlockPanel = Go("Unlock Panel", tile.transform);
        // The unlock and lock panels each get their own Name text; Program reads unlockedNameText.
        tile.unlockedNameText = Add<Text>("Name", tile.unlockPanel.transform);
        tile.lockPanel = Go("Lock Panel", tile.transform);
        tile.priceText = Add<Text>("Price Text", tile.lockPanel.transform);
        tile.lockedNameText = Add<Text>("Name", tile.lockPanel.transform);
        tile.currencyIcon = Add<Image>("Currency Icon", tile.lockPanel.transform);
        tile.warning = Go("Warning", tile.transform);
        return tile;
    }

    /// <summary>
    /// All count sources sit on one new child object; callers index [0], so count must be at least
    /// 1.
    /// </summary>
    static AudioSource[] Sources(string name, Transform parent, int count)
    {
        GameObject g = Go(name, parent);
        var sources = new AudioSource[count];
        for (int i = 0; i < count; i++) sources[i] = g.AddComponent<AudioSource>();
        return sources;
    }

    // ---- building blocks ----

    /// <summary>A blank placeholder for a piece of art.</summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>A silent placeholder clip of the given length.</summary>
    static AudioClip Sound(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// SetParent with false keeps the local position, so the new object sits at its parent's
    /// origin; with a null parent it stays at the scene root, and active false makes it start
    /// inactive.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Always creates a new GameObject, so each component gets an object of its own.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>
    /// Walks each part split on '/', reusing a child that Find returns and otherwise creating it,
    /// so two calls with "Content Mask/Content" return the same Transform.
    /// </summary>
    static Transform Path(Transform parent, string path)
    {
        foreach (string part in path.Split('/'))
            parent = parent.Find(part) ?? Go(part, parent).transform;
        return parent;
    }

    /// <summary>Sets a private serialized field, as the Inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
