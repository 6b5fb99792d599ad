// What the Home scene does: the interstitial, Play, the exit flow, the cross-promotion banner, its parental gate, and the ad scripts.
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// First and Second are the two store links the bottom banner alternates between. Assertions
    /// append "\n" so they match only a link opened with nothing after it, unlike the longer link
    /// the parental gate opens.
    /// </summary>
    const string First = "OpenURL: https://play.google.com/store/apps/details?id=com.example.trainworld";
    const string Second = "OpenURL: https://play.google.com/store/apps/details?id=com.example.farmanimals";

    [Fact]
    public void HomeScreenLoadsAnInterstitialAndRequestsABanner()
    {
        Game.Start();
        // Start must leave a loaded interstitial with showAds set, because the Play and back-key
        // tests expect an ad to be ready.
        Assert.True(AdmobAdsDisplaying.interstitial.IsLoaded() && AdmobAdsDisplaying.showAds);
        Assert.Contains("Banner ad shows", Game.Output);
    }

    [Fact]
    public void PlayShowsTheReadyInterstitialThenTheGameScene()
    {
        Game.Start();
        // Game.Play returns the console output of its actions, so the opened handler must log
        // before the switch to build index 1.
        Assert.Contains("HandleInterstitialOpened", Game.Play("click Play"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Game.Find("GameManager"));
    }

    [Fact]
    public void AfterAnInterstitialFailsToLoadPlayLoadsAnother()
    {
        Game.Start();
        // Calling the failure handler directly simulates a no-fill; it has to clear both loadAds
        // and showAds, after which Play skips the ad and sets showAds again while requesting
        // another.
        AdmobAdsDisplaying.HandleInterstitialFailedToLoad(null, new AdFailedToLoadEventArgs { Message = "No fill" });
        Assert.False(AdmobAdsDisplaying.loadAds || AdmobAdsDisplaying.showAds);
        Assert.DoesNotContain("HandleInterstitialOpened", Game.Play("click Play"));
        Assert.True(AdmobAdsDisplaying.showAds);
    }

    [Fact]
    public void BackKeyShowsTheReadyInterstitialThenTheExitPanelAndYesQuits()
    {
        Game.Start();
        string console = Game.Play("key Escape");
        // Comparing positions in the output checks order: the exit panel is logged only after the
        // interstitial has closed.
        Assert.True(console.IndexOf("HandleInterstitialClosed") < console.IndexOf("show exit screen"));
        Assert.True(Game.Find("ExitPanel").activeSelf);
        Game.Play("click Yes");
        Assert.True(Application.quit);
    }

    [Fact]
    public void WithoutAReadyInterstitialTheExitPanelShowsAtOnceAndNoClosesIt()
    {
        Game.Start();
        // Escape then No must leave the panel closed, and the next Escape must open it without
        // logging "showing ad" while showAds is true again.
        Game.Play("key Escape", "click No");
        Assert.False(Game.Find("ExitPanel").activeSelf);
        Assert.DoesNotContain("showing ad", Game.Play("key Escape"));
        Assert.True(Game.Find("ExitPanel").activeSelf && AdmobAdsDisplaying.showAds);
        Assert.False(Application.quit);
    }

    [Fact]
    public void TheBannerComesFromTheXmlEveryTenSecondsAndOpensItsLinkOnAndroid()
    {
        Game.Start(RuntimePlatform.Android);
        // Ten frames give the XML time to load and fill the bottom banner only.
        Game.Play("frames 10");
        Assert.True(Game.Find("BottomBannerBack").activeSelf && !Game.Find("TopBannerBack").activeSelf);
        Assert.Equal("banner.png", Game.Get<Image>("BottomBanner").sprite.name);
        Assert.Contains(Second + "\n", Game.Play("click BottomBanner"));
        // Each further 500 frames moves to the next XML entry, so with two entries the clicks open
        // Second, First, Second.
        Assert.Contains(First + "\n", Game.Play("frames 500", "click BottomBanner"));
        Assert.Contains(Second + "\n", Game.Play("frames 500", "click BottomBanner"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("missing.xml")]
    [InlineData("banner.png")]
    public void WithoutTheXmlTheDefaultBannerShowsWithTheStoreLink(string file)
    {
        Game.Start(RuntimePlatform.Android);
        // The home scene's loader is wrapped so xmlUrl is replaced after the scene is built and
        // before the frames run. The cases are an empty URL, a file that is not there and a file
        // that is not XML, and each must fall back to DefaultBanner and its own store link.
        Action home = SceneManager.scenes[0];
        SceneManager.scenes[0] = () =>
        {
            home();
            XmlDownloaderUnityScript xml = Game.Get<XmlDownloaderUnityScript>("XmlCanvas");
            // Resolving the file against the current URL keeps the same folder and replaces only
            // the last segment.
            xml.xmlUrl = file == "" ? "" : new Uri(new Uri(xml.xmlUrl), file).AbsoluteUri;
        };
        SceneManager.LoadScene(0);
        Game.Play("frames 10");
        Assert.Equal("DefaultBanner", Game.Get<Image>("BottomBanner").sprite.name);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.nurseryrhymes", Game.Play("click BottomBanner"));
    }

    /// <summary>
    /// Sums every word of the question that starts with a digit and adds offset; for "3 + 4 =" the
    /// result is "7", and offset 1 gives a wrong "8".
    /// </summary>
    static string Answer(int offset) =>
        (Game.Get<Text>("Question").text.Split(' ').Where(w => char.IsDigit(w[0])).Sum(int.Parse) + offset).ToString();

    [Fact]
    public void AClickedBannerAsksTheParentalGateAndARightAnswerOpensItsLink()
    {
        Game.Start();
        Game.Play("frames 10", "click BottomBanner");
        Assert.EndsWith(" =", Game.Get<Text>("Question").text);
        Assert.Contains(Second + "&ct=SmallBannerAds-TrainTracks&mt=8", Game.Play("type " + Answer(0), "click Submit"));
        Assert.False(Game.Find("ParentalGate").activeSelf);
    }

    [Fact]
    public void TheParentalGateClearsAWrongAnswerIgnoresAShortOneAndGoBackClosesIt()
    {
        Game.Start();
        // A one-character answer stays in the field and opens nothing. A wrong full answer then
        // empties the field.
        Game.Play("frames 10", "click BottomBanner", "type 5", "click Submit");
        Assert.Equal("5", Game.Get<InputField>("Answer").text);
        Assert.DoesNotContain("OpenURL", Game.Play("type " + Answer(1), "click Submit"));
        Assert.Equal("", Game.Get<InputField>("Answer").text);
        Game.Play("click GoBack");
        Assert.False(Game.Find("ParentalGate").activeSelf);
    }

    [Fact]
    public void TheCrossPromotionInterstitialOpensItsLinkOnAndroidElseThroughTheGate()
    {
        Game.Start(RuntimePlatform.Android);
        // On Android the cross-promotion click opens First directly. With the platform switched to
        // LinuxPlayer, the same click goes through the gate, and the right answer opens the same
        // link.
        Assert.Contains(First + "\n", Game.Play("frames 2", "click Interstitial"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Game.Play("click Interstitial");
        Assert.Contains(First + "\n", Game.Play("type " + Answer(0), "click Submit"));
    }

    [Fact]
    public void AdSettingFollowsThePluginsInterstitial()
    {
        Game.Start();
        Game.Play("click LoadAd");
        // Loading must clear loadingAd and set recviedAd, and showing must set shownAd and clear
        // recviedAd.
        Assert.True(AdSetting.recviedAd && !AdSetting.loadingAd);
        Game.Play("click ShowAd");
        Assert.True(AdSetting.shownAd && !AdSetting.recviedAd);
    }

    [Fact]
    public void AdmobAdsDisplayingFollowsTheInterstitialsEvents()
    {
        Game.Start();
        bool showAdsWhenOpened = true;
        // Records showAds at the moment the ad opens, so the test proves it was already cleared by
        // then.
        AdmobAdsDisplaying.interstitial.OnAdOpening += (sender, args) => showAdsWhenOpened = AdmobAdsDisplaying.showAds;
        AdmobAdsDisplaying.showAd();
        Assert.False(showAdsWhenOpened || AdmobAdsDisplaying.loadAds || AdmobAdsDisplaying.showAds);
    }
}
