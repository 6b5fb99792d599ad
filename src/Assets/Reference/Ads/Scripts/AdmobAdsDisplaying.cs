using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobAdsDisplaying : MonoBehaviour
{
    public static AdmobAdsDisplaying instance;

    public static InterstitialAd interstitial;
    public static BannerView bannerView;
    public static string Android_Banner_Id = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public static string Android_Interstitial_Id = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public static string IOS_Banner_Id= "YOUR_IOS_BANNER_AD_UNIT_ID";
    public static string IOS_Interstitial_Id = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

    public static bool loadAds = false;
    public static bool showAds = false;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        loadAd();
        
    }
    public static void showAd()
    {
        print("showing ad");
        interstitial.Show();
    }
    public static void loadAd()
    {
        print("loading ad");
        loadAds = true;
        showAds = false;
        RequestInterstitial();
        
    }


    public static void RequestBanner()
    {
        #if UNITY_EDITOR
        string adUnitId = "unused";
        #elif UNITY_ANDROID
		string adUnitId = Android_Banner_Id;
        #elif UNITY_IPHONE
		string adUnitId = IOS_Banner_Id;
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Create a smart banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        // Load a banner ad.
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        bannerView.LoadAd(request);
    }


    public static void RequestInterstitial()
    {
        #if UNITY_EDITOR
        string adUnitId = "unused";
        #elif UNITY_ANDROID
		string adUnitId = Android_Interstitial_Id;
        #elif UNITY_IPHONE
		string adUnitId = IOS_Interstitial_Id;
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);
        // Register for ad events.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        interstitial.LoadAd(request);
    }



    public static void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received.");
        showAds = true;
    }

    public static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        loadAds = false;
        showAds = false;
    }

    public static void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
        showAds = false;
    }

    public static void HandleInterstitialClosing(object sender, EventArgs args){
        MonoBehaviour.print("HandleInterstitialClosing event received");
        loadAds = false;
        showAds = false;
    }

    public static void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        loadAds = false;
        showAds = false;
    }

    public static void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
