// The Home scene's jobs: the interstitial, Play, the exit flow, the cross-promotion banner and its parental gate, and the two ad scripts.
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    const string FirstBanner = "https://play.google.com/store/apps/details?id=com.example.trainworld";
    const string SecondBanner = "https://play.google.com/store/apps/details?id=com.example.farmanimals";

    [Fact]
    public void HomeScreenLoadsAnInterstitialAndRequestsABanner()
    {
        Game.Start();
        Assert.True(AdmobAdsDisplaying.interstitial.IsLoaded());
        Assert.True(AdmobAdsDisplaying.showAds);
        Assert.Contains("Banner ad shows", Game.Output);
    }

    [Fact]
    public void PlayShowsTheReadyInterstitialThenTheGameScene()
    {
        Game.Start();
        string console = Game.Play("click Play");
        Assert.Contains("HandleInterstitialOpened", console);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Game.Find("GameManager"));
        Assert.Null(Game.Find("HomeScreen"));
        Assert.NotNull(Game.Find("Ads"));
    }

    [Fact]
    public void PlayLoadsAnInterstitialWhenNoneIsReady()
    {
        Game.Start();
        AdmobAdsDisplaying.HandleInterstitialFailedToLoad(null, new AdFailedToLoadEventArgs { Message = "No fill" });
        Assert.False(AdmobAdsDisplaying.loadAds || AdmobAdsDisplaying.showAds);
        string console = Game.Play("click Play");
        Assert.DoesNotContain("HandleInterstitialOpened", console);
        Assert.Contains("loading ad", console);
        Assert.True(AdmobAdsDisplaying.showAds);
    }

    [Fact]
    public void BackKeyShowsTheReadyInterstitialThenTheExitPanelAndYesQuits()
    {
        Game.Start();
        string console = Game.Play("key Escape");
        Assert.True(console.IndexOf("HandleInterstitialClosed") < console.IndexOf("show exit screen"));
        Assert.True(Game.Find("ExitPanel").activeSelf);
        Game.Play("click Yes");
        Assert.True(Application.quit);
    }

    [Fact]
    public void WithoutAReadyInterstitialTheExitPanelShowsAtOnceAndNoClosesIt()
    {
        Game.Start();
        Game.Play("key Escape", "click No");
        Assert.False(Game.Find("ExitPanel").activeSelf);
        Assert.False(AdmobAdsDisplaying.interstitial.IsLoaded());
        string console = Game.Play("key Escape");
        Assert.DoesNotContain("showing ad", console);
        Assert.Contains("loading ad", console);
        Assert.True(Game.Find("ExitPanel").activeSelf);
        Assert.False(Application.quit);
    }

    [Fact]
    public void TheBannerComesFromTheXmlEveryTenSecondsAndOpensItsLinkOnAndroid()
    {
        Game.Start(RuntimePlatform.Android);
        Game.Play("frames 10");
        Assert.True(Game.Find("BottomBannerBack").activeSelf);
        Assert.False(Game.Find("TopBannerBack").activeSelf);
        Assert.Equal("banner.png", Game.Get<Image>("BottomBanner").sprite.name);
        Assert.Contains("OpenURL: " + SecondBanner + "\n", Game.Play("click BottomBanner"));
        Assert.Contains("OpenURL: " + FirstBanner + "\n", Game.Play("frames 500", "click BottomBanner"));
        Assert.Contains("OpenURL: " + SecondBanner + "\n", Game.Play("frames 500", "click BottomBanner"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("missing.xml")]
    [InlineData("banner.png")]
    public void WithoutTheXmlTheDefaultBannerShowsWithTheStoreLink(string file)
    {
        Game.Start(RuntimePlatform.Android);
        Action home = SceneManager.scenes[0];
        SceneManager.scenes[0] = () =>
        {
            home();
            XmlDownloaderUnityScript xml = Game.Get<XmlDownloaderUnityScript>("XmlCanvas");
            xml.xmlUrl = file == "" ? "" : new Uri(new Uri(xml.xmlUrl), file).AbsoluteUri;
        };
        SceneManager.LoadScene(0);
        Assert.Contains("Showing default img", Game.Play("frames 10"));
        Assert.Equal("DefaultBanner", Game.Get<Image>("BottomBanner").sprite.name);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.nurseryrhymes", Game.Play("click BottomBanner"));
    }

    static string Answer(int offset)
    {
        int[] numbers = Game.Get<Text>("Question").text.Split(' ').Where(w => char.IsDigit(w[0])).Select(int.Parse).ToArray();
        return (numbers[0] + numbers[1] + offset).ToString();
    }

    [Fact]
    public void AClickedBannerAsksTheParentalGateAndARightAnswerOpensItsLink()
    {
        Game.Start();
        Game.Play("frames 10", "click BottomBanner");
        Assert.True(Game.Find("ParentalGate").activeSelf);
        Assert.EndsWith(" =", Game.Get<Text>("Question").text);
        string console = Game.Play("type " + Answer(0), "click Submit");
        Assert.Contains("OpenURL: " + SecondBanner + "&ct=SmallBannerAds-TrainTracks&mt=8", console);
        Assert.False(Game.Find("ParentalGate").activeSelf);
    }

    [Fact]
    public void TheParentalGateClearsAWrongAnswerIgnoresAShortOneAndGoBackClosesIt()
    {
        Game.Start();
        Game.Play("frames 10", "click BottomBanner", "type 5", "click Submit");
        Assert.Equal("5", Game.Get<InputField>("Answer").text);
        string console = Game.Play("type " + Answer(1), "click Submit");
        Assert.DoesNotContain("OpenURL", console);
        Assert.Equal("", Game.Get<InputField>("Answer").text);
        Assert.True(Game.Find("ParentalGate").activeSelf);
        Game.Play("click GoBack");
        Assert.False(Game.Find("ParentalGate").activeSelf);
    }

    [Fact]
    public void TheCrossPromotionInterstitialOpensItsLinkOnAndroidElseThroughTheGate()
    {
        Game.Start(RuntimePlatform.Android);
        Assert.Contains("OpenURL: " + FirstBanner + "\n", Game.Play("frames 2", "click Interstitial"));
        Assert.False(Game.Find("ParentalGate").activeSelf);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Game.Play("click Interstitial");
        Assert.Equal("Interstitial", XmlDownloaderUnityScript.instance.Clicked_Adtype);
        Assert.Contains("OpenURL: " + FirstBanner + "\n", Game.Play("type " + Answer(0), "click Submit"));
    }

    [Fact]
    public void AdSettingFollowsThePluginsInterstitial()
    {
        Game.Start();
        Game.Play("click LoadAd");
        Assert.True(AdSetting.recviedAd);
        Assert.False(AdSetting.loadingAd);
        Assert.Contains("dismmised ad", Game.Play("click ShowAd"));
        Assert.True(AdSetting.shownAd);
        Assert.False(AdSetting.recviedAd);
    }

    [Fact]
    public void AdmobAdsDisplayingFollowsTheInterstitialsEvents()
    {
        Game.Start();
        Assert.True(AdmobAdsDisplaying.loadAds && AdmobAdsDisplaying.showAds);
        bool showAdsWhenOpened = true;
        AdmobAdsDisplaying.interstitial.OnAdOpening += (sender, args) => showAdsWhenOpened = AdmobAdsDisplaying.showAds;
        AdmobAdsDisplaying.showAd();
        Assert.False(showAdsWhenOpened);
        Assert.False(AdmobAdsDisplaying.loadAds || AdmobAdsDisplaying.showAds);
    }
}
