using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MobilityModule.Itinerary;
using Itinerary = MobilityModule.Itinerary;

// The engine's stand-in keeps static state: the tests run one at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ItineraryResultsTests
{
    private static readonly Color Dim = new Color(0, 0, 0, 0.3f);
    private readonly MobilityModule module;
    private readonly AlbItineraryResults list;

    public ItineraryResultsTests()
    {
        Scene.LoadApplication();
        BaseApplication.GetModule(out module);
        list = Scene.ResultList();
    }

    private static Itinerary It(int seconds, params Mode[] modes) =>
        new Itinerary { TotalTime = TimeSpan.FromSeconds(seconds), Modes = modes.ToList(), ArrivalTime = new DateTime(2026, 5, 1, 9, 30, 0) };

    private Itinerary[] Open(params Itinerary[] results)
    {
        module.LastResearch.AddRange(results);
        list.Init();
        for (int i = 0; i <= results.Length; i++)
            PlayerLoop.Frame(0.02f);
        return results;
    }

    private Itinerary[] OpenABCD() => Open(It(1200, Mode.BUS, Mode.WALK), It(900, Mode.BUS), It(600, Mode.CAR), It(2400, Mode.WALK));

    private Transform Tab(Mode mode) => list.transform.Find("ModesLine/Tab" + mode);
    private Text TabText(Mode mode) => Tab(mode).Find("Text").GetComponent<Text>();
    private Transform[] Items() => list.transform.Find("Scroll/Viewport/Content").Cast<Transform>().ToArray();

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
        Assert.Equal(new[] { "Bus", "Walk", "Car", "Bike", "Taxi", "Carpooling" },
            new[] { list.BusText, list.WalkText, list.CarText, list.BikeText, list.TaxiText, list.CarpoolingText }.Select(t => t.text));
        Assert.Equal(new[] { "15 min", "40 min", "10 min" }, new[] { Mode.BUS, Mode.WALK, Mode.CAR }.Select(m => TabText(m).text));
        Assert.Equal(new[] { true, true, true, false, false, false },
            new[] { Mode.BUS, Mode.WALK, Mode.CAR, Mode.BIKE, Mode.PRIVATETAXI, Mode.RIDESHARING }.Select(m => Tab(m).gameObject.activeSelf));
        Assert.Equal(Color.white, TabText(Mode.BUS).color);
        Assert.Equal(Color.white, Tab(Mode.BUS).Find("Image").GetComponent<Image>().color);
        Assert.Equal(Dim, TabText(Mode.CAR).color);
        Assert.Equal(Dim, Tab(Mode.CAR).Find("Image").GetComponent<Image>().color);
        Assert.Equal("20 min", Items()[0].GetComponent<ItineraryMenuItem>().TimeText.text);
        AssertShown(results, "1100", 0);
    }

    [Fact]
    public void ChoosingAModeShowsItsItineraries()
    {
        Itinerary[] results = OpenABCD();
        Tab(Mode.WALK).GetComponent<Button>().onClick.Invoke();
        AssertShown(results, "1001", 0);
        Assert.Equal(Color.white, TabText(Mode.WALK).color);
        Assert.Equal(Dim, TabText(Mode.BUS).color);
        Tab(Mode.CAR).GetComponent<Button>().onClick.Invoke();
        AssertShown(results, "0010", 2);
    }

    [Fact]
    public void ChoosingAnItineraryShowsItAlone()
    {
        Itinerary[] results = OpenABCD();
        Items()[3].GetComponent<Button>().onClick.Invoke();
        AssertShown(results, "1100", 3);
    }

    [Fact]
    public void ClosingDestroysTheListAndInitBuildsItAfresh()
    {
        Itinerary[] results = OpenABCD();
        Transform[] items = Items();
        CoroutineObject.GetInstance().StartCoroutine(list.OnClose());
        Assert.All(items, item => Assert.True(item == null));
        Assert.All(results, it => Assert.True(it.Track == null));
        Assert.Empty(module.LastResearch);
        Assert.Empty(Items());
        Tab(Mode.WALK).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(Color.white, TabText(Mode.BUS).color);

        Itinerary[] again = Open(It(300, Mode.CAR));
        Assert.Equal("5 min", TabText(Mode.CAR).text);
        Assert.False(Tab(Mode.BUS).gameObject.activeSelf);
        AssertShown(again, "1", 0);
    }

    [Fact]
    public void AnItineraryWithNoModeIsLoggedAndCountsTowardNoTab()
    {
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        try
        {
            Itinerary[] results = Open(It(60), It(900, Mode.WALK));
            Assert.Contains(results[0].ArrivalTime.ToString(), log.ToString());
            Assert.Equal(new[] { Mode.WALK }, Enum.GetValues<Mode>().Where(m => Tab(m).gameObject.activeSelf));
            Assert.Equal("15 min", TabText(Mode.WALK).text);
            AssertShown(results, "01", 1);
        }
        finally
        {
            Console.SetError(error);
        }
    }

    [Theory]
    [InlineData(Mode.CAR, Mode.WALK, Mode.BIKE, Mode.CAR)]
    [InlineData(Mode.BIKE, Mode.WALK, Mode.BIKE)]
    [InlineData(Mode.WALK, Mode.PRIVATETAXI)]
    public void WithNoBusTheFirstTabFallsToCarThenBikeThenWalk(Mode expected, params Mode[] modes)
    {
        Open(modes.Select(m => It(600, m)).ToArray());
        Assert.Equal(Color.white, TabText(expected).color);
        Assert.All(Enum.GetValues<Mode>().Where(m => m != expected), m => Assert.Equal(Dim, TabText(m).color));
    }
}
