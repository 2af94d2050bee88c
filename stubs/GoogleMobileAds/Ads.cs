// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): the ad service is not rebuilt.
// A requested ad becomes loaded on a later frame, as over a network. Showing a loaded full-screen ad
// sends the app to the background and back, as a phone does, with its events in between.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) { Console.WriteLine("Ad banner shown at " + position); }
        public void Destroy() { Console.WriteLine("Ad banner removed"); }
    }

    // A full-screen ad: showing a loaded one sends the app to the background, and it comes back once
    // the ad is closed.
    public abstract class FullScreenAd
    {
        bool loaded;
        internal bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        internal void Load()
        {
            Engine.Later(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad " + GetType().Name + " shown");
            Opening();
            Engine.Pause(true);
            Watched();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
            Engine.Pause(false);
        }

        internal virtual void Opening() { }
        internal virtual void Watched() { }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { Load(); }

        public void Destroy() { destroyed = true; }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        // The reward each watched video gives: the stand-in's setting.
        public static double rewardAmount = 1;

        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId) { Load(); }

        internal override void Opening() { OnAdOpening?.Invoke(this, EventArgs.Empty); }

        internal override void Watched()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "magic hats", Amount = rewardAmount });
        }

        internal static void Reset()
        {
            Instance = new RewardBasedVideoAd();
            rewardAmount = 1;
        }
    }
}
