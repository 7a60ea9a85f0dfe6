// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): the banner "loads" a
// blank ad at once and keeps whether it is shown or destroyed.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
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
        public bool isShown, isDestroyed;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        /// <summary>A blank banner is always at hand, so the load succeeds at once.</summary>
        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() => isShown = true;
        public void Destroy() { isShown = false; isDestroyed = true; }
    }
}
