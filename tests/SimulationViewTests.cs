/*
 * Tests the simulation view against the real simulation module of a freshly loaded application.
 * Open builds a 2 km trail and a view under a canvas with a green main colour, and counts OnBack
 * calls. The tests click buttons, run 1.25 s frames, and then read the module's state, the
 * readouts, the group alphas and the chart pointer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SimulationViewTests
{
    /// <summary>
    /// Field initialisers run before the constructor, so the scene is loaded before GetModule reads
    /// its instance.
    /// </summary>
    private readonly BaseApplication app = Scene.LoadApplication();
    private readonly Color main = new Color(0.2f, 0.6f, 0.2f, 1);
    private readonly Transform parent = new GameObject("Canvas").transform;
    private readonly SimulationModuleV2 module;
    private AlbSimulationView view;
    private int backs;

    public SimulationViewTests()
    {
        BaseApplication.GetModule(out module);
    }

    // 2 km: from 200 m up to 300 m, then down to 250 m.
    private void Open(bool track = true)
    {
        Track trail = new GameObject("Trail").AddComponent<Track>();
        trail.Points = new() { new Vector3(0, 200, 0), new Vector3(0, 300, 1000), new Vector3(0, 250, 2000) };
        MonoBehaviour mapObject = track ? trail : new GameObject("Marker").AddComponent<MonoBehaviour>();
        view = AlbSimulationView.CreateSimulationView(new DataNode { MapObject = mapObject }, parent, new Style { Colors = { [AlbFicheRandoStyle.mainColor] = main } });
        view.OnBack = () => backs++;
    }

    // Each frame covers 0.125 km.
    private void Played(int frames)
    {
        Open();
        Click(view.simuPlay);
        Frames(frames);
    }

    private static void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();
    private static void Frames(int count, float deltaTime = 1.25f) => Enumerable.Range(0, count).ToList().ForEach(i => PlayerLoop.Frame(deltaTime));
    private (string, string) Readouts() => (view.simuAltiText.text, view.simuDistText.text);

    private void AssertPlayGroupShown(bool shown)
    {
        // Shown means the Play group is at alpha 1 and the Pause/Stop group at 0; the Pause/Stop
        // group stays active either way.
        Assert.Equal(shown ? 1 : 0, view.simuOnPauseButtons.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(shown ? 0 : 1, view.simuOnPlayButtons.GetComponent<CanvasGroup>().alpha);
        Assert.True(view.simuOnPlayButtons.gameObject.activeSelf);
    }

    [Fact]
    public void OpeningShowsTheTrailInTheMainColour()
    {
        Open();
        Assert.Same(parent, view.transform.parent);
        Assert.Equal("Play Pause Stop x1", string.Join(" ", view.simuPlayText.text, view.simuPauseText.text, view.simuStopText.text, view.simuSpeedText.text));
        // The chart is 400 by 100. Half of 2 km is 1 km, at the 300 m peak, so x = 0.5 × 400 = 200
        // and y = (300 − 200) / (300 − 200) × 100 = 100.
        Assert.Equal(new Vector2(200, 100), view.mChart.GetPointPositionOnCurve(0.5f));
        Assert.Equal(200, module.CurrentElevation);
        // The buttons are tinted through their Icon child, and the pointer, which has no Icon
        // child, is tinted through its own Image.
        Assert.All(new[] { view.simuPlay, view.simuPause, view.simuStop, view.simuSpeed, view.graphPointer }, b => Assert.Equal(main, (b.Find("Icon") ?? b).GetComponent<Image>().color));
        Assert.False(view.simuOnPlayButtons.gameObject.activeSelf);
        Assert.Equal(0, view.simuOnPlayButtons.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ANodeThatIsNoTrackLeavesTheChartEmptyAndTheModuleWithoutATrail()
    {
        Open(track: false);
        Click(view.simuPlay);
        Frames(4);
        Assert.Equal(Vector2.zero, view.mChart.GetPointPositionOnCurve(0.5f));
        Assert.Equal(0, module.CoveredDistanceInKilometers);
    }

    [Fact]
    public void PlayFadesInPauseStopAndThePointerFollowsTheReplay()
    {
        Played(4);
        AssertPlayGroupShown(false);
        Assert.True(view.graphPointer.gameObject.activeSelf);
        // Four frames cover 0.5 km, a fraction of 0.25, which gives x = 100, y = (250 − 200) / 100
        // × 100 = 50 and z = 0.
        Assert.Equal(view.mChart.GetPointPositionOnCurve(module.animationFrac), view.graphPointer.anchoredPosition3D);
        Assert.Equal(("250 m", "0.5 km"), Readouts());
    }

    [Fact]
    public void PauseHoldsTheReplayAndASecondClickResumes()
    {
        Played(4);
        Click(view.simuPause);
        Frames(4);
        Assert.Equal(("250 m", "0.5 km"), Readouts());
        // A second click on Pause resumes the replay, and four more frames reach 1 km at the 300 m
        // peak.
        Click(view.simuPause);
        Frames(4);
        Assert.Equal(("300 m", "1.0 km"), Readouts());
    }

    [Fact]
    public void StopGoesBackToTheStartAndTheMenuToPlay()
    {
        Played(4);
        Click(view.simuStop);
        Frames(1);
        Assert.Equal((false, 0f), (module.isPlaying, module.CoveredDistanceInKilometers));
        AssertPlayGroupShown(true);
        Assert.False(view.graphPointer.gameObject.activeSelf);
    }

    [Fact]
    public void SpeedGoesX2X4X8ThenBackToX1()
    {
        Open();
        foreach (int speed in new[] { 2, 4, 8, 1 })
        {
            // The speed starts at x1; each click doubles it up to x8 and then wraps to x1, in both
            // the text and the module.
            Click(view.simuSpeed);
            Assert.Equal(("x" + speed, speed), (view.simuSpeedText.text, module.speedFactor));
        }
    }

    [Fact]
    public void BackStopsThenCallsOnBackOnceTheFadeEnds()
    {
        Played(1);
        Click(view.GetComponentInChildren<Button>());
        Assert.False(module.isPlaying);
        Assert.Equal(0, backs);
        // OnBack waits for the fade to end, and one 1.25 s frame is enough for that.
        Frames(1);
        Assert.Equal(1, backs);
    }

    [Fact]
    public void TheEndOfTheTrailReturnsToPlayWithoutOnBack()
    {
        int ended = 0;
        module.simulationEnded += (sender, e) => ended++;
        Open();
        // The first view is destroyed before Played opens a second one on the same module.
        Object.Destroy(view.gameObject);
        // Sixteen frames of 0.125 km reach 2 km, where the end stops and rewinds the replay, so
        // the last two frames add nothing and the event fires once.
        Played(18);
        Assert.Equal(1, ended);
        AssertPlayGroupShown(true);
        Assert.Equal(0, backs);
    }

    [Fact]
    public void ClicksDoNothingWhileAFadeRunsOrTheCameraAligns()
    {
        Played(0);
        foreach (bool fading in new[] { true, false })
        {
            // In the first pass the camera is aligned while the fade started by Play still runs;
            // in the second pass the camera is not aligned.
            app.CameraMgr.alignmentCompleted = fading;
            new[] { view.simuPause, view.simuSpeed, view.simuStop, view.transform.Find("Back") }.ToList().ForEach(Click);
            Frames(1);
            Assert.Equal((true, false, 1f, 0), (module.isPlaying, module.Paused, module.speedFactor, backs));
        }
        Assert.False(view.graphPointer.gameObject.activeSelf);
        // The camera is still unaligned from the last pass, so the Play click below is ignored
        // too.
        module.Stop();
        Click(view.simuPlay);
        Assert.False(module.isPlaying);
    }
}
