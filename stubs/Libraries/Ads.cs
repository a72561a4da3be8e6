// Stands in for the mobile ads SDK: loads succeed a frame later and shown ads close by themselves.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// This stub does nothing here, while the real SDK sets itself up before any ad loads.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class CustomNativeTemplateAd { }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public bool IsShown { get; private set; }

        /// <summary>
        /// The unit id, size and position are ignored here; the real banner uses them to choose and
        /// place its ad.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => Host.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        public void Show() => IsShown = true;
        public void Hide() => IsShown = false;
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Host.Later(() => loaded = true);
        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Host.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdCompleted, OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Host.Later(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            // These events fire by themselves in this order here, where the real ad waits on
            // playback and the user.
            Host.Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty), 1);
            Host.Later(() => OnAdStarted?.Invoke(this, EventArgs.Empty), 2);
            Host.Later(() => OnAdCompleted?.Invoke(this, EventArgs.Empty), 3);
            Host.Later(() => OnAdRewarded?.Invoke(this, new Reward()), 4);
            Host.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 5);
        }
    }
}
