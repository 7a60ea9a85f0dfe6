/*
 * Checks the game's ad, sign-in, music, sound-effect and pickup behaviour by driving the engine
 * frame by frame and asserting on the live scene objects. Each test gets a fresh player and save
 * from the base class, usually enters a level with StartLevel, then advances time with
 * EngineHost.Step or Run. The helpers share one flow for pickups: Weigh rewrites the spawn weights
 * on the scene's power-up manager, Collect shortens its spawn interval until the wanted kind
 * appears and then lengthens it, and WalkOnto moves the player onto the pickup for one frame.
 * Weights and intervals changed this way stay in force on that manager for the rest of the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceAndPowerUpTests : Play
{
    static SpecialPowerUpManager Powers => GameObject.Find("Special Power Ups").GetComponent<SpecialPowerUpManager>();
    static Transform Map => Level.maps.First(m => m.gameObject.activeSelf).transform;
    static CollectibleClass[] Specials() => Object.FindObjectsOfType<CollectibleClass>().Where(p => !(p is CollectibleWeapon)).ToArray();
    static int Shots() => GameManager.instance.bulletList.Count(b => b.activeInHierarchy);
    /// <summary>
    /// Reads the manager's private banner field by reflection; the cast of a null field value
    /// yields null, which is how the removed-ads test sees that no banner was made.
    /// </summary>
    static BannerView Banner() => (BannerView)typeof(AdsManager)
        .GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdsManager.instance);

    /// <summary>
    /// The player is moved onto the pickup for exactly one frame so it reacts to the overlap, then
    /// moved back so it does not stand on a later pickup at that spot.
    /// </summary>
    static void WalkOnto(Component pickup)
    {
        Vector3 start = Level.player.transform.position;
        Level.player.transform.position = pickup.transform.position;
        EngineHost.Step();
        Level.player.transform.position = start;
    }

    static void Weigh(SpecialPowerUpType type)
    {
        // Gives the chosen kind weight 1 and every other kind 0, so the weighted draw can only
        // pick the chosen kind.
        foreach (CollectibleClass p in Powers.allSpecialPowerUps) p.spawnChance = p.specialPowerUpType == type ? 1 : 0;
    }

    /// <summary>Lets the manager spawn only this kind, stops further spawns, walks onto it.</summary>
    static CollectibleClass Collect(SpecialPowerUpType type)
    {
        Weigh(type);
        // A short interval lets the wanted kind appear within the 300-frame search below.
        Powers.spawnInterval = 0.2f;
        CollectibleClass pickup = null;
        for (int i = 0; i < 300 && pickup == null; i++)
        {
            EngineHost.Step();
            pickup = Specials().FirstOrDefault(p => p.specialPowerUpType == type);
        }
        // A long interval keeps further pickups from spawning during the rest of the test.
        Powers.spawnInterval = 1000;
        // If no pickup of this kind appeared within 300 frames, pickup is still null here and the
        // test fails with an exception.
        WalkOnto(pickup);
        Assert.False(pickup.gameObject.activeSelf);
        return pickup;
    }

    /// Banner made and shown, each scene's own panel, a video ad at 1 in 1.
    [Fact]
    public void AdsShowBannerFindEachScenePanelAndPlayVideo()
    {
        // The constructor's Restart has already loaded the main menu, so the banner is expected
        // before any level starts.
        Assert.True(Banner().isShown);
        Assert.True(Menu.bannerPanel.activeSelf);
        StartLevel();
        // The level scene has its own banner panel, distinct from the menu's, so it is looked up
        // by tag.
        GameObject panel = GameObject.FindGameObjectWithTag("BannerPanel");
        AdsManager.instance.RemoveAdPanel();
        Assert.False(panel.activeSelf);
        Assert.True(Banner().isDestroyed);
        AdsManager.ShowInterstitialAd(1);
        Assert.Equal(1, ShowAdPlacementContent.shownCount);
    }

    /// The start activates Play Games and signs in, answered false.
    [Fact]
    public void SignInAtStartAnswersFalse()
    {
        PlayGamesPlatform before = PlayGamesPlatform.Instance;
        // Console output is redirected during Restart so the sign-in result can be read from it;
        // the finally block restores the console even if Restart throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Restart(); }
        finally { Console.SetOut(console); }
        Assert.NotSame(before, PlayGamesPlatform.Instance);
        Assert.True(PlayGamesPlatform.activated);
        Assert.Contains("success : False", log.ToString());
    }

    /// Saved volumes reach the mixers; menu track after the fade, level track 0, waves 2 and 3.
    [Fact]
    public void MusicFollowsScenesAndWavesWithSavedVolumes()
    {
        // Volumes are saved before Restart so the fresh setup reads them at start.
        PlayerPrefs.SetFloat("MusicVolume", -20);
        PlayerPrefs.SetFloat("EffectVolume", -10);
        PlayerPrefs.SetFloat("VoiceVolume", -5);
        Restart();
        AudioManager audio = AudioManager.instance;
        // GetFloat returns false for an unexposed parameter; NaN then makes the equality fail
        // instead of comparing a default value.
        Assert.Equal(new[] { -20f, -10f, -5f }, new[] { audio.musicMixer, audio.effectMixer, audio.voiceMixer }
            .Select(m => m.GetFloat("MasterExposed", out float v) ? v : float.NaN));
        // After the half second that Restart runs, the menu track has not started yet; one more
        // second lets it begin.
        Assert.Null(audio.musicAudioSource.clip);
        EngineHost.Run(1);
        Assert.True(audio.musicAudioSource.clip == audio.menuMusic && audio.musicAudioSource.isPlaying);
        StartLevel();
        EngineHost.Run(1.1f);
        Assert.Same(audio.gameMusicClipArray[0], audio.musicAudioSource.clip);
        // Clearing wave 2 switches to the second level track, which loops; wave 3 switches to the
        // third, which does not.
        EventManager.WaveCleared(2);
        EngineHost.Run(1.1f);
        Assert.True(audio.musicAudioSource.clip == audio.gameMusicClipArray[1] && audio.musicAudioSource.loop);
        EventManager.WaveCleared(3);
        EngineHost.Run(1.1f);
        Assert.True(audio.musicAudioSource.clip == audio.gameMusicClipArray[2] && !audio.musicAudioSource.loop);
    }

    /// The equipped weapon's clips spread over the shoot pool, reload plays, shots and deaths go round robin.
    [Fact]
    public void SoundEffectsLoadWeaponAndPlayRoundRobin()
    {
        StartLevel();
        AudioManager audio = AudioManager.instance;
        AudioSource[] shots = audio.weaponShootFXSources_GO.GetComponents<AudioSource>();
        Weapon pistol = Database.Instance.weapons[0].weapon;
        // The pistol's two shoot clips alternate over the four sources: 0, 1, 0, 1.
        Assert.Equal(new[] { pistol.shootSFX[0], pistol.shootSFX[1], pistol.shootSFX[0], pistol.shootSFX[1] }, shots.Select(s => s.clip));
        Assert.True(audio.reloadFXSource.clip == pistol.reloadSFX && audio.reloadFXSource.isPlaying);
        audio.PlayShootSFX();
        audio.PlayShootSFX();
        // Two shots use the first two sources in order.
        Assert.Equal(new[] { true, true, false, false }, shots.Select(s => s.isPlaying));
        audio.PlayShootSFX();
        audio.PlayShootSFX();
        foreach (AudioSource s in shots) s.Stop();
        // After four shots every source has been used once; with all stopped, the fifth shot wraps
        // round to source 0.
        audio.PlayShootSFX();
        Assert.Equal(new[] { true, false, false, false }, shots.Select(s => s.isPlaying));
        shots[0].Stop();
        audio.PlayLoopShootSFX();
        EngineHost.Step();
        audio.PlayLoopShootSFX();
        // Ending the loop is expected to stop source 0 within 0.3 seconds.
        audio.PlayEndShootSFX();
        EngineHost.Run(0.3f);
        Assert.False(shots[0].isPlaying);
        AudioSource[] dies = audio.zombieFXSources_GO.GetComponents<AudioSource>();
        var clips = Database.Instance.worlds[0].zombieDieSFXs;
        audio.PlayZombieDieSFX(clips[0]);
        audio.PlayZombieDieSFX(clips[1]);
        // Consecutive death sounds go to consecutive sources, each keeping its own clip.
        Assert.True(dies[0].clip == clips[0] && dies[1].clip == clips[1] && dies[1].isPlaying);
    }

    /// At most three specials on distinct map points, weapons on the bunkers; a collected weapon's bunker refills.
    [Fact]
    public void PowerUpsSpawnOnFreePointsAndBunkersRefill()
    {
        StartLevel();
        EngineHost.Run(6);
        var points = Map.Find("Special PowerUp Positions").Cast<Transform>().Select(t => t.position).ToList();
        // Six seconds is enough to fill all three special points.
        Assert.Equal(3, Specials().Length);
        Assert.All(Specials(), p => Assert.Contains(p.transform.position, points));
        Assert.Equal(3, Specials().Select(p => p.transform.position).Distinct().Count());
        var bunkers = Map.Find("Bunker Positions").Cast<Transform>().Select(t => t.position).ToList();
        CollectibleWeapon[] weapons = Object.FindObjectsOfType<CollectibleWeapon>();
        // Ordered by spawn index, the weapon pickups must sit exactly on the bunker points in that
        // order.
        Assert.Equal(bunkers, weapons.OrderBy(w => w.spawnedPointIndex).Select(w => w.transform.position));
        // The bunker index is kept before the pickup is collected so its refill can be checked.
        int freed = weapons[1].spawnedPointIndex;
        WalkOnto(weapons[1]);
        // One weapon pickup is expected to remain after collecting one, so the level is expected
        // to start with two.
        Assert.Single(Object.FindObjectsOfType<CollectibleWeapon>());
        // A little over five seconds is expected to refill the freed bunker.
        EngineHost.Run(5.1f);
        Assert.Contains(Object.FindObjectsOfType<CollectibleWeapon>(), w => w.transform.position == bunkers[freed]);
        GameManager.instance.isTutorial = true;
        Object.Instantiate(Object.FindObjectsOfType<SpecialPowerUpManager>()[0].gameObject, null);
        EngineHost.Run(2);
    }

    /// Bullet, weapon, shield, razor blade, nuke and slow time pickups each do their power.
    [Fact]
    public void EachPickupDoesItsPower()
    {
        StartLevel();
        GameObject shot = ObjectPooler.instance.GetPooledObject(GameManager.instance.bulletPoolObj.poolObject, GameManager.instance.bulletList);
        // Activating the pooled shot before and after the ammo pickup lets the assertion compare
        // which bullet it takes on when enabled after the pickup.
        shot.SetActive(true);
        shot.SetActive(false);
        WalkOnto(Level.ammo.transform);
        shot.SetActive(true);
        // Ammo switches the active weapon to its second bullet.
        Assert.Same(GameManager.instance.activeWeapon.bullets[1].bullet, shot.GetComponent<BulletController>().bullet);
        // Ordering by a bool puts false first, so this picks a weapon pickup other than the active
        // weapon when one exists.
        CollectibleWeapon weapon = Object.FindObjectsOfType<CollectibleWeapon>().OrderBy(w => w.weaponController == GameManager.instance.activeWeapon).First();
        WalkOnto(weapon);
        // Picking up a weapon resets the bullet index to 0.
        Assert.True(GameManager.instance.activeWeapon == weapon.weaponController && GameManager.instance.activeBulletIndex == 0);
        Collect(SpecialPowerUpType.Shield);
        Collect(SpecialPowerUpType.RazorBlade);
        Assert.True(Level.shield.activeSelf && Level.razorBlade.activeSelf);
        // At 3.5 seconds the razor blade is still on; by 4.1 seconds both it and the shield are
        // off.
        EngineHost.Run(3.5f);
        Assert.True(Level.razorBlade.activeSelf);
        EngineHost.Run(0.6f);
        Assert.False(Level.shield.activeSelf || Level.razorBlade.activeSelf);
        int dead = Level.spawner.RealTotalDeadEnemies, alive = Level.spawner.enemyControllers.Keys.Count(g => g.activeInHierarchy);
        Collect(SpecialPowerUpType.Nuke);
        // The nuke must raise the dead count by at least the number alive just before it.
        Assert.True(alive > 0 && Level.spawner.RealTotalDeadEnemies - dead >= alive);
        Collect(SpecialPowerUpType.SlowTime);
        // Slow time halves the time scale; 2.1 seconds later it is back to 1.
        Assert.Equal(0.5f, Time.timeScale);
        EngineHost.Run(2.1f);
        Assert.Equal(1f, Time.timeScale);
    }

    /// The turret fires a volley from each of its 8 guns each interval, then goes off and clears the flag.
    [Fact]
    public void TurretFiresVolleysThenStops()
    {
        StartLevel();
        Collect(SpecialPowerUpType.BelTufTufu);
        Assert.True(Level.turret.gameObject.activeSelf && GameManager.instance.isPlayerOnBelTuftufu);
        Level.player.transform.position = new Vector3(0, -30, 0);
        EngineHost.Run(0.6f);
        var flying = GameManager.instance.bulletList.Where(b => b.activeInHierarchy).Select(b => b.GetComponent<BulletController>()).ToList();
        // Eight distinct bullet positions show one bullet from each of the turret's eight guns in
        // the first volley.
        Assert.Equal(8, flying.Select(b => b.transform.position).Distinct().Count());
        Assert.All(flying, b => Assert.Same(GameManager.instance.belTufTufuBulletController.bullet, b.bullet));
        EngineHost.Run(0.5f);
        // Half a second later a second volley makes 16 active bullets.
        Assert.Equal(16, Shots());
        EngineHost.Run(4.1f);
        Assert.False(Level.turret.gameObject.activeSelf || GameManager.instance.isPlayerOnBelTuftufu);
        EngineHost.Run(2);
        // Two seconds after the turret stops, every turret bullet is expected to be gone.
        Assert.Equal(0, Shots());
    }

    /// With ads removed in the save: no banner, panels off in each scene, no video ad.
    [Fact]
    public void RemovedAdsMakeNoBannerHidePanelsAndShowNoVideo()
    {
        GameProgress.instance.AllData.isAdsRemoved = true;
        // The flag is saved before Restart so the new setup reads it.
        GameProgress.instance.SaveAllData();
        Restart();
        Assert.Null(Banner());
        Assert.False(Menu.bannerPanel.activeSelf);
        StartLevel();
        // The panel is found by path because Unity's tag lookup returns only active objects and
        // this panel is expected to be inactive.
        Assert.False(GameObject.Find("Canvas").transform.Find("Banner Panel").gameObject.activeSelf);
        AdsManager.ShowInterstitialAd(1);
        Assert.Equal(0, ShowAdPlacementContent.shownCount);
    }

    /// Health weighs 0 until half the enemies died; the only non-zero weight always wins the draw.
    [Fact]
    public void HealthJoinsTheDrawOnlyAfterHalfTheEnemiesDied()
    {
        StartLevel();
        Weigh(SpecialPowerUpType.Shield);
        Powers.allSpecialPowerUps.First(p => p.specialPowerUpType == SpecialPowerUpType.Health).spawnChance = 10;
        // With health weighted 10 and shield 1, only shields appear, so health's weight counts as
        // 0 this early.
        EngineHost.Run(5);
        Assert.Equal(3, Specials().Count(p => p.specialPowerUpType == SpecialPowerUpType.Shield));
        // Collecting the shields frees the points for the health pickup.
        foreach (CollectibleClass p in Specials()) WalkOnto(p);
        // Nukes repeat until at least half the level's enemies died; with 30 enemies in the level,
        // 15 deaths end the loop, and 40 rounds is the limit.
        for (int i = 0; i < 40 && Level.spawner.RealTotalDeadEnemies * 2 < Level.spawner.TotalEnemyCountInLevel; i++)
        {
            Collect(SpecialPowerUpType.Nuke);
            EngineHost.Run(1);
        }
        // Collect reweighs so only health can be drawn.
        CollectibleClass health = Collect(SpecialPowerUpType.Health);
        Assert.Same(health.collectSFX, AudioManager.instance.powerUpSource.clip);
    }

    /// A full scene stops the spawn timer: the next pickup comes a whole interval after a collect.
    [Fact]
    public void FullSceneStopsTheSpawnTimerUntilACollect()
    {
        StartLevel();
        Weigh(SpecialPowerUpType.Shield);
        EngineHost.Run(10);
        Assert.Equal(3, Specials().Length);
        WalkOnto(Specials()[0]);
        // With three pickups on the field the timer stood still, so 1.3 seconds after the collect
        // none has appeared yet.
        EngineHost.Run(1.3f);
        Assert.Equal(2, Specials().Length);
        // By 1.7 seconds after the collect a third pickup appears on a free point, distinct from
        // the other two.
        EngineHost.Run(0.4f);
        Assert.Equal(3, Specials().Select(p => p.transform.position).Distinct().Count());
    }

    /// The Pistol's ammo picked up with the Shotgun keeps the Shotgun's bullet; a second slow time restarts the time.
    [Fact]
    public void ForeignAmmoKeepsBulletAndSecondSlowTimeRestarts()
    {
        StartLevel();
        // Equips the second weapon, so the pistol's ammo on the field belongs to another weapon.
        GameManager.instance.ChangeWeapon(Database.Instance.weapons[1].weaponController);
        WalkOnto(Level.ammo.transform);
        Assert.Equal(0, GameManager.instance.activeBulletIndex);
        Collect(SpecialPowerUpType.SlowTime);
        EngineHost.Run(1);
        // The second slow time starts one second after the first; at 2.2 seconds time is still
        // slow, and at 3.1 seconds it is normal again, which matches timing from the second
        // pickup.
        Collect(SpecialPowerUpType.SlowTime);
        EngineHost.Run(1.2f);
        Assert.Equal(0.5f, Time.timeScale);
        EngineHost.Run(0.9f);
        Assert.Equal(1f, Time.timeScale);
    }

    /// A hit sound is dropped while every hit source is busy; a click waits for another menu sound.
    [Fact]
    public void BusyHitSourcesDropHitsAndMenuSoundsBlockClicks()
    {
        AudioManager audio = AudioManager.instance;
        // Three sources play zombie hits.
        AudioSource[] hits = audio.transform.Find("Zombie Hit FX").GetComponents<AudioSource>();
        audio.PlayZombieHitSFX();
        Assert.Equal(new[] { true, false, false }, hits.Select(h => h.isPlaying));
        audio.PlayZombieHitSFX();
        audio.PlayZombieHitSFX();
        Assert.All(hits, h => Assert.True(h.isPlaying));
        // A fourth hit while all three sources are busy is dropped: 0.35 seconds after the first
        // three started, none is playing.
        EngineHost.Run(0.15f);
        audio.PlayZombieHitSFX();
        EngineHost.Run(0.2f);
        Assert.DoesNotContain(hits, h => h.isPlaying);
        audio.PlayUnlockCharacter();
        // The click does not replace the unlock sound while that sound plays; after 1.1 seconds a
        // click plays.
        audio.PlayButtonSFX();
        Assert.Same(audio.unlockCharacter, audio.menuSFXSource.clip);
        EngineHost.Run(1.1f);
        audio.PlayButtonSFX();
        Assert.True(audio.menuSFXSource.clip == audio.buttonClick && audio.menuSFXSource.isPlaying);
    }
}
