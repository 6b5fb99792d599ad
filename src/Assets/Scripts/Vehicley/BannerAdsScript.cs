/*
 * Shows a top or bottom banner and refreshes it every ten seconds from
 * XmlDownloaderUnityScript.instance.DownloadBanner. When a download yields no click URL, it falls
 * back to a default image and store link. It also listens to the downloader's static events: a
 * finished XML download starts a new banner fetch, and show_ParentalGate opens an addition quiz. A
 * click stores the current link and, except on Android, goes through that quiz first. A correct
 * answer then opens the banner link or the downloader's interstitial link, depending on
 * Clicked_Adtype.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerAdsScript : MonoBehaviour 
{
    public string Analytics_appname;
    private string bannerLink;
    [SerializeField] private Image bottomBanner;
    [SerializeField] private Image topBanner;
    [SerializeField] private Sprite defaultBannerImg;

    public enum BannerType
    {
        Top,
        Bottom
    }
    /// <summary>
    /// Chooses which banner's parent panel Start shows; the other panel is hidden.
    /// </summary>
    public BannerType bannerType;

    private string displayText;
    private string clickedUrl;

    public GameObject ParentalGate;
    public InputField parental_inputtext;
    /// <summary>
    /// Expected sum for the current quiz question, set by DoParentalGateStuff and checked by
    /// parental_Submit.
    /// </summary>
    private int parental_result;
    public Text parental_questtext;

    // Use this for initialization
    void Start () 
    {
        // The first repeat fires after 0.1 s, by which time the panel below has been chosen.
        DisplayBannerAds();

        if ( bannerType == BannerType.Bottom ) 
        {
            bottomBanner.gameObject.transform.parent.gameObject.SetActive (true);
            topBanner.gameObject.transform.parent.gameObject.SetActive (false);
        }

        else if( bannerType == BannerType.Top )
        {
            bottomBanner.gameObject.transform.parent.gameObject.SetActive (false);
            topBanner.gameObject.transform.parent.gameObject.SetActive (true);
        }
    }

    void OnEnable()
    {
        // The static events reach this component only while it is enabled, because OnDisable
        // removes the same handlers.
        XmlDownloaderUnityScript.finishedDownloadingXML += HandlefinishedDownloadingXML;
        XmlDownloaderUnityScript.show_ParentalGate += show_ParentalGate;
    }

    void OnDisable()
    {
        XmlDownloaderUnityScript.finishedDownloadingXML -= HandlefinishedDownloadingXML;
        XmlDownloaderUnityScript.show_ParentalGate -= show_ParentalGate;
    }

    void showBannerAds()
    {
        // Both banners share one sprite, so a fetch is needed only while either of them is
        // visible.
        if (bottomBanner.gameObject.activeInHierarchy || topBanner.gameObject.activeInHierarchy) 
        {
            StartCoroutine (XmlDownloaderUnityScript.instance.DownloadBanner (delegate(Sprite _sprite, string _urlToClick, string _displaytxt) {
                // A null click URL is treated as no banner, and the default image is used instead.
                if (_urlToClick != null) {
                    Debug.Log ("banner img downloaded");
                    bottomBanner.sprite = _sprite;
                    topBanner.sprite = _sprite;
                    bannerLink = _urlToClick;

                    // Banner images become fully opaque and their parent panels 60% opaque.
                    Color color = bottomBanner.color;
                    color.a = 1f;
                    bottomBanner.color = color;

                    Color color1 = topBanner.color;
                    color1.a = 1f;
                    topBanner.color = color1;

                    Color temp = bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color;
                    temp.a = 0.6f;
                    bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp;

                    Color temp1 = topBanner.transform.parent.gameObject.GetComponent<Image> ().color;
                    temp1.a = 0.6f;
                    topBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp1;

                    displayText = _displaytxt;
                } else {
                    ShowDefaultImg ();
                }
            }));
        }
    }


    void show_ParentalGate()
    {     
        DoParentalGateStuff();
    }

    void DoParentalGateStuff()
    {
        ParentalGate.SetActive (true);
        parental_inputtext.text = string.Empty;
        // The integer Range excludes its maximum, so n1 is 10–19 and n2 is 0–9, which makes the
        // sum 10–28 and always two digits.
        int n1 = UnityEngine.Random.Range (10, 20);
        int n2 = UnityEngine.Random.Range (0, 10);

        parental_questtext.text = string.Format ("{0} + {1} =", n1, n2);

        parental_result = n1 + n2;
    }

    public void parental_Submit()
    {
        // Only two-character answers are checked, matching the two-digit sums; other lengths are
        // ignored and left in the field.
        if (parental_inputtext.text.Length == 2)
        {
            if (int.Parse (parental_inputtext.text).Equals (parental_result)) 
            {
                // Clicked_Adtype is set before the quiz is shown and decides which link opens
                // after a correct answer.
                if (XmlDownloaderUnityScript.instance.Clicked_Adtype == "Banner") 
                {
                    NavigateToBannerUrl (clickedUrl);
                }

                else if( XmlDownloaderUnityScript.instance.Clicked_Adtype == "Interstitial" )
                {
                    XmlDownloaderUnityScript.instance.NavigateToInterstitialUrl();
                }
                ParentalGate.SetActive (false);
            } 
            else 
            {
                // A wrong answer clears the field but keeps the same question and sum.
                parental_inputtext.text = string.Empty;
            }
        }
    }

    public void parental_goback()
    {
        ParentalGate.SetActive (false);
    }


    /// <summary>
    /// On success it fetches the banner the same way showBannerAds does; otherwise it falls back to
    /// the default image.
    /// </summary>
    void HandlefinishedDownloadingXML(bool finished)
    {
        if( finished )
        {
            StartCoroutine (XmlDownloaderUnityScript.instance.DownloadBanner (delegate(Sprite _sprite, string _urlToClick, string _displaytxt) {
                if (_urlToClick != null) {
                    Debug.Log ("banner img downloaded");
                    bottomBanner.sprite = _sprite;
                    topBanner.sprite = _sprite;
                    bannerLink = _urlToClick;

                    Color color = bottomBanner.color;
                    color.a = 1f;
                    bottomBanner.color = color;

                    Color color1 = topBanner.color;
                    color1.a = 1f;
                    topBanner.color = color1;

                    Color temp = bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color;
                    temp.a = 0.6f;
                    bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp;

                    Color temp1 = topBanner.transform.parent.gameObject.GetComponent<Image> ().color;
                    temp1.a = 0.6f;
                    topBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp1;

                    displayText = _displaytxt;
                } else {
                    ShowDefaultImg ();
                }
            }));

        }
        else
        {
            Debug.Log("no xml file or no internet connection");
            ShowDefaultImg();
        }
    }

    void ShowDefaultImg()
    {
        Debug.Log ("Showing default img");
        bottomBanner.sprite = defaultBannerImg;
        topBanner.sprite = defaultBannerImg;

        Color color = bottomBanner.color;
        color.a = 1f;
        bottomBanner.color = color;

        Color color1 = topBanner.color;
        color1.a = 1f;
        topBanner.color = color1;

        Color temp = bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color;
        temp.a = 0.6f;
        bottomBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp;

        Color temp1 = topBanner.transform.parent.gameObject.GetComponent<Image> ().color;
        temp1.a = 0.6f;
        topBanner.transform.parent.gameObject.GetComponent<Image> ().color = temp1;

        // The default link points to the store page for the current platform.
        if (Application.platform == RuntimePlatform.Android) 
        {
            bannerLink = "https://play.google.com/store/apps/details?id=com.example.nurseryrhymes&hl=en";
        } 
        else 
        {
            bannerLink = "https://itunes.apple.com/in/app/example-nursery-rhymes/id000000000?mt=8";
        }
    }

    public void BannerAdsClicked()
    {
        // The link is copied at click time, so a banner refresh during the quiz doesn't change
        // where a correct answer leads.
        clickedUrl = bannerLink;
        // Android opens the link straight away; other platforms must pass the parental quiz first.
        if (Application.platform == RuntimePlatform.Android) 
        {
            NavigateToBannerUrl(clickedUrl);
        }
        else
        {
            XmlDownloaderUnityScript.instance.Clicked_Adtype = "Banner";
            show_ParentalGate();
        }
    }

    private void NavigateToBannerUrl(string urlLink)
    {
        if (Application.platform == RuntimePlatform.Android) 
        {
            Application.OpenURL (urlLink);
        } 
        else 
        {
            // Off Android, extra query parameters carrying Analytics_appname are appended to the
            // link.
            string urlWithToken = urlLink + "&ct=SmallBannerAds-" + Analytics_appname + "&mt=8";
            Application.OpenURL (urlWithToken);
        }
    }

    public void DisplayBannerAds()
    {
        // Repeats every 10 s until HideBannerAds cancels it by the same method name.
        InvokeRepeating ("showBannerAds", 0.1f, 10f);
    }

    public void HideBannerAds()
    {
        CancelInvoke ("showBannerAds");
    }

}
