using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    #region panals
    /// <summary>
    /// This panel contains the list of availabe maps
    /// </summary>
    public GameObject MapsPanel;
    /// <summary>
    /// This panel contains the objects that have been used in the level the player created
    /// </summary>
    public GameObject WorldBuildPanels;
    /// <summary>
    /// Start screen panel
    /// </summary>
    public GameObject StartScreenPanel;
    /// <summary>
    /// Create or Play panel
    /// </summary>
    public GameObject CreateAndPlayScreenPanel;
    /// <summary>
    /// menu panel
    /// </summary>
    public GameObject MainScreenPanel;
    #endregion panals
    #region Highlighting Buttons stuff
    /// <summary>
    /// The buttons that will be highlighted for the player to place in track
    /// </summary>
    public GameObject[] Rotating_Buttons;
    #region ImpTracks
    /// <summary>
    /// The button that shows the first part of cross bridge track
    /// </summary>
    public GameObject BridgePart1Btn;
    /// <summary>
    /// The button that shows the second part of cross bridge track
    /// </summary>
    public GameObject BridgePart2Btn;
    #endregion ImpTracks
    #endregion Highlighting Buttons stuff
    /// <summary>
    /// The top view cam
    /// </summary>
    public GameObject TopViewCam;
    /// <summary>
    /// The main cam when player is running the train
    /// </summary>
    public GameObject MainCam;


    /// <summary>
    /// Normal track material
    /// </summary>
    public Material trackMat;
    /// <summary>
    /// The highlighted track material
    /// </summary>
    public Material outlineMat;
    public SpeedController speedcontroller;
    public GameObject NextBtn;
    private int nextcounter = 0;
    /// <summary>
    /// An array of the various objects panels that are displayed on the bottom of the screen
    /// </summary>
    public GameObject[] AllobjectsPanel;
    #region privateVariables
    GameObject TracksPanel;
    /// <summary>
    /// The object of environment build panel
    /// </summary>
    GameObject EnvironmentBuildPanel;
    /// <summary>
    /// The object of all the track objects in the chosen world
    /// </summary>
    GameObject childTracks;
    /// <summary>
    /// The object of the instatiated world/map
    /// </summary>
    GameObject map;
    /// <summary>
    /// This variable is for switching scenario when the back button is pressed
    /// </summary>
    private int NavigationCounter = 0;
    #endregion privateVariables
	// Use this for initialization
	void Start () {
        TracksPanel = WorldBuildPanels.transform.GetChild(1).gameObject;
        EnvironmentBuildPanel = WorldBuildPanels.transform.GetChild(2).gameObject;

        if(!AdmobAdsDisplaying.loadAds && !AdmobAdsDisplaying.showAds)
		{
			AdmobAdsDisplaying.loadAd();
            Debug.Log("Home screen ads loading");
		}
        AdmobAdsDisplaying.RequestBanner();
    }
    #region OnClickFunctions
    public void Back()
    {
        if (NavigationCounter == 3)
        {//when back button is pressed from world run test
            speedcontroller.gameObject.SetActive(false);
            NextBtn.SetActive(false);

            map.GetComponent<Animation>()[map.GetComponent<Animation>().clip.name].speed = 0;//reset train starting point
            TopViewCam.SetActive(true);
            MainCam.SetActive(false);
            WorldBuildPanels.SetActive(true);
            EnvironmentBuildPanel.SetActive(true);
            TracksPanel.SetActive(false);
            NavigationCounter--;
            if(AdmobAdsDisplaying.showAds) AdmobAdsDisplaying.showAd();
			else AdmobAdsDisplaying.loadAd();
        }
        else if (NavigationCounter == 2)
        {//when back button is pressed from EnvironmentBuildPanel screen
            speedcontroller.gameObject.SetActive(false);
            NextBtn.SetActive(true);
            map.GetComponent<Animation>()[map.GetComponent<Animation>().clip.name].speed = 0;//reset train starting point
            TopViewCam.SetActive(true);
            MainCam.SetActive(false);
            WorldBuildPanels.SetActive(true);
            EnvironmentBuildPanel.SetActive(false);
            TracksPanel.SetActive(true);
            NavigationCounter--;
            if(AdmobAdsDisplaying.showAds) AdmobAdsDisplaying.showAd();
			else AdmobAdsDisplaying.loadAd();
        }
        else if (NavigationCounter == 1)
        {//when back button is pressed from tracks setting screen
            if(AdmobAdsDisplaying.showAds) AdmobAdsDisplaying.showAd();
			else AdmobAdsDisplaying.loadAd();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else if (NavigationCounter == 0)
        {
            Home();
        }

    }
    
	public void Home()
    {
        if(AdmobAdsDisplaying.showAds) AdmobAdsDisplaying.showAd();
        else AdmobAdsDisplaying.loadAd();
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// this function is for spawning the map/world on the scene
    /// </summary>
    /// <param name="Map">The map to be instatiated</param>
    public void GenerateMap(GameObject Map)
    {
        
        NavigationCounter = 1;
        map = Instantiate(Map, Map.transform.position, Map.transform.rotation) as GameObject;
        childTracks = map.transform.Find("Tracks").gameObject;
        FindTrackToHighlight();
        MapsPanel.SetActive(false);
        CreateAndPlayScreenPanel.SetActive(true);
        TopViewCam.GetComponent<Panning>().enabled = true;
        TopViewCam.GetComponent<PinchZoom>().enabled = true;
        speedcontroller.Train = map;
        speedcontroller.Wheels = new RotatingObjects[2];
        speedcontroller.Wheels[0] = map.transform.Find("Cylinder_050").transform.GetChild(1).GetComponent<RotatingObjects>();
        speedcontroller.Wheels[1] = map.transform.Find("Cylinder_050").transform.GetChild(2).GetComponent<RotatingObjects>();
        
    }


    void Update()
    {
        if (speedcontroller.gameObject.activeInHierarchy)
        {
  
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }


    //function to find the track to highlight
    public void FindTrackToHighlight()
    { 
        string selectedbtn = string.Empty;
        for (int i = 0; i < childTracks.transform.childCount; i++)
        {
            if (childTracks.transform.GetChild(i).GetComponent<Renderer>().material.name.StartsWith(outlineMat.name))
            {//when the track with highlight material is found
                Calculate_TrackBtns_Rotation(childTracks.transform.GetChild(i).transform , 1);
                //set the track back to the normal material
                childTracks.transform.GetChild(i).GetComponent<Renderer>().material = trackMat;
                if (i < childTracks.transform.childCount - 1)
                {//if the found track is not the final track
                    selectedbtn = childTracks.transform.GetChild(i + 1).name;
                    break;
                }
                else
                {//else if the found track is the final track
                    NavigationCounter = 2;
                    TracksPanel.SetActive(false);
                    EnvironmentBuildPanel.SetActive(true);
                    NextBtn.SetActive(false);
                }
            }
        }

        for (int j = 0; j < TracksPanel.transform.childCount; j++)
        {
            if (TracksPanel.transform.GetChild(j).name == selectedbtn)
            {//if it is the track to be highlighted
                //enable the button
                TracksPanel.transform.GetChild(j).GetComponent<Button>().enabled = true;
                //highlight the button
                TracksPanel.transform.GetChild(j).GetComponent<ButtonHighlighter>().Highlight = true;
            }
            else
            {//if not disable the buttons
                TracksPanel.transform.GetChild(j).GetComponent<Button>().enabled = false;
                //clear the highlighting of the button
                TracksPanel.transform.GetChild(j).GetComponent<ButtonHighlighter>().Highlight = false;
                TracksPanel.transform.GetChild(j).transform.localScale = Vector3.one;
            }
        }
    }
    public void BridgeBtnPressed()
    {
        if (BridgePart1Btn.activeInHierarchy)
        {
            BridgePart1Btn.SetActive(false);
            BridgePart2Btn.SetActive(true);
        }
        else
        {
            BridgePart2Btn.SetActive(false);
            BridgePart1Btn.SetActive(true);
        }
        FindTrackToHighlight();

    }




    public void StartTrain()
    {

        //navigation from scene to world run test
        NavigationCounter = 3;
        TopViewCam.SetActive(false);
        MainCam.GetComponent<MouseRotating>().target = map.transform.GetChild(0).transform;
        MainCam.SetActive(true);
        WorldBuildPanels.SetActive(false);
        speedcontroller.gameObject.SetActive(true);
        for (int i = 0; i < EnvironmentSpawner.Env_Spawner.Env_Objects_List.Count; i++)
        {
            EnvironmentSpawner.Env_Spawner.Env_Objects_List[i].gameObject.AddComponent<Rigidbody>();
            EnvironmentSpawner.Env_Spawner.Env_Objects_List[i].gameObject.GetComponent<Rigidbody>().isKinematic = true;

        }
   
    }
    public void Next()
    {
        //navigation from tracks to setting screen
        NavigationCounter = 2;
        TracksPanel.SetActive(false);
        EnvironmentBuildPanel.SetActive(true);
        NextBtn.SetActive(false);
    }
    #endregion OnClickFunctions
    /// <summary>
    /// This Function is for calculating the rotation of track buttons
    /// </summary>
    /// <param name="track">The track to be calculated</param>
    /// <param name="Action">If to rotate + or -</param>
    public void Calculate_TrackBtns_Rotation(Transform track, int Action)
    {
        float rot = 0;
        if (track.name.StartsWith("Curve_Left"))
        {
            rot = 1;

        }
        else if (track.name.StartsWith("Curve_Right"))
        {
            rot = -1;
        }
        else if (track.name.StartsWith("SemiCircleTrack"))
        {
            rot = 4;
        }
        else rot = 0;
            float Angle = 45 * rot;
        if (Action == 1)
        {
            for (int i = 0; i < Rotating_Buttons.Length; i++)
            {

                Rotating_Buttons[i].GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, Rotating_Buttons[i].GetComponent<RectTransform>().eulerAngles.z + Angle);
            }
        }
        else if (Action == 0)
        {
            for (int i = 0; i < Rotating_Buttons.Length; i++)
            {
                Rotating_Buttons[i].GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, Rotating_Buttons[i].GetComponent<RectTransform>().eulerAngles.z - Angle);
            }
        }
    }
    public void CategoryBtn_Clicked(GameObject myObjectPanel)
    {
        for(int i = 0;i< AllobjectsPanel.Length;i++)
        {
            if(AllobjectsPanel[i] == myObjectPanel)
            {
                AllobjectsPanel[i].GetComponent<Animator>().SetBool("Open", true);
            }
            else
            {
                AllobjectsPanel[i].GetComponent<Animator>().SetBool("Open", false);
            }
        }
    }



   
}
