// Stand-in for the AdMob plug-in (GoogleMobileAds.Api). No ad network: loading marks an ad loaded,
// showing a loaded ad writes one line to the console, and a shown rewarded ad pays its reward at once.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine("[AdMob] Initialize " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[AdMob] InterstitialAd shown: " + adUnitId);
        }

        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        string adUnitId;
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[AdMob] RewardBasedVideoAd shown: " + adUnitId);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
