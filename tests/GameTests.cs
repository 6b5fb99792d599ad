// The Game scene's jobs: the map, the track, the objects, the top view, the train's run, its lever and camera, Back and Home.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static readonly string[] Order = { "Curve_Left", "BridgePart1", "BridgePart2", "Curve_Right", "SemiCircleTrack", "Straight" };

    static bool Active(string name) => Game.Find(name).activeInHierarchy;

    static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();

    static string Highlighted() =>
        string.Join(" ", Children(Game.Find("TracksPanel").transform).Where(b => b.GetComponent<ButtonHighlighter>().Highlight && b.GetComponent<Button>().enabled).Select(b => b.name));

    static GameObject[] Placed() => EnvironmentSpawner.Env_Spawner.Env_Objects_List.ToArray();

    [Fact]
    public void ChoosingAMapLaysItsFirstTrackAndHighlightsTheNext()
    {
        Game.ChooseMap();
        GameObject map = Game.Find("Map1(Clone)");
        Assert.Equal("Track", map.transform.Find("Tracks").GetChild(0).GetComponent<Renderer>().material.name);
        Assert.Equal("Outline", map.transform.Find("Tracks").GetChild(1).GetComponent<Renderer>().material.name);
        Assert.Equal("Curve_Left", Highlighted());
        Assert.False(Active("MapsPanel"));
        Assert.True(Active("TracksPanel"));
        Assert.True(Game.Get<Panning>("TopViewCam").enabled && Game.Get<PinchZoom>("TopViewCam").enabled);
        SpeedController speed = Game.Get<SpeedController>("SpeedController");
        Assert.Same(map, speed.Train);
        Assert.Equal(new[] { "WheelFront", "WheelBack" }, speed.Wheels.Select(w => w.name));
    }

    [Fact]
    public void EachHighlightedPressLaysTheNextPieceAndTheLastOpensTheEnvironmentPanel()
    {
        Game.ChooseMap();
        foreach (string piece in Order.Take(5))
        {
            Assert.Equal(piece, Highlighted());
            Game.Play("click " + piece);
        }
        Assert.True(Active("TracksPanel"));
        Game.Play("click Straight");
        Assert.All(Children(Game.Find("Map1(Clone)").transform.Find("Tracks")), t => Assert.Equal("Track", t.GetComponent<Renderer>().material.name));
        Assert.False(Active("TracksPanel"));
        Assert.True(Active("EnvironmentBuildPanel"));
        Assert.False(Active("Next"));
    }

    [Fact]
    public void OnlyTheHighlightedButtonLaysAndTheArrowsTurnWithTheCurves()
    {
        Game.ChooseMap();
        Assert.Contains("can't be pressed", Game.Play("click Straight"));
        Assert.Equal("Curve_Left", Highlighted());
        Assert.Equal(0, Game.Find("Curve_Right").transform.eulerAngles.z, 2);
        Game.Play("click Curve_Left");
        Assert.Equal(45, Game.Find("Curve_Right").transform.eulerAngles.z, 2);
        Assert.Equal(0, Game.Find("SemiCircleTrack").transform.eulerAngles.z, 2);
        Game.Play("click BridgePart1", "click BridgePart2", "click Curve_Right");
        Assert.Equal(0, Game.Find("Straight").transform.eulerAngles.z, 2);
        Game.Play("click SemiCircleTrack");
        Assert.Equal(180, Game.Find("Straight").transform.eulerAngles.z, 2);
    }

    [Fact]
    public void TheBridgeButtonsTakeTurns()
    {
        Game.ChooseMap();
        Game.Play("click Curve_Left");
        Assert.True(Active("BridgePart1") && !Active("BridgePart2"));
        Game.Play("click BridgePart1");
        Assert.True(!Active("BridgePart1") && Active("BridgePart2"));
        Assert.Equal("BridgePart2", Highlighted());
        Game.Play("click BridgePart2");
        Assert.True(Active("BridgePart1") && !Active("BridgePart2"));
        Assert.Equal("Curve_Right", Highlighted());
    }

    [Fact]
    public void NextOpensTheEnvironmentPanel()
    {
        Game.Environment();
        Assert.False(Active("TracksPanel"));
        Assert.True(Active("EnvironmentBuildPanel"));
        Assert.False(Active("Next"));
    }

    [Fact]
    public void ACategoryOpensItsPanelClosesTheOthersAndHintsWithTheFingerUntilTheFirstObject()
    {
        Game.Environment();
        Game.Play("click Trees");
        Assert.True(Game.Get<Animator>("TreesPanel").GetBool("Open"));
        Assert.True(Game.Find("TreesPanel").transform.Find("Finger").gameObject.activeSelf);
        Game.Play("click Toys");
        Assert.False(Game.Get<Animator>("TreesPanel").GetBool("Open"));
        Assert.False(Game.Find("TreesPanel").transform.Find("Finger").gameObject.activeSelf);
        Assert.True(Game.Find("ToysPanel").transform.Find("Finger").gameObject.activeSelf);
        Game.Play("click Balloon " + Game.Over(0, 5));
        Assert.False(Game.Find("ToysPanel").transform.Find("Finger").gameObject.activeSelf);
        Game.Play("click Trees");
        Assert.False(Game.Find("TreesPanel").transform.Find("Finger").gameObject.activeSelf);
    }

    [Fact]
    public void AnObjectLetGoOverTheMapStandsThereAndItsCountGoesDown()
    {
        Game.Environment();
        Game.Play("click Trees", "click Tree " + Game.Over(3, 5));
        GameObject tree = Assert.Single(Placed());
        Assert.Equal(3, tree.transform.position.x, 2);
        Assert.Equal(5, tree.transform.position.z, 2);
        Assert.Equal("2", Game.Find("Tree").transform.GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void TheCountStopsAtZero()
    {
        Game.Environment();
        for (int i = 0; i < 4; i++)
        {
            Game.Play("click Tree " + Game.Over(i * 2 - 4, 5));
        }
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
        Assert.False(windmill);
        Assert.Equal("Tree(Clone)", Assert.Single(Placed()).name);
        Assert.Equal(3, Game.Get<SetLimit>("Windmill").Max);
        Assert.Equal(2, Game.Get<SetLimit>("Tree").Max);
    }

    [Fact]
    public void APlacedObjectFollowsTheFingerAndIsRemovedOnTheTrack()
    {
        Game.Environment();
        Game.Play("click Tree " + Game.Over(0, 5));
        GameObject tree = Placed()[0];
        Game.Play("down " + Game.Over(0, 5), "move " + Game.Over(2, 6), "move " + Game.Over(4, 7), "up");
        Assert.Equal(4, tree.transform.position.x, 1);
        Assert.Equal(7, tree.transform.position.z, 1);
        Assert.True(Game.Get<Panning>("TopViewCam").enabled);
        Game.Play("down " + Game.Over(4, 7), "move " + Game.Over(4, 0), "up");
        Assert.False(tree);
        Assert.Empty(Placed());
    }

    [Fact]
    public void OneFingerPansAndTwoZoomWithinTheirLimits()
    {
        Game.ChooseMap();
        Game.Play("down 400 240", "up", "down 300 240", "up");
        Assert.Equal(-6, Game.Find("TopViewCam").transform.position.x, 2);
        Game.Play("down 800 240", "up", "down 0 240", "up");
        Assert.Equal(10, Game.Find("TopViewCam").transform.position.x, 2);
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
        Assert.Equal(0.2f * times, Game.Get<Animation>("Map1(Clone)")["TrainRun"].speed, 3);
        Assert.Equal(180 * times, Game.Get<RotatingObjects>("WheelBack").axis.x, 3);
        Assert.False(Game.Get<MouseRotating>("MainCam").canRotate);
    }

    [Fact]
    public void OneFingerOrbitsTheFollowCameraAroundTheTrain()
    {
        Game.Environment();
        Game.Play("click StartTrain", "frames 1");
        Transform camera = Game.Find("MainCam").transform;
        Assert.Equal(10, Vector3.Distance(camera.position, Game.Find("Train").transform.position), 2);
        Game.Play("down 100 100", "move 150 100");
        Assert.Equal(250, camera.eulerAngles.y, 1);
        Assert.Equal(10, Vector3.Distance(camera.position, Game.Find("Train").transform.position), 2);
    }

    [Fact]
    public void TheFollowCamerasPitchStaysWithinItsLimits()
    {
        Game.Environment();
        Game.Play("click StartTrain", "down 100 300", "move 100 250", "move 100 0");
        Assert.Equal(80, Game.Find("MainCam").transform.eulerAngles.x, 1);
        Game.Play("move 100 300", "move 100 600");
        Assert.Equal(340, Game.Find("MainCam").transform.eulerAngles.x, 1);
    }

    [Fact]
    public void BackStepsThroughRunEnvironmentTracksAndMapsThenHome()
    {
        Game.Environment();
        Game.Play("click StartTrain", "click Back");
        Assert.True(Active("EnvironmentBuildPanel") && Active("TopViewCam"));
        Assert.False(Active("MainCam") || Active("SpeedController"));
        Game.Play("key Escape");
        Assert.True(Active("TracksPanel") && Active("Next"));
        Game.Play("click Back");
        Assert.Null(Game.Find("Map1(Clone)"));
        Assert.True(Active("MapsPanel"));
        Game.Play("key Escape");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Game.Find("HomeScreen"));
    }

    [Fact]
    public void HomeGoesToTheHomeScene()
    {
        Game.Environment();
        Game.Play("click Home");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(Engine.objects, o => o.name == "Ads");
    }

    [Fact]
    public void TheLivingObjectsMove()
    {
        Game.Environment();
        Animation run = Game.Get<Animation>("Map1(Clone)");
        Assert.Equal(1.5f, run["TrainRun"].time, 3);
        Assert.Equal(0, run["TrainRun"].speed);
        Game.Play("click Balloon " + Game.Over(0, 5), "click Windmill " + Game.Over(3, 5), "frames 10");
        Transform balloon = Placed()[0].transform, windmill = Placed()[1].transform;
        float height = balloon.position.y, turn = windmill.eulerAngles.y;
        Game.Play("frames 10");
        Assert.Equal(height + 0.4f, balloon.position.y, 3);
        Assert.Equal(turn + 18, windmill.eulerAngles.y, 1);
        Game.Play("frames 35");
        height = balloon.position.y;
        Game.Play("frames 1");
        Assert.InRange(balloon.position.y, 1.5f, height - 0.01f);
        Game.Play("click StartTrain", "frames 2");
        Assert.Equal(Screen.width - 128, Game.Get<Camera>("LeverCam").WorldToScreenPoint(Game.Find("meter500").transform.position).x, 1);
    }

    [Fact]
    public void TheHighlightedButtonPulses()
    {
        Game.ChooseMap();
        Transform button = Game.Find("Curve_Left").transform;
        float first = button.localScale.x;
        Game.Play("frames 10");
        Assert.NotEqual(first, button.localScale.x);
        Assert.InRange(button.localScale.x, 1, 1.5f);
        Assert.Equal(1, Game.Find("Straight").transform.localScale.x);
    }
}
