// What the Game scene does: the map, the track, the objects, the top view, the train's run, its lever and camera, Back and Home.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the Game scene from a fresh run each time: every test begins with Game.ChooseMap or
/// Game.Environment, plays input lines such as clicks, drags, pinches, keys and frame counts, then
/// finds objects by name in Engine.objects and asserts on them. The static helpers reduce the scene
/// to active flags, highlighted names, material names, z angles and the placed objects. Game.Find
/// gives null for a name it does not know, so helpers that read through it then throw a
/// NullReferenceException.
/// </summary>
public class GameTests
{
    static bool Active(string name) => Game.Find(name).activeInHierarchy;

    static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();

    /// <summary>
    /// Names, joined by spaces, of the TracksPanel children whose ButtonHighlighter is on and whose
    /// Button is enabled; none gives an empty string and two give two names, so an equality with
    /// one name also proves it is the only one.
    /// </summary>
    static string Highlighted() => string.Join(" ", Children(Game.Find("TracksPanel").transform)
        .Where(b => b.GetComponent<ButtonHighlighter>().Highlight && b.GetComponent<Button>().enabled).Select(b => b.name));

    /// <summary>
    /// One name per child of Tracks, in order: a laid piece reads Track and the slot after it
    /// Outline, as the first test expects.
    /// </summary>
    static string[] Materials() => Children(Game.Find("Tracks").transform).Select(t => t.GetComponent<Renderer>().material.name).ToArray();

    static GameObject[] Placed() => EnvironmentSpawner.Env_Spawner.Env_Objects_List.ToArray();

    /// <summary>
    /// eulerAngles gives 0 to 360, so a half turn reads 180 and no turn reads 0.
    /// </summary>
    static float Turn(string name) => Game.Find(name).transform.eulerAngles.z;

    [Fact]
    public void ChoosingAMapLaysItsFirstTrackAndHighlightsTheNext()
    {
        Game.ChooseMap();
        Assert.Equal(new[] { "Track", "Outline" }, Materials().Take(2));
        Assert.Equal("Curve_Left", Highlighted());
        Assert.True(!Active("MapsPanel") && Active("TracksPanel"));
        Assert.True(Game.Get<Panning>("TopViewCam").enabled && Game.Get<PinchZoom>("TopViewCam").enabled);
        SpeedController speed = Game.Get<SpeedController>("SpeedController");
        Assert.Same(Game.Find("Map1(Clone)"), speed.Train);
        Assert.Equal(new[] { "WheelFront", "WheelBack" }, speed.Wheels.Select(w => w.name));
    }

    [Fact]
    public void EachHighlightedPressLaysTheNextPieceAndTheLastOpensTheEnvironmentPanel()
    {
        Game.ChooseMap();
        // The highlight walks these five in order, each press laying one piece; Straight, pressed
        // below, is the sixth and last.
        foreach (string piece in new[] { "Curve_Left", "BridgePart1", "BridgePart2", "Curve_Right", "SemiCircleTrack" })
        {
            Assert.Equal(piece, Highlighted());
            Game.Play("click " + piece);
        }
        Assert.True(Active("TracksPanel"));
        Game.Play("click Straight");
        Assert.All(Materials(), m => Assert.Equal("Track", m));
        Assert.True(!Active("TracksPanel") && Active("EnvironmentBuildPanel") && !Active("Next"));
    }

    [Fact]
    public void OnlyTheHighlightedButtonLaysAndTheArrowsTurnWithTheCurves()
    {
        Game.ChooseMap();
        Assert.Contains("can't be pressed", Game.Play("click Straight"));
        Assert.Equal(0, Turn("Curve_Right"), 2);
        Game.Play("click Curve_Left");
        // Laying the left curve is expected to turn the Curve_Right arrow 45 degrees about z while
        // the SemiCircleTrack arrow stays at 0.
        Assert.Equal(45, Turn("Curve_Right"), 2);
        Assert.Equal(0, Turn("SemiCircleTrack"), 2);
        Game.Play("click BridgePart1", "click BridgePart2", "click Curve_Right", "click SemiCircleTrack");
        Assert.Equal(180, Turn("Straight"), 2);
    }

    [Fact]
    public void TheBridgeButtonsTakeTurns()
    {
        Game.ChooseMap();
        Game.Play("click Curve_Left", "click BridgePart1");
        Assert.True(!Active("BridgePart1") && Active("BridgePart2"));
        Game.Play("click BridgePart2");
        Assert.True(Active("BridgePart1") && !Active("BridgePart2"));
    }

    [Fact]
    public void NextOpensTheEnvironmentPanel()
    {
        Game.Environment();
        Assert.True(!Active("TracksPanel") && Active("EnvironmentBuildPanel") && !Active("Next"));
    }

    /// <summary>
    /// activeSelf is the Finger's own switch, so it can read true even while its panel is hidden.
    /// </summary>
    static bool Finger(string panel) => Game.Find(panel).transform.Find("Finger").gameObject.activeSelf;

    [Fact]
    public void ACategoryOpensItsPanelClosesTheOthersAndHintsWithTheFingerUntilTheFirstObject()
    {
        Game.Environment();
        Game.Play("click Trees");
        Assert.True(Game.Get<Animator>("TreesPanel").GetBool("Open") && Finger("TreesPanel"));
        Game.Play("click Toys");
        Assert.False(Game.Get<Animator>("TreesPanel").GetBool("Open") || Finger("TreesPanel"));
        Assert.True(Finger("ToysPanel"));
        Game.Play("click Balloon " + Game.Over(0, 5), "click Trees");
        Assert.False(Finger("ToysPanel") || Finger("TreesPanel"));
    }

    [Fact]
    public void AnObjectLetGoOverTheMapStandsThereAndItsCountGoesDown()
    {
        Game.Environment();
        Game.Play("click Tree " + Game.Over(3, 5));
        // Dropped on the screen point over world (3, 0, 5), the tree stands exactly there,
        // compared by printed form, and the count of 3 drops to 2.
        Assert.Equal(new Vector3(3, 0, 5).ToString(), Assert.Single(Placed()).transform.position.ToString());
        Assert.Equal("2", Game.Get<Text>("Count").text);
    }

    [Fact]
    public void TheCountStopsAtZero()
    {
        Game.Environment();
        // Four drops against a count of three: the fourth places nothing and the count stops at 0.
        Game.Play("click Tree " + Game.Over(-4, 5), "click Tree " + Game.Over(-2, 5), "click Tree " + Game.Over(0, 5), "click Tree " + Game.Over(2, 5));
        Assert.Equal(3, Placed().Length);
        Assert.Equal(0, Game.Get<SetLimit>("Tree").Max);
    }

    [Fact]
    public void UndoTakesTheLastObjectAndGivesItsCountBack()
    {
        Game.Environment();
        Game.Play("click Tree " + Game.Over(0, 5), "click Windmill " + Game.Over(3, 5));
        GameObject windmill = Placed()[1];
        Game.Play("click Undo");
        // Object's implicit bool is false once destroyed, so this checks that the windmill, the
        // last one placed, is gone while the first tree stays.
        Assert.False(windmill);
        Assert.Equal("Tree(Clone)", Assert.Single(Placed()).name);
        Assert.Equal(3, Game.Get<SetLimit>("Windmill").Max);
    }

    [Fact]
    public void APlacedObjectFollowsTheFingerAndIsRemovedOnTheTrack()
    {
        Game.Environment();
        Game.Play("click Tree " + Game.Over(0, 5));
        GameObject tree = Placed()[0];
        Game.Play("down " + Game.Over(0, 5), "move " + Game.Over(2, 6), "move " + Game.Over(4, 7), "up");
        Assert.Equal(new Vector3(4, 0, 7).ToString(), tree.transform.position.ToString());
        Assert.True(Game.Get<Panning>("TopViewCam").enabled);
        Game.Play("down " + Game.Over(4, 7), "move " + Game.Over(4, 0), "up");
        Assert.False(tree);
        Assert.Empty(Placed());
    }

    [Fact]
    public void OneFingerPansAndTwoZoomWithinTheirLimits()
    {
        Game.ChooseMap();
        Game.Find("TopViewCam").transform.position = new Vector3(3, 20, 2);
        Game.Play("down 400 240", "move 350 240", "move 300 240", "up");
        // A drag of 100 pixels to the left, in two moves of 50, is expected to move the camera 4
        // units right, x from 3 to 7, with height and z kept.
        Assert.Equal(new Vector3(7, 20, 2).ToString(), Game.Find("TopViewCam").transform.position.ToString());
        Game.Play("down 0 240", "move 800 240", "up");
        // A full-width drag to the right goes far past the edge, so x is expected to stop at its
        // limit of -10.
        Assert.Equal(-10, Game.Find("TopViewCam").transform.position.x, 2);
        Game.Play("pinch 20");
        Assert.Equal(50, Game.Get<Camera>("TopViewCam").fieldOfView, 2);
        Game.Play("pinch -100");
        Assert.Equal(90, Game.Get<Camera>("TopViewCam").fieldOfView, 2);
    }

    [Fact]
    public void StartTrainBringsTheFollowCameraAndTheLeverAndHoldsTheObjects()
    {
        Game.Environment();
        Game.Play("click Tree " + Game.Over(0, 5), "click StartTrain");
        Assert.True(Active("MainCam") && Active("SpeedController"));
        Assert.False(Active("TopViewCam") || Active("WorldBuildPanels"));
        Assert.Same(Game.Find("Train").transform, Game.Get<MouseRotating>("MainCam").target);
        Assert.True(Placed()[0].GetComponent<Rigidbody>().isKinematic);
    }

    /// <summary>
    /// Each row is an offset from the lever's arrow in world units and the expected speed factor:
    /// all lie about 1.5 from the arrow, at about 0, 20, 45 and 85 degrees above its left side, and
    /// give factors 0, 0.5, 1 and 2.
    /// </summary>
    [Theory]
    [InlineData(-1.5f, 0, 0)]
    [InlineData(-1.41f, 0.51f, 0.5f)]
    [InlineData(-1.06f, 1.06f, 1)]
    [InlineData(-0.13f, 1.5f, 2)]
    public void TheLeverSetsTheTrainsAndWheelsSpeed(float x, float y, float times)
    {
        Game.Environment();
        Game.Play("click StartTrain", "frames 2");
        Transform arrow = Game.Get<SpeedController>("SpeedController").SpeedArrow;
        Game.Play("down " + Game.On("LeverCam", arrow.position + new Vector3(x, y, 0)));
        // The train animation is expected at 0.2 times the factor and the back wheel's axis x at
        // 180 times it: 0.1 and 90 for the 0.5 row.
        Assert.Equal(0.2f * times, Game.Get<Animation>("Map1(Clone)")["TrainRun"].speed, 3);
        Assert.Equal(180 * times, Game.Get<RotatingObjects>("WheelBack").axis.x, 3);
        Assert.False(Game.Get<MouseRotating>("MainCam").canRotate);
    }

    [Fact]
    public void OneFingerOrbitsTheFollowCameraAroundTheTrain()
    {
        Game.Environment();
        Game.Play("click StartTrain", "down 100 100", "move 150 100");
        Transform camera = Game.Find("MainCam").transform;
        Assert.Equal(250, camera.eulerAngles.y, 1);
        Assert.Equal(10, Vector3.Distance(camera.position, Game.Find("Train").transform.position), 2);
    }

    [Fact]
    public void TheFollowCamerasPitchStaysWithinItsLimits()
    {
        Game.Environment();
        Game.Play("click StartTrain", "down 100 300", "move 100 250", "move 100 0");
        // A long drag up stops the pitch at 80 and a long drag down at 340, which is -20 in the 0
        // to 360 range eulerAngles gives.
        Assert.Equal(80, Game.Find("MainCam").transform.eulerAngles.x, 1);
        Game.Play("move 100 300", "move 100 600");
        Assert.Equal(340, Game.Find("MainCam").transform.eulerAngles.x, 1);
    }

    [Fact]
    public void BackStepsThroughRunEnvironmentTracksAndMapsThenHome()
    {
        Game.Environment();
        Game.Play("click StartTrain", "click Back");
        Assert.True(Active("EnvironmentBuildPanel") && Active("TopViewCam") && !Active("MainCam") && !Active("SpeedController"));
        Game.Play("key Escape");
        Assert.True(Active("TracksPanel") && Active("Next"));
        Game.Play("click Back");
        // Object defines no equality operator, so == compares references and holds only when no
        // object by that name is left in Engine.objects.
        Assert.True(Game.Find("Map1(Clone)") == null && Active("MapsPanel"));
        Game.Play("key Escape");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.Play("click Play", "click Home");
        Assert.NotNull(Game.Find("HomeScreen"));
    }

    [Fact]
    public void TheLivingObjectsMove()
    {
        Game.Environment();
        Assert.Equal("time 1.50 speed 0.00", Game.Get<Animation>("Map1(Clone)")["TrainRun"].ToString());
        Game.Play("click Balloon " + Game.Over(0, 5), "click Windmill " + Game.Over(3, 5), "frames 10");
        Transform balloon = Placed()[0].transform, windmill = Placed()[1].transform;
        float height = balloon.position.y, turn = windmill.eulerAngles.y;
        Game.Play("frames 10");
        // Frames last a fixed 0.02 seconds, so these 10 are 0.2 seconds: a rise of 0.4 means 2
        // units a second, and the 18 degrees below mean 90 degrees a second.
        Assert.Equal(height + 0.4f, balloon.position.y, 3);
        Assert.Equal(turn + 18, windmill.eulerAngles.y, 1);
        Game.Play("frames 35");
        height = balloon.position.y;
        Game.Play("frames 1");
        Assert.InRange(balloon.position.y, 1.5f, height - 0.01f);
        Game.Play("click StartTrain", "frames 2");
        // On the 800 pixel wide screen the 500 mark is expected 128 pixels from the right edge, at
        // x 672.
        Assert.Equal(Screen.width - 128, Game.Get<Camera>("LeverCam").WorldToScreenPoint(Game.Find("meter500").transform.position).x, 1);
    }

    [Fact]
    public void TheHighlightedButtonPulses()
    {
        Game.ChooseMap();
        float scale = Game.Find("Curve_Left").transform.localScale.x;
        Game.Play("frames 10");
        // Within 10 frames the highlighted button is expected to grow by at least 0.1 yet not past
        // 1.5, while Straight, not highlighted, stays at scale 1.
        Assert.InRange(Game.Find("Curve_Left").transform.localScale.x, scale + 0.1f, 1.5f);
        Assert.Equal(1, Game.Find("Straight").transform.localScale.x);
    }
}
