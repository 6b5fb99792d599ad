// The start: does Unity's part for the game's scripts. It builds the two scenes in code as the editor joined them,
// runs the frames, plays the input lines of standard input (README.md) and prints the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Added to the panels, buttons and texts built below so each of them carries a RectTransform.
    /// </summary>
    static readonly Type UI = typeof(RectTransform);

    /// <summary>
    /// Runs Start once, then plays standard input a line at a time until input runs out or
    /// Application.quit turns true. The quit check comes first, so no line is read after a quit.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            Line(line);
        }
    }

    /// <summary>
    /// Registers the two scenes, loads the Home scene and lets it start
    /// </summary>
    public static void Start()
    {
        // Layer 8 is named before any scene is built, so a lookup of "TrackLayer" finds the layer
        // that Map puts the track pieces on.
        LayerMask.names[8] = "TrackLayer";
        // The slots hold the builder methods themselves rather than built scenes: index 0 is Home
        // and index 1 is the game.
        SceneManager.scenes[0] = HomeScene;
        SceneManager.scenes[1] = GameScene;
        SceneManager.LoadScene(0);
        // Runs one frame so the Home scene's scripts have started before the first input line is
        // played.
        Line("frames 1");
    }

    /// <summary>
    /// Plays one input line, then lets its frames run
    /// </summary>
    public static void Line(string line)
    {
        // Empty words are dropped, so repeated spaces don't shift the arguments. A blank line
        // returns before the frame loop, so it runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // With more than two words, the last two give x and y, so "click Play 100 200" gives (100,
        // 200). Otherwise the current mouse position is reused.
        Vector2 at = words.Length > 2 ? new Vector2(Number(words[^2]), Number(words[^1])) : Input.mousePosition;
        // Each command is followed by one frame, except "frames", which sets the count itself;
        // "frames 0" runs none.
        int frames = 1;
        switch (words[0])
        {
            case "click":
                // More than two words means a place was given, so the finger also lets go there.
                Click(words[1], words.Length > 2, at);
                break;
            case "down":
                Finger(TouchPhase.Began, at);
                break;
            case "move":
                Finger(TouchPhase.Moved, at);
                break;
            case "up":
                Finger(TouchPhase.Ended, at);
                break;
            case "pinch":
                // Pinch runs a frame of its own before the frame that follows every command.
                Pinch(Number(words[1]));
                break;
            case "key":
                // The word must name a KeyCode member exactly, or Enum.Parse throws.
                Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
                break;
            case "type":
                // Fills the first active object that has an InputField, in Engine.objects order,
                // and First throws if there is none. Only one word is taken, so text with spaces
                // can't be typed.
                Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<InputField>()).First(f => f != null).text = words[1];
                break;
            case "frames":
                frames = int.Parse(words[1]);
                break;
            case "dump":
                // Without a name, dumps every active object. With a name, dumps every object, on
                // or off, that has that name as one of its path parts.
                Dump(words.Length > 1 ? words[1] : null);
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
        // Stops early once a frame sets Application.quit.
        for (int i = 0; i < frames && !Application.quit; i++)
        {
            // a scene that has just loaded starts before the next input, as its first frame shows
            if (Engine.Frame()) Engine.Frame();
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// deltaPosition is measured from Input.mousePosition, not from the previous touch. For
    /// example, with the mouse at (0, 0), "move 30 10" gives a delta of (30, 10).
    /// </summary>
    static void Finger(TouchPhase phase, Vector2 at)
    {
        Input.touches = new List<Touch> { new Touch { phase = phase, position = at, deltaPosition = at - (Vector2)Input.mousePosition } };
    }

    /// <summary>
    /// Two fingers move apart (or together) in one frame, then let go
    /// </summary>
    static void Pinch(float apart)
    {
        // Each finger sits 100 plus half the spread from the centre. With apart 40 on a screen 800
        // wide, the fingers end at x = 280 and x = 520, each having moved 20 outwards, so they go
        // from 200 apart to 240 apart. A negative value pinches them together.
        float half = 100 + apart / 2, y = Screen.height / 2;
        Input.touches = new List<Touch>
        {
            new Touch { phase = TouchPhase.Moved, position = new Vector2(Screen.width / 2 - half, y), deltaPosition = new Vector2(-apart / 2, 0) },
            new Touch { phase = TouchPhase.Moved, position = new Vector2(Screen.width / 2 + half, y), deltaPosition = new Vector2(apart / 2, 0) }
        };
        // The Moved touches need a frame of their own to be seen before they are swapped for the
        // Ended ones, which the caller's next frame shows.
        Engine.Frame();
        // The Ended touches keep their positions, but deltaPosition is left at its default.
        Input.touches = Input.touches.Select(t => new Touch { phase = TouchPhase.Ended, position = t.position }).ToList();
    }

    /// <summary>
    /// The event system's part: a press on an active, enabled button; with a place, the finger lets go there
    /// </summary>
    static void Click(string name, bool fingerThere, Vector2 at)
    {
        // Takes the first object with this name that is active and has a Button. A same-named
        // button under a hidden panel is skipped, so a panel's buttons can only be pressed while
        // the panel is shown.
        Button button = Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        // A disabled button is refused like a missing one, and nothing changes, not even the mouse
        // position.
        if (button == null || !button.enabled)
        {
            Console.WriteLine(name + " can't be pressed");
            return;
        }
        // The mouse moves before the handler runs, so a handler reading Input.mousePosition sees
        // the given place. Without a place, the mouse stays where it was.
        Input.mousePosition = at;
        if (fingerThere) Finger(TouchPhase.Ended, at);
        // An exception from the handler is printed and the run goes on, and the line's frame still
        // runs afterwards.
        try
        {
            button.onClick();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    static void Dump(string name)
    {
        // A name must match a whole path part, so "Map1" finds the map and all of its children,
        // but not objects whose names only contain it.
        foreach (GameObject o in Engine.objects.Where(o => name == null ? o.activeInHierarchy : PathOf(o.transform).Split('/').Contains(name)))
        {
            Transform t = o.transform;
            Console.WriteLine(PathOf(t) + (o.activeInHierarchy ? "" : " (off)") + " position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
            foreach (Component c in o.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                // Public instance and static fields are read by reflection, and delegates such as
                // Button.onClick are left out. Non-public serialized fields are not shown.
                var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)).Select(f => f.Name + " " + Show(f.GetValue(c)));
                // Animation and Animator print their play state instead of their fields: the
                // clip's time and speed, or the Open bool.
                if (c is Animation animation) fields = new[] { animation[animation.clip.name].ToString() };
                if (c is Animator animator) fields = new[] { "Open " + animator.GetBool("Open") };
                // Only a Behaviour can be marked disabled.
                Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + ": " + string.Join(", ", fields));
            }
        }
    }

    /// <summary>
    /// Recurses up to the root, giving "TopViewCam" for a root object and "Map1/Tracks/Straight"
    /// for a track piece.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static string Show(object value)
    {
        // Uses UnityEngine.Object's truth test, so an object that tests false prints as null.
        // Lists are printed in brackets with each item shown the same way, and a string is printed
        // as itself rather than as a list.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value is IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
        return value == null ? "null" : value.ToString();
    }

    static GameObject New(string name, GameObject parent, params Type[] components)
    {
        GameObject o = new GameObject(name, components);
        // Without a parent, the object stays at the scene root.
        if (parent != null) o.transform.parent = parent.transform;
        return o;
    }

    static Button NewButton(string name, GameObject parent, Action onClick, params Type[] components)
    {
        // Every button gets a RectTransform, an Image and a Button after any extra components, and
        // onClick is set directly, as the editor would join it.
        Button button = New(name, parent, components.Concat(new[] { UI, typeof(Image), typeof(Button) }).ToArray()).GetComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    /// <summary>
    /// The editor's part for a private [SerializeField]
    /// </summary>
    static void Set(object script, string field, object value)
    {
        // GetField finds only a non-public instance field declared on the script's own type. A
        // wrong name gives null, and SetValue on it then throws.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }

    static void HomeScene()
    {
        HomeScreen home = New("HomeScreen", null, typeof(HomeScreen)).GetComponent<HomeScreen>();
        New("Ads", null, typeof(AdmobAdsDisplaying));
        GameObject adSetting = New("AdSetting", null, typeof(AdSetting));
        NewButton("LoadAd", adSetting, AdSetting.loadAd);
        NewButton("ShowAd", adSetting, AdSetting.showAd);

        NewButton("Play", null, home.Play);
        home.exitPanel = New("ExitPanel", null, UI);
        NewButton("Yes", home.exitPanel, home.ExitYes);
        NewButton("No", home.exitPanel, home.ExitNo);
        // The exit panel's Yes and No buttons can't be clicked until something shows the panel.
        home.exitPanel.SetActive(false);

        home.XmlCanvas = New("XmlCanvas", null, UI, typeof(XmlDownloaderUnityScript));
        XmlDownloaderUnityScript xml = home.XmlCanvas.GetComponent<XmlDownloaderUnityScript>();
        xml.xmlUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "promo", "promo.xml")).AbsoluteUri;
        NewButton("Interstitial", home.XmlCanvas, xml.InterstitialAdsClicked);

        BannerAdsScript banner = New("BannerAds", null, UI, typeof(BannerAdsScript)).GetComponent<BannerAdsScript>();
        banner.bannerType = BannerAdsScript.BannerType.Bottom;
        banner.Analytics_appname = "TrainTracks";
        GameObject topBack = New("TopBannerBack", banner.gameObject, UI, typeof(Image));
        GameObject bottomBack = New("BottomBannerBack", banner.gameObject, UI, typeof(Image));
        // Each banner button sits under its own back image, and its Image fills the private field
        // of the same role.
        Set(banner, "topBanner", NewButton("TopBanner", topBack, banner.BannerAdsClicked).GetComponent<Image>());
        Set(banner, "bottomBanner", NewButton("BottomBanner", bottomBack, banner.BannerAdsClicked).GetComponent<Image>());
        // A 320 by 50 texture named DefaultBanner gives the fallback banner sprite.
        Set(banner, "defaultBannerImg", Sprite.Create(new Texture2D(320, 50) { name = "DefaultBanner" }, new Rect(0, 0, 320, 50), new Vector2(0.5f, 0.5f)));
        banner.ParentalGate = New("ParentalGate", banner.gameObject, UI);
        banner.parental_inputtext = New("Answer", banner.ParentalGate, UI, typeof(InputField)).GetComponent<InputField>();
        banner.parental_questtext = New("Question", banner.ParentalGate, UI, typeof(Text)).GetComponent<Text>();
        NewButton("Submit", banner.ParentalGate, banner.parental_Submit);
        NewButton("GoBack", banner.ParentalGate, banner.parental_goback);
        // The parental gate's Submit and GoBack buttons stay unreachable until the gate is shown.
        banner.ParentalGate.SetActive(false);
    }

    static void GameScene()
    {
        GameManager manager = New("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
        EnvironmentSpawner spawner = New("EnvironmentSpawner", null, typeof(EnvironmentSpawner)).GetComponent<EnvironmentSpawner>();

        manager.TopViewCam = New("TopViewCam", null, typeof(Camera), typeof(Panning), typeof(PinchZoom));
        // Both cameras carry the MainCamera tag, but only the top view is active at start.
        manager.TopViewCam.tag = "MainCamera";
        manager.TopViewCam.transform.position = new Vector3(0, 20, 0);
        // Twenty units up and turned 90 degrees about x, so it looks straight down at the ground.
        manager.TopViewCam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Panning panning = manager.TopViewCam.GetComponent<Panning>();
        // Panning is limited to -10 to 10 on both axes. Pan and zoom both start disabled.
        panning.minX_PanLimit = panning.minY_PanLimit = -10;
        panning.maxX_PanLimit = panning.maxY_PanLimit = 10;
        panning.enabled = false;
        PinchZoom zoom = manager.TopViewCam.GetComponent<PinchZoom>();
        zoom.min = 30;
        zoom.max = 90;
        zoom.enabled = false;
        spawner.TopViewCam = manager.TopViewCam.GetComponent<Camera>();

        manager.MainCam = New("MainCam", null, typeof(Camera), typeof(MouseRotating));
        manager.MainCam.tag = "MainCamera";
        manager.MainCam.SetActive(false);
        BoxCollider ground = New("Ground", null, typeof(BoxCollider)).GetComponent<BoxCollider>();
        // The centre is half a unit down, so the 60 by 60 ground, one unit thick, has its top face
        // at y = 0.
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(60, 1, 60);

        manager.trackMat = new Material { name = "Track" };
        manager.outlineMat = new Material { name = "Outline" };
        GameObject map1 = Map(manager.outlineMat);
        manager.MapsPanel = New("MapsPanel", null, UI);
        // The Map1 button hands the prefab built by Map to GenerateMap.
        NewButton("Map1", manager.MapsPanel, () => manager.GenerateMap(map1));

        manager.CreateAndPlayScreenPanel = New("CreateAndPlay", null, UI);
        manager.WorldBuildPanels = New("WorldBuildPanels", manager.CreateAndPlayScreenPanel, UI);
        New("Title", manager.WorldBuildPanels, UI, typeof(Text)).GetComponent<Text>().text = "Build your track";
        GameObject tracks = New("TracksPanel", manager.WorldBuildPanels, UI);
        foreach (string piece in new[] { "Straight", "Curve_Left", "Curve_Right", "SemiCircleTrack" })
        {
            NewButton(piece, tracks, manager.FindTrackToHighlight, typeof(ButtonHighlighter));
        }
        // The first three children are Straight, Curve_Left and Curve_Right, by the order of the
        // loop above, so SemiCircleTrack and the bridge buttons are not among the rotating ones.
        manager.Rotating_Buttons = new[] { tracks.transform.GetChild(0).gameObject, tracks.transform.GetChild(1).gameObject, tracks.transform.GetChild(2).gameObject };
        manager.BridgePart1Btn = NewButton("BridgePart1", tracks, manager.BridgeBtnPressed, typeof(ButtonHighlighter)).gameObject;
        manager.BridgePart2Btn = NewButton("BridgePart2", tracks, manager.BridgeBtnPressed, typeof(ButtonHighlighter)).gameObject;
        manager.BridgePart2Btn.SetActive(false);

        GameObject environment = New("EnvironmentBuildPanel", manager.WorldBuildPanels, UI);
        GameObject windmill = Prop("Windmill", typeof(RotatingObjects));
        windmill.GetComponent<RotatingObjects>().axis = new Vector3(0, 90, 0);
        // The order matters, because the Trees and Toys buttons below pick entries 0 and 1.
        manager.AllobjectsPanel = new[]
        {
            ObjectsPanel("TreesPanel", environment, spawner, Prop("Tree")),
            ObjectsPanel("ToysPanel", environment, spawner, Balloon(), windmill)
        };
        NewButton("Trees", environment, () => manager.CategoryBtn_Clicked(manager.AllobjectsPanel[0]));
        NewButton("Toys", environment, () => manager.CategoryBtn_Clicked(manager.AllobjectsPanel[1]));
        NewButton("Undo", environment, spawner.Undo);
        NewButton("StartTrain", environment, manager.StartTrain);
        environment.SetActive(false);
        manager.NextBtn = NewButton("Next", manager.CreateAndPlayScreenPanel, manager.Next).gameObject;
        manager.CreateAndPlayScreenPanel.SetActive(false);
        NewButton("Back", null, manager.Back);
        NewButton("Home", null, manager.Home);

        SpeedController speed = manager.speedcontroller = New("SpeedController", null, typeof(SpeedController)).GetComponent<SpeedController>();
        speed.levercam = New("LeverCam", speed.gameObject, typeof(Camera)).GetComponent<Camera>();
        speed.levercam.orthographic = true;
        // The lever camera sits at x = 100, away from the map at the origin, 10 units in front of
        // the meter on z.
        speed.levercam.transform.position = new Vector3(100, 5, -10);
        GameObject meter = New("meter500", speed.gameObject, typeof(BoxCollider2D), typeof(NTP));
        meter.transform.position = new Vector3(100, 5, 0);
        // The meter's 4 by 4 collider covers x from 98 to 102 and y from 3 to 7.
        meter.GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
        NTP ntp = meter.GetComponent<NTP>();
        ntp.cam = speed.levercam;
        ntp.spritetexture = new Texture2D(128, 128);
        ntp.size = 1;
        ntp.offset = 1;
        speed.SpeedArrow = New("SpeedArrow", meter).transform;
        speed.SpeedArrow.localPosition = new Vector3(0, -1.5f, 0);
        speed.mouserotating = manager.MainCam.GetComponent<MouseRotating>();
        // The speed controller and the main camera's MouseRotating are joined both ways.
        manager.MainCam.GetComponent<MouseRotating>().speedcontroller = speed;
        speed.gameObject.SetActive(false);
    }

    /// <summary>
    /// The prefab of a map: the train's run, the train, the track pieces (not laid yet) and the wheels
    /// </summary>
    static GameObject Map(Material outline)
    {
        GameObject map = New("Map1", null, typeof(Animation), typeof(AnimatedTrainController));
        map.GetComponent<Animation>().clip = new AnimationClip { name = "TrainRun" };
        map.GetComponent<AnimatedTrainController>().startFrame = 1.5f;
        New("Train", map).transform.position = new Vector3(-6, 0.5f, 0);
        GameObject tracks = New("Tracks", map);
        // Seven pieces are laid 2 apart along x by i * 2 - 6, from -6 to 6; for example, the
        // third, BridgePart1, sits at x = -2. The train starts at x = -6, over the first piece.
        string[] pieces = { "Straight", "Curve_Left", "BridgePart1", "BridgePart2", "Curve_Right", "SemiCircleTrack", "Straight" };
        for (int i = 0; i < pieces.Length; i++)
        {
            GameObject piece = New(pieces[i], tracks, typeof(Renderer), typeof(BoxCollider));
            // Layer 8 is the one Start names TrackLayer.
            piece.layer = 8;
            piece.transform.position = new Vector3(i * 2 - 6, 0, 0);
            // Every piece starts with the outline material.
            piece.GetComponent<Renderer>().material = outline;
            BoxCollider box = piece.GetComponent<BoxCollider>();
            // The trigger boxes are 2 by 2 to match the spacing, so neighbouring pieces meet
            // without a gap. They are 0.2 high with the centre at 0.1, so their bottoms sit on y =
            // 0.
            box.isTrigger = true;
            box.center = new Vector3(0, 0.1f, 0);
            box.size = new Vector3(2, 0.2f, 2);
        }
        GameObject wheels = New("Cylinder_050", map);
        New("Axle", wheels);
        New("WheelFront", wheels, typeof(RotatingObjects)).GetComponent<RotatingObjects>().axis = new Vector3(180, 0, 0);
        New("WheelBack", wheels, typeof(RotatingObjects)).GetComponent<RotatingObjects>().axis = new Vector3(180, 0, 0);
        Engine.Prefab(map);
        return map;
    }

    /// <summary>
    /// The prefab of an object to place: a box collider and Drag
    /// </summary>
    static GameObject Prop(string name, params Type[] components)
    {
        // The extra components come first, then a box collider and Drag.
        GameObject prop = New(name, null, components.Concat(new[] { typeof(BoxCollider), typeof(Drag) }).ToArray());
        prop.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        return prop;
    }

    static GameObject Balloon()
    {
        GameObject balloon = Prop("Balloon", typeof(PingPongMovement));
        GameObject points = New("Points", balloon);
        New("Low", points).transform.position = new Vector3(0, 0.5f, 0);
        New("High", points).transform.position = new Vector3(0, 2, 0);
        // Points holds two children, Low at y = 0.5 and High at y = 2, and PingPongMovement gets
        // that parent as its Points.
        balloon.GetComponent<PingPongMovement>().Points = points.transform;
        return balloon;
    }

    /// <summary>
    /// An objects panel: its Animator's clips end with the finger's events; a press on an object button that lets go over the map places it
    /// </summary>
    static GameObject ObjectsPanel(string name, GameObject parent, EnvironmentSpawner spawner, params GameObject[] prefabs)
    {
        GameObject panel = New(name, parent, UI, typeof(Animator), typeof(ShowFinger));
        // Turning Open true sends StartFingerAnim to the panel object, and turning it false sends
        // HideFinger. Each message goes only when the bool changes.
        panel.GetComponent<Animator>().events[("Open", true)] = "StartFingerAnim";
        panel.GetComponent<Animator>().events[("Open", false)] = "HideFinger";
        New("Finger", panel, UI, typeof(Image)).SetActive(false);
        foreach (GameObject prefab in prefabs)
        {
            Engine.Prefab(prefab);
            // The button starts with a null onClick and gets its handler next, because the lambda
            // needs the button itself.
            Button button = NewButton(prefab.name, panel, null, typeof(SetLimit));
            button.onClick = () =>
            {
                // A press first tells the spawner which button is spawning, then spawns this
                // prefab.
                spawner.SetMySpawningBtn(button);
                spawner.Spawn(prefab);
            };
            button.GetComponent<SetLimit>().Max = 3;
            // Each object button has a Count text child.
            New("Count", button.gameObject, UI, typeof(Text));
        }
        return panel;
    }
}
