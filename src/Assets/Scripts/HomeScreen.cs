/*
 * Runs the home screen. It starts an interstitial load unless one is already loading or ready,
 * requests a banner, loads scene 1 on Play, and handles exiting with Escape. Escape sets exitapp,
 * and the next Update consumes it. If not already exiting, that Update shows a loaded
 * interstitial, or else opens the exit panel and loads one. While exited is set and both ad flags
 * are clear, the panel is shown every frame until ExitNo clears exited.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeScreen : MonoBehaviour {
    
    public static bool isplaybtnclicked = false;
    

    public GameObject XmlCanvas;
    public bool exited = false;
    public GameObject exitPanel;

    public static bool exitapp = false;
    public static bool backpressed = false;


    private void Start()
    {
        // Static flags survive scene loads, so they are reset each time this screen starts.
        exitapp = false;
        backpressed = false;

        if(!AdmobAdsDisplaying.loadAds && !AdmobAdsDisplaying.showAds)
		{
			AdmobAdsDisplaying.loadAd();
            Debug.Log("Home screen ads loading");
		}
        AdmobAdsDisplaying.RequestBanner();
    }

    /// <summary>
	/// The Play button
	/// </summary>
	
	public void Play()
	{
        isplaybtnclicked = true;
        SceneManager.LoadScene(1);
         // LoadScene completes after this frame, so this ad call still runs.
         if(AdmobAdsDisplaying.showAds) AdmobAdsDisplaying.showAd();
            else AdmobAdsDisplaying.loadAd();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            exitapp = true;

        }
        if (exitapp)
        {
            exitapp = false;
            backpressed = false;

                // exited stops repeated Escape presses from showing more ads while the exit prompt
                // is pending.
                if (!exited)
                {
                    exited = true;

                    
                    if (AdmobAdsDisplaying.interstitial.IsLoaded())
                    {
                        AdmobAdsDisplaying.showAd();
                    }
                    else
                    {
                    exitPanel.SetActive(true);

                        AdmobAdsDisplaying.loadAd();

                    }




                }




        }


        if(!AdmobAdsDisplaying.showAds && !AdmobAdsDisplaying.loadAds && exited)
        {
            Debug.Log("show exit screen");
			exitPanel.SetActive(true);
		}
        
    }

    public void ExitYes()
    {
        Application.Quit();

    }
    public void ExitNo()
    {
        exited = false;

        exitPanel.SetActive(false);
    }
}
