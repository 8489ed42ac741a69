/*
 * Checks the itinerary results list on a freshly loaded scene. Each test fills LastResearch, calls
 * Init and runs frames, then clicks tabs or items or closes the list. It then reads the tab texts
 * and colours and which items, marks and map tracks are on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MobilityModule.Itinerary;
using static MobilityModule.Itinerary.Mode;
using Itinerary = MobilityModule.Itinerary;

// The stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ItineraryResultsTests
{
    private static readonly Color Dim = new Color(0, 0, 0, 0.3f);
    private readonly MobilityModule module;
    private readonly AlbItineraryResults list;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test reloads the scene and gets its own
    /// module and list.
    /// </summary>
    public ItineraryResultsTests()
    {
        Scene.LoadApplication();
        BaseApplication.GetModule(out module);
        list = Scene.ResultList();
    }

    private static Itinerary It(int seconds, params Mode[] modes) => new Itinerary { TotalTime = TimeSpan.FromSeconds(seconds), Modes = modes.ToList() };

    private Itinerary[] Open(params Itinerary[] results)
    {
        module.LastResearch.AddRange(results);
        list.Init();
        // This runs one frame more than there are results, five for four, because items are still
        // being made right after Init, as the closing test shows.
        for (int i = 0; i <= results.Length; i++)
            PlayerLoop.Frame(0.02f);
        return results;
    }

    /// <summary>
    /// The main modes are BUS, BUS, CAR and WALK, shown on screen as 20, 15, 10 and 40 min.
    /// </summary>
    private Itinerary[] OpenABCD() => Open(It(1200, BUS, WALK), It(900, BUS), It(600, CAR), It(2400, WALK));
    private Transform Tab(Mode mode) => list.transform.Find("ModesLine/Tab" + mode);
    private Text TabText(Mode mode) => Tab(mode).Find("Text").GetComponent<Text>();
    private Transform[] Items() => list.transform.Find("Scroll/Viewport/Content").Cast<Transform>().ToArray();
    private static void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();

    // on: which items are on; only the selected one is marked and shown on the map.
    private void AssertShown(Itinerary[] results, string on, int selected)
    {
        for (int i = 0; i < results.Length; i++)
        {
            Assert.Equal(on[i] == '1', Items()[i].gameObject.activeSelf);
            Assert.Equal(i == selected, Items()[i].GetComponent<ItineraryMenuItem>().SelectedMark.activeSelf);
            Assert.Equal(i == selected, results[i].Track.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ShowsTheFastestTimeOfEachModeAndTheBusResults()
    {
        Itinerary[] results = OpenABCD();
        Assert.Equal("Bus Walk Car Bike Taxi Carpooling", string.Join(" ", new[] { list.BusText, list.WalkText, list.CarText, list.BikeText, list.TaxiText, list.CarpoolingText }.Select(t => t.text)));
        // A tab shows the fastest result whose first mode is its own: BUS gets the 900 s result
        // (15 min), and WALK gets only the 2400 s result, not the 1200 s bus-then-walk one.
        Assert.Equal(new[] { "15 min", "40 min", "10 min" }, new[] { BUS, WALK, CAR }.Select(m => TabText(m).text));
        Assert.Equal(new[] { BUS, WALK, CAR }, Enum.GetValues<Mode>().Where(m => Tab(m).gameObject.activeSelf));
        Assert.Equal(Color.white, Tab(BUS).Find("Image").GetComponent<Image>().color);
        Assert.Equal(Dim, Tab(CAR).Find("Image").GetComponent<Image>().color);
        Assert.Equal("20 min", Items()[0].GetComponent<ItineraryMenuItem>().TimeText.text);
        // The bus tab is chosen first, so only the two results led by BUS are on, and the first of
        // them is selected.
        AssertShown(results, "1100", 0);
    }

    [Fact]
    public void ChoosingAModeShowsItsItineraries()
    {
        Itinerary[] results = OpenABCD();
        Click(Tab(WALK));
        // WALK shows both results that contain it, so the first stays selected; CAR shows only the
        // third result and selects it.
        AssertShown(results, "1001", 0);
        Click(Tab(CAR));
        AssertShown(results, "0010", 2);
    }

    [Fact]
    public void ChoosingAnItineraryShowsItAlone()
    {
        Itinerary[] results = OpenABCD();
        Click(Items()[3]);
        // The clicked fourth item is selected and shown on the map, even though the bus filter
        // keeps its row off.
        AssertShown(results, "1100", 3);
    }

    [Fact]
    public void ClosingDestroysTheListAndInitBuildsItAfresh()
    {
        Itinerary[] results = OpenABCD();
        Transform[] items = Items();
        CoroutineObject.GetInstance().StartCoroutine(list.OnClose());
        // Destroyed objects compare equal to null, and these checks hold with no frame run after
        // StartCoroutine.
        Assert.All(items, item => Assert.True(item == null));
        Assert.All(results, it => Assert.True(it.Track == null));
        Assert.Empty(module.LastResearch);
        // Closed while the items are still being made.
        module.LastResearch.AddRange(new[] { It(60, BUS), It(60, BUS) });
        list.Init();
        CoroutineObject.GetInstance().StartCoroutine(list.OnClose());

        Itinerary[] again = Open(It(300, CAR));
        Assert.Equal("5 min", TabText(CAR).text);
        Assert.False(Tab(BUS).gameObject.activeSelf);
        AssertShown(again, "1", 0);
    }

    [Fact]
    public void AnItineraryWithNoModeIsLoggedAndCountsTowardNoTab()
    {
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        // In the stub, Debug.LogError writes to Console.Error, so the log is captured here and
        // restored before the asserts run.
        Console.SetError(log);
        Itinerary noMode = It(60);
        noMode.ArrivalTime = new DateTime(2026, 5, 1, 9, 30, 0);
        Itinerary[] results = Open(noMode, It(900, WALK));
        Console.SetError(error);
        Assert.Contains(noMode.ArrivalTime.ToString(), log.ToString());
        Assert.Equal(new[] { WALK }, Enum.GetValues<Mode>().Where(m => Tab(m).gameObject.activeSelf));
        Assert.Equal("15 min", TabText(WALK).text);
        // The row of the result with no mode stays off, and the walk result is selected.
        AssertShown(results, "01", 1);
    }

    /// <summary>
    /// Each case gives the tab expected to be chosen first, then the results' modes at 600 s each;
    /// a lone taxi result still makes WALK the chosen tab.
    /// </summary>
    [Theory]
    [InlineData(CAR, WALK, BIKE, CAR)]
    [InlineData(BIKE, WALK, BIKE)]
    [InlineData(WALK, PRIVATETAXI)]
    public void WithNoBusTheFirstTabFallsToCarThenBikeThenWalk(Mode expected, params Mode[] modes)
    {
        Open(modes.Select(m => It(600, m)).ToArray());
        Assert.All(Enum.GetValues<Mode>(), m => Assert.Equal(m == expected ? Color.white : Dim, TabText(m).color));
    }
}
