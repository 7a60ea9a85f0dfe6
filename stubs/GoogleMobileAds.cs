// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): the banner "loads" a
// blank ad at once and keeps whether it is shown or destroyed.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string appId { get; private set; }
        public static void Initialize(string appId) => MobileAds.appId = appId;
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public List<string> testDevices = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.testDevices.Add(deviceId); return this; }
            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public bool isLoaded, isShown, isDestroyed;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        /// <summary>A blank banner is always at hand, so the load succeeds at once.</summary>
        public void LoadAd(AdRequest request)
        {
            isLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() => isShown = true;
        public void Destroy() { isShown = false; isDestroyed = true; }
    }
}
