/*
 * Shows a bottom banner through Google Mobile Ads and plays chance-based full-screen ads through
 * Unity Monetization. Both are skipped once GameProgress reports that ads are removed. Only one
 * instance survives scene loads, and on each load it finds the BannerPanel object and either shows
 * it or hides it along with the banner. Start creates and requests the banner, and the banner's
 * load callback shows it. Callers pass a number n to ShowInterstitialAd or
 * ShowInterstitialAdFromRestart, which then show the placement with a one-in-n chance.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Monetization;

public class AdsManager : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself before DontDestroyOnLoad runs, so
    /// only this object persists.
    /// </summary>
    public static AdsManager instance = null;

    static string interstitialID;
    /// <summary>
    /// Set by HandleAdLoaded and cleared by HandleAdClosed, which then calls CreateInstertialAd
    /// again.
    /// </summary>
    static bool isInterstitialReady;
    static bool isInterstitialFromRestartPlayed;

    BannerView bannerView;
    GameObject bannerPanel;

    #endregion VARIABLES

    #region UNITY METHODS
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            if (instance != this)
            {
                DestroyImmediate(gameObject);
                return;
            }
        }

        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        string bannerID = "YOUR_BANNER_AD_UNIT_ID";
        Monetization.Initialize("YOUR_UNITY_GAME_ID", false);

        // With ads removed, bannerView stays null, which is why RemoveAdPanel checks it before
        // destroying.
        if (!GameProgress.instance.IsAdsRemoved())
        {
            bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);
            // Called when an ad request has successfully loaded.
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            // Called when an ad request failed to load.
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

            RequestBanner();
        }

        CreateInstertialAd();

        MobileAds.Initialize("YOUR_ADMOB_APP_ID"); //APP ID
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += SceneLoaded;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
    }
    #endregion UNITY METHODS

    /// <summary>
    /// Expects every loaded scene to contain an object tagged BannerPanel; without one, bannerPanel
    /// is null and SetActive throws.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        bannerPanel = GameObject.FindGameObjectWithTag("BannerPanel");

        if (!GameProgress.instance.IsAdsRemoved())
        {
            bannerPanel.SetActive(true); 
        }
        else
        {
            RemoveAdPanel();
        }
    }
    public static void CreateInstertialAd()
    {
        if (!isInterstitialReady)
        {
        }
    }
    public static void HandleAdLoaded(object sender, EventArgs args)
    {
        isInterstitialReady = true;
    }
    public static void HandleAdClosed(object sender, EventArgs args)
    {
        isInterstitialReady = false;
        CreateInstertialAd();
    }
    public static void HandleAdLeftApplication(object sender, EventArgs args)
    { }

    public static void ShowInterstitialAd(int _randomValue)
    {
        if (isShowInterstitial(_randomValue))
        { 
            // The as cast yields null when the placement is missing or not of the show type, and
            // nothing is shown then.
            ShowAdPlacementContent ad = Monetization.GetPlacementContent("video2018") as ShowAdPlacementContent;

            if (ad != null)
            {
                ad.Show();
            }
        }
        
    }
    
    public static void ShowInterstitialAdFromRestart(int _randomValue)
    {
        if (isShowInterstitial(_randomValue))
        {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent("video2018") as ShowAdPlacementContent;

            if (ad != null)
            {
                ad.Show();
            }
        }
        
    }

    /// <summary>
    /// Returns true with a one-in-n chance: Random.Range with int bounds excludes the upper bound,
    /// so n = 4 picks 0 to 3 and only 0 passes. n = 1 always passes, and removed ads always fail.
    /// </summary>
    static bool isShowInterstitial(int _randomValue)
    {
        bool value = false;
        if (!GameProgress.instance.IsAdsRemoved())
        {
            int _decideValue = UnityEngine.Random.Range(0, _randomValue);

            if (_decideValue == 0)
            {
                value = true;
            }
        }

        return value;
    }

    /// <summary>
    /// Hides the panel and destroys the banner if one was created; SceneLoaded must have found
    /// bannerPanel first.
    /// </summary>
    public void RemoveAdPanel()
    {
        bannerPanel.SetActive(false);
        if (bannerView != null)
            bannerView.Destroy();
    }

    /// <summary>
    /// Builds a request that lists test devices, which get test ads, and loads it into the banner
    /// made in Start.
    /// </summary>
    private void RequestBanner()
    {
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
            .AddTestDevice("TEST_DEVICE_ID_3")
            .AddTestDevice("TEST_DEVICE_ID_4")
            .AddTestDevice("TEST_DEVICE_ID_5")
            .Build();

        bannerView.LoadAd(request);
    }

    /// <summary>
    /// The banner is shown only once its ad has loaded.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("OnAdLoaded event received.");
        bannerView.Show();
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Interstitial Failed to load: " + args.Message);
    }
}
