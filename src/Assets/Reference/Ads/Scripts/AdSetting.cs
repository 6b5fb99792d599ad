/*
 * Keeps a single persistent object that tracks interstitial ad state in static flags. The flags
 * are changed by ad agent events and by the static loadAd and showAd calls. loadAd clears
 * recviedAd and sets loadingAd. A receive event sets recviedAd, while failure, dismissal or
 * leaving the app through the ad clear both flags. Presenting the ad screen sets shownAd.
 */
using UnityEngine;

public class AdSetting : MonoBehaviour
{

    public static  bool recviedAd = false;
    public static bool loadingAd;
    public static bool shownAd;

    public static AdSetting instance;
    // Use this for initialization
    void Awake()
    {
        // A later copy, such as one created when the scene holding this object reloads, destroys
        // itself before its Start runs, so it never subscribes.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Keeps this component and its event subscriptions alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void Start()
    {

        // These subscriptions are made once, by the surviving instance, and are not removed in
        // this class.
        AdmobAdAgent.OnLeaveApplicationInterstitial += HandleOnLeaveApplicationInterstitial;
        AdmobAdAgent.OnLeaveApplication += HandleOnLeaveApplication;
        AdmobAdAgent.OnReceiveAdInterstitial += HandleOnReceiveAdInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += HandleOnDismissScreenInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += HandleOnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;

    }
    void OnPresentScreenInterstitial()
    {
        shownAd = true;
    }
    void HandleOnFailedToReceiveAdInterstitial(string err)
    {
        print("faild to load ad");
        recviedAd = false;
        loadingAd = false;
    }

    void HandleOnDismissScreenInterstitial()
    {
        print("dismmised ad");
        recviedAd = false;
        loadingAd = false;
    }
    void HandleOnReceiveAdInterstitial()
    {
        recviedAd = true;
        loadingAd = false;
    }
    void HandleOnLeaveApplicationInterstitial()
    {
        recviedAd = false;
        loadingAd = false;
        Debug.Log("HandleOnLeaveApplicationInterstitial");
    }
    void HandleOnLeaveApplication()
    {
        Debug.Log("HandleOnLeaveApplication");
    }

    public static void showAd()
    {
        print("showing ad");
        AdmobAd.Instance().ShowInterstitialAd();
    }

    public static void loadAd()
    {
        print("loading ad");
        recviedAd = false;
        loadingAd = true;
        AdmobAd.Instance().LoadInterstitialAd(true);
    }


}
