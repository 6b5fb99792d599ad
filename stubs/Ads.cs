// Stand-in for the two ad SDKs: the Google Mobile Ads Unity plugin (GoogleMobileAds.Api) and the AdmobAd plugin (AdmobAd,
// AdmobAdAgent). There is no ad network: an interstitial loads at once, and the user closes it as soon as it shows.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public enum AdSize { SmartBanner }
    public enum AdPosition { Top }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Raises OnAdLoaded within this call, unlike the Google Mobile Ads plugin, which loads
        /// over the network and raises it later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            // Closed follows at once here, whereas in the plugin it waits for the user to close
            // the ad.
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request) => Debug.Log("Banner ad shows at the " + position);
    }
}

public class AdmobAd
{
    static AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance() => instance;

    public void LoadInterstitialAd(bool isTest) => AdmobAdAgent.OnReceiveAdInterstitial?.Invoke();

    public void ShowInterstitialAd()
    {
        AdmobAdAgent.OnPresentScreenInterstitial?.Invoke();
        AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();
    }
}

public static class AdmobAdAgent
{
    public static Action OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnLeaveApplicationInterstitial, OnLeaveApplication;
    public static Action<string> OnFailedToReceiveAdInterstitial;
}
