/*
 * Plays music, weapon, zombie, coin, menu, power-up and ambiance sounds from one persistent
 * object, and applies saved mixer volumes. On each scene load the current music fades out over
 * about a second, then the menu track or game track 0 starts; cleared waves 2 and 3 switch to game
 * tracks 1 and 2. Held fire loops the first shoot source, with a first-shot clip before it and a
 * last-shot clip after it, while single shots cycle through all shoot sources. ChangeWeapon,
 * raised through EventManager, reassigns every weapon source's clip and mixer group.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    #region INSTANCE
    public static AudioManager instance = null;
    #endregion

    [Header("Weapon Shoot FX")]
    public GameObject weaponShootFXSources_GO;
    /// <summary>
    /// Filled in Awake from every AudioSource on weaponShootFXSources_GO; index 0 also serves as
    /// the looping fire source.
    /// </summary>
    AudioSource[] weaponShootFXSources;
    public AudioSource firstShotFXSource;
    public AudioSource lastShotFXSource;

    [Header("Zombie FX")]
    public GameObject zombieFXSources_GO;
    AudioSource[] zombieDieFXSources;
    AudioSource[] zombieHitFXSources;
    public AudioClip zombieHitClip;

    [Header("Reload FX")]
    public AudioSource reloadFXSource;

    public AudioSource musicSource;
    public AudioSource menuSFXSource;
    public AudioSource explosionSource;
    
    [Header("Ambiance FX")]
    public AudioSource ambianceSource;

    [Header("PowerUp FX")]
    public AudioSource powerUpSource;
    public AudioClip starAC;

    [Header("Menu")]
    public AudioClip buttonClick;
    public AudioClip getDailyReward;
    public AudioClip unlockCharacter;
    public AudioClip gem;

    //coin collect
    public AudioClip[] coinCollects;
    AudioSource[] coinCollectFXSources;

    public AudioMixer musicMixer;
    public AudioMixer effectMixer;
    public AudioMixer voiceMixer;

    public AudioSource musicAudioSource;
    public AudioClip menuMusic;
    public AudioClip[] gameMusicClipArray;
    private AudioClip _musicClipToPlay;
    
    private Coroutine fadeOut;
    private Coroutine loopWithFirstShot;
    private Coroutine loopFadeOut;

    private bool isMapTrackStarted;

    /// <summary>
    /// Round-robin positions into weaponShootFXSources and zombieDieFXSources, each wrapping to 0
    /// at its array's length.
    /// </summary>
    private int activeShootSFXIndex;
    private int activeZombieSFXIndex;

    #region CLASS METHODS
    void Awake()
    {
        // Only the first instance continues; a duplicate is destroyed before it subscribes to
        // sceneLoaded or gathers its sources.
        if (instance == null) instance = this;
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += SceneLoaded;

        //gets all audiosource from shooting FX
        weaponShootFXSources = weaponShootFXSources_GO.GetComponents<AudioSource>();
        //gets all audiosource from zombie FX
        zombieDieFXSources = zombieFXSources_GO.GetComponents<AudioSource>();
        // Needs child objects named Zombie Hit FX and CoinCollect; Transform.Find returns null
        // otherwise and GetComponents then throws.
        zombieHitFXSources = transform.Find("Zombie Hit FX").GetComponents<AudioSource>();

        coinCollectFXSources = transform.Find("CoinCollect").GetComponents<AudioSource>();
    }

    void Start()
    {
        FillZombieHitSources();

        // Saved values go unchanged into each mixer's exposed MasterExposed parameter.
        SetMusicVolume(SaveManager.GetMusicVolume());
        SetEffectVolume(SaveManager.GetEffectVolume());
        SetCarVolume(SaveManager.GetVoiceVolume());
    }
    
    #endregion CLASS METHODS

    #region UNITY METHODS
    void OnEnable()
    {
        EventManager.OnWeaponChange += ChangeWeapon;
        EventManager.OnWaveCleared += EventManager_OnWaveCleared;
    }
    void OnDisable()
    {
        EventManager.OnWeaponChange -= ChangeWeapon;
        EventManager.OnWaveCleared -= EventManager_OnWaveCleared;
    }
    #endregion UNITY METHODS

    #region MUSIC METHODS
    /// <summary>
    /// Loop is restored here because wave 3 turns it off for the last track; any pause set by
    /// MuteAllAudio is lifted as well.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        musicAudioSource.loop = true;

        PrepareMusic(0);

        if (AudioListener.pause)
            AudioListener.pause = false;
    }

    /// <summary>
    /// Cancels a fade that is still running, so a new scene or wave does not leave an older fade
    /// going alongside this one.
    /// </summary>
    void PrepareMusic(int inGameMusicIndex)
    {
        if (fadeOut != null)
            StopCoroutine(fadeOut);

        SelectMusicToPlay(inGameMusicIndex);
        FadeOutPublic();
    }
    void SelectMusicToPlay(int inGameMusicIndex)
    {
        _musicClipToPlay = null;

        // Only the scene named MainMenu gets menuMusic; every other scene indexes
        // gameMusicClipArray, which must contain inGameMusicIndex.
        if (SceneManager.GetActiveScene().name == "MainMenu")
            _musicClipToPlay = menuMusic;
        else
            _musicClipToPlay = gameMusicClipArray[inGameMusicIndex];
    }
    public void FadeOutPublic() { fadeOut = StartCoroutine(FadeOutMusic()); }
    IEnumerator FadeOutMusic()
    {
        // Volume drops by one per second of frame time, so a full-volume track reaches 0.01 after
        // about 0.99 seconds; at 0.01 or below the loop is skipped.
        while (musicAudioSource.volume > 0.01f)
        {
            musicAudioSource.volume -= Time.deltaTime;
            yield return null;
        }
        
        // Audio data of the menu track and every game track is released before the chosen clip is
        // assigned and played.
        UnloadAllMusicAudioClips();
        PlayMusic();
    }
    void PlayMusic()
    {
        musicAudioSource.clip = _musicClipToPlay;
        // Volume returns to 1 because the fade left it near zero.
        musicAudioSource.volume = 1;

        if (_musicClipToPlay != null)
        {
            musicAudioSource.Play();
        }
    }

    public void PlayAmbiance(AudioClip _clip)
    {
        ambianceSource.clip = _clip;
        ambianceSource.Play();
    }
    public void StopAmbiance()
    {
        ambianceSource.Stop();
    }

    void UnloadAllMusicAudioClips()
    {
        menuMusic.UnloadAudioData();

        foreach(var music in gameMusicClipArray)
        {
            music.UnloadAudioData();
        }
    }
    #endregion MUSIC METHODS

    #region SFX METHODS
    public void PlayShootSFX()
    {
        // Source 0 may still be lowered by the loop fade-out, so its volume is restored before
        // cycling. With three sources, successive calls play 0, 1, 2, 0 and so on, which lets
        // shots overlap.
        weaponShootFXSources[0].volume = 1;
        weaponShootFXSources[activeShootSFXIndex].Play();

        //set next shotSFX index
        activeShootSFXIndex++;

        if (activeShootSFXIndex >= weaponShootFXSources.Length)
        {
            activeShootSFXIndex = 0;
        }
    }

    public void PlayLoopShootSFX()
    {
        // A fade-out still running from the last release is cancelled, so the loop goes on.
        if (loopFadeOut != null)
        {
            StopCoroutine(loopFadeOut);
            loopFadeOut = null;
            weaponShootFXSources[0].volume = 1;
        }

        // Does nothing while the first shot or the loop is playing, so holding fire starts it only once.
        if (!weaponShootFXSources[0].isPlaying && !firstShotFXSource.isPlaying)
        {
            loopWithFirstShot = StartCoroutine(PlayLoopWithFirstShot());
        }
    }

    IEnumerator PlayLoopWithFirstShot()
    {
        // Any first-shot clip plays out in full before the loop starts on source 0. If
        // PlayEndShootSFX stops this coroutine during that wait, the loop never starts.
        weaponShootFXSources[0].volume = 1;

        //check if there are clip
        if (firstShotFXSource.clip != null)
        {
            firstShotFXSource.Play();
            yield return new WaitForSeconds(firstShotFXSource.clip.length);
        }

        if (!weaponShootFXSources[0].isPlaying)
        {
            weaponShootFXSources[0].loop = true;
            weaponShootFXSources[0].Play();
        }
    }

    /// <summary>
    /// Replaces the clip on source 0, and it stays there until the next ChangeWeapon reassigns it.
    /// </summary>
    public void PlayLoopSFX(AudioClip clip)
    {
        weaponShootFXSources[0].volume = 1;
        weaponShootFXSources[0].clip = clip;
        weaponShootFXSources[0].loop = true;
        weaponShootFXSources[0].Play();
    }

    /// <summary>
    /// Stops only a pending loop start; a loop already playing on source 0 keeps going until one of
    /// the stop methods runs.
    /// </summary>
    public void PlayEndShootSFX()
    {
        if (loopWithFirstShot != null)
        {
            StopCoroutine(loopWithFirstShot);
            loopWithFirstShot = null;
        }

        if (lastShotFXSource.clip != null)
        {
            lastShotFXSource.Play();
        }
    }

    public void StopLoopShootSFXImmediately()
    {
        weaponShootFXSources[0].Stop();
        // Clearing loop keeps source 0 from looping when PlayShootSFX later plays it as a single
        // shot.
        weaponShootFXSources[0].loop = false;
    }
    public void StopLoopShootSFXFadeOut()
    {
        loopFadeOut = StartCoroutine(StopLoopShootSFXFadeOutEnum());
    }
    IEnumerator StopLoopShootSFXFadeOutEnum()
    {
        // Volume falls by four per second, so from 1 it passes 0.1 after about 0.225 seconds, and
        // then the source stops.
        float fade = 4;

        while (weaponShootFXSources[0].volume > 0.1f)
        {
            weaponShootFXSources[0].volume -= Time.deltaTime * fade;
            yield return null;
        }

        StopLoopShootSFXImmediately();
    }

    /// <summary>
    /// Each call puts its clip on the next source in turn, so successive deaths overlap rather than
    /// cut each other off.
    /// </summary>
    public void PlayZombieDieSFX(AudioClip clip)
    {
        //assign clip
        zombieDieFXSources[activeZombieSFXIndex].clip = clip;
        //play
        zombieDieFXSources[activeZombieSFXIndex].Play();

        //set next die index
        activeZombieSFXIndex++;

        if (activeZombieSFXIndex >= zombieDieFXSources.Length)
        {
            activeZombieSFXIndex = 0;
        }
    }

    public void PlayCoinCollectSFX(AudioClip clip)
    {
        StartCoroutine(WaitAndPlayCoinSFX(clip));
    }
    IEnumerator WaitAndPlayCoinSFX(AudioClip clip)
    {
        // Waits for the end of the frame, then takes the highest-index idle source: with four
        // sources where 0 and 3 are playing, source 2 is used. If all are playing, source 0 is
        // restarted.
        yield return new WaitForEndOfFrame();

        int activeIndex = 0;
        
        for(int i = 0; i < coinCollectFXSources.Length; i++)
        {
            if (!coinCollectFXSources[i].isPlaying)
                activeIndex = i;
        }

        coinCollectFXSources[activeIndex].clip = clip;
        coinCollectFXSources[activeIndex].Play();
    }

    public void PlayReloadSFX()
    {
        reloadFXSource.Play();
    }
    public void PlayButtonSFX()
    {
        // Skips the click while the menu source is playing anything, so it never cuts off another
        // menu sound; PlayUnlockCharacter and PlayMenuSFX interrupt instead.
        if (!menuSFXSource.isPlaying)
        {
            menuSFXSource.clip = buttonClick;
            menuSFXSource.Play();
        }
    }

    public void PlayGetDailyReward()
    {
        StartCoroutine(WaitAndPlayGetDailyReward());
    }
    IEnumerator WaitAndPlayGetDailyReward()
    {
        yield return new WaitForEndOfFrame();

        if (!menuSFXSource.isPlaying)
        {
            menuSFXSource.clip = getDailyReward;
            menuSFXSource.Play();
        }
    }

    public void PlayUnlockCharacter()
    {
        menuSFXSource.clip = unlockCharacter;
        menuSFXSource.Play();
    }

    public void PlayMenuSFX(AudioClip clip)
    {
        menuSFXSource.clip = clip;
        menuSFXSource.Play();
    }

    void ChangeWeapon(WeaponController newWeapon)
    {
        //sorted sound array
        //equip shoot sound to all sources
        int clipIndex = -1;
        // Spreads the weapon's shoot clips over the sources in a cycle: with five sources and two
        // clips, they get clips 0, 1, 0, 1, 0. shootSFX needs at least one clip, since an empty
        // array makes the index-0 lookup throw.
        for (int i = 0; i < weaponShootFXSources.Length; i++)
        {
            //assign normal shoot sound
            if (clipIndex < newWeapon.weapon.shootSFX.Length - 1)
                clipIndex++;
            else
                clipIndex = 0;

            weaponShootFXSources[i].outputAudioMixerGroup = newWeapon.weapon.audioMixerGroup;
            weaponShootFXSources[i].clip = newWeapon.weapon.shootSFX[clipIndex];
        }

        //equip actual SFX
        reloadFXSource.outputAudioMixerGroup = newWeapon.weapon.audioMixerGroup;
        reloadFXSource.clip = newWeapon.weapon.reloadSFX;

        //equip first shot clip
        firstShotFXSource.outputAudioMixerGroup = newWeapon.weapon.audioMixerGroup;
        firstShotFXSource.clip = newWeapon.weapon.firstShootSFX;

        //equip last shot clip
        lastShotFXSource.outputAudioMixerGroup = newWeapon.weapon.audioMixerGroup;
        lastShotFXSource.clip = newWeapon.weapon.endShootSFX;


        //play reload 
        PlayReloadSFX();
    }
    
    public void PlayExplosionSFX(AudioClip clip)
    {
        // Unity's object check skips a null or destroyed clip, which leaves the last explosion
        // clip in place.
        if (clip)
        {
            explosionSource.clip = clip;
            explosionSource.Play();
        }
    }
    #endregion SFX METHODS

    #region EXTRAS
    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;
    #endregion

    #region SETTINGS METHODS
    public void SetMusicVolume(float value)
    {
        musicMixer.SetFloat("MasterExposed", value);
    }
    public void SetEffectVolume(float value)
    {
        effectMixer.SetFloat("MasterExposed", value);
    }
    public void SetCarVolume(float value)
    {
        voiceMixer.SetFloat("MasterExposed", value);
    }

    /// <summary>
    /// Pauses every AudioSource through the global listener pause; SceneLoaded and UnmuteAllAudio
    /// lift it.
    /// </summary>
    public void MuteAllAudio()
    {
        if (!AudioListener.pause)
            AudioListener.pause = true;
    }
    public void UnmuteAllAudio()
    {
        if (AudioListener.pause)
            AudioListener.pause = false;
    }
    #endregion Settings

    #region ZOMBIE HIT METHODS
    public void PlayZombieHitSFX()
    {
        // Plays on the first idle source only, so when all sources are busy the hit makes no
        // sound.
        foreach(AudioSource source in zombieHitFXSources)
        {
            if(!source.isPlaying)
            {
                source.Play();
                break;
            }
        }
    }
    void FillZombieHitSources()
    {
        foreach (AudioSource source in zombieHitFXSources)
        {
            source.clip = zombieHitClip;
        }
    }
    #endregion

    #region POWER UP METHODS
    public void PlayStar()
    {
        powerUpSource.clip = starAC;
        powerUpSource.Play();
    }

    public void PlayPowerUp(AudioClip clip)
    {
        powerUpSource.clip = clip;
        powerUpSource.Play();
    }
    #endregion
    
    /// <summary>
    /// Only waves 2 and 3 change the music. Loop is cleared right away for track 2 so it plays
    /// once, and the next scene load restores looping.
    /// </summary>
    void EventManager_OnWaveCleared(int waveIndex)
    {
        if(waveIndex==2)
        {
            PrepareMusic(1);
        }
        else if(waveIndex==3)
        {
            PrepareMusic(2);
            musicAudioSource.loop = false;
        }
    }
}
