using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Downloads the cross-promotion XML: the banners (image, link, text) and the interstitial's link
/// </summary>
public class XmlDownloaderUnityScript : MonoBehaviour
{
    public static XmlDownloaderUnityScript instance;

    public static event Action<bool> finishedDownloadingXML;
    public static event Action show_ParentalGate;

    /// <summary>
    /// The address of the cross-promotion XML
    /// </summary>
    public string xmlUrl;
    /// <summary>
    /// The kind of ad that was clicked last, "Banner" or "Interstitial"
    /// </summary>
    [HideInInspector]
    public string Clicked_Adtype;

    private List<XmlElement> banners = new List<XmlElement>();
    private int bannerIndex = 0;
    private string interstitialUrl;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        bool downloaded = false;
        if (!string.IsNullOrEmpty(xmlUrl))
        {
            WWW www = new WWW(xmlUrl);
            yield return www;
            downloaded = www.error == null && ReadXml(www.text);
        }
        if (finishedDownloadingXML != null)
            finishedDownloadingXML(downloaded);
    }

    bool ReadXml(string xml)
    {
        XmlDocument document = new XmlDocument();
        try
        {
            document.LoadXml(xml);
        }
        catch (XmlException)
        {
            return false;
        }
        foreach (XmlElement banner in document.GetElementsByTagName("banner"))
        {
            banners.Add(banner);
        }
        XmlElement interstitial = document.GetElementsByTagName("interstitial")[0] as XmlElement;
        interstitialUrl = interstitial != null ? interstitial.GetAttribute("link") : null;
        return true;
    }

    /// <summary>
    /// Downloads the next banner's image and hands it on with its link and text; a null link when there is no banner
    /// </summary>
    public IEnumerator DownloadBanner(Action<Sprite, string, string> callback)
    {
        if (banners.Count == 0)
        {
            callback(null, null, null);
            yield break;
        }
        XmlElement banner = banners[bannerIndex];
        bannerIndex = (bannerIndex + 1) % banners.Count;

        WWW www = new WWW(new Uri(new Uri(xmlUrl), banner.GetAttribute("image")).AbsoluteUri);
        yield return www;

        if (www.error != null)
        {
            callback(null, null, null);
        }
        else
        {
            Texture2D texture = www.texture;
            callback(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)), banner.GetAttribute("link"), banner.GetAttribute("text"));
        }
    }

    /// <summary>
    /// The cross-promotion interstitial's click
    /// </summary>
    public void InterstitialAdsClicked()
    {
        Clicked_Adtype = "Interstitial";
        if (Application.platform == RuntimePlatform.Android)
        {
            NavigateToInterstitialUrl();
        }
        else if (show_ParentalGate != null)
        {
            show_ParentalGate();
        }
    }

    public void NavigateToInterstitialUrl()
    {
        Application.OpenURL(interstitialUrl);
    }
}
