// The host's part: clicks through both panels and prints what they show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static MobilityModule.Itinerary.Mode;

// Each frame sets Time.deltaTime, runs the Update of every active behaviour, then steps the
// coroutines.
void Frames(int count, float deltaTime) { for (int i = 0; i < count; i++) PlayerLoop.Frame(deltaTime); }
void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();
string On(Component c) => c.gameObject.activeSelf ? "on" : "off";
Text Txt(Transform t, string child) => t.Find(child).GetComponent<Text>();

// This must come first: it clears the loop and registers the prefabs, and GetModule reads the
// instance that the application's Awake stores.
Scene.LoadApplication();
BaseApplication.GetModule(out MobilityModule mobility);
// Times in seconds show as rounded-up minutes, so 1200, 900, 600 and 2400 give 20, 15, 10 and 40
// min.
var itineraries = new[] { (1200, new[] { BUS, WALK }), (900, new[] { BUS }), (600, new[] { CAR }), (2400, new[] { WALK }) }
    .Select(r => new MobilityModule.Itinerary { TotalTime = TimeSpan.FromSeconds(r.Item1), Modes = r.Item2.ToList() }).ToList();
mobility.LastResearch.AddRange(itineraries);
AlbItineraryResults list = Scene.ResultList();
list.Init();
// As in the tests' Open, this runs one frame more than there are results: five frames for four
// results.
Frames(5, 0.02f);
Transform content = list.transform.Find("Scroll/Viewport/Content");
// The first step clicks nothing, and the last clicks the fourth item, the 2400 s walk.
foreach (var (step, button) in new[] { ("Results", null), ("WALK tab clicked", list.transform.Find("ModesLine/TabWALK")), ("Last item clicked", content.Cast<Transform>().Last()) })
{
    if (button != null) Click(button);
    Console.WriteLine(step + ":");
    foreach (Transform tab in list.transform.Find("ModesLine"))
        Console.WriteLine($"  tab {Txt(tab, "Label").text} {Txt(tab, "Text").text}: {On(tab)}{(Txt(tab, "Text").color == Color.white ? ", chosen" : "")}");
    // Zip pairs items with itineraries by position and stops at the shorter list.
    foreach (var (item, it) in content.Cast<Transform>().Zip(itineraries))
        Console.WriteLine($"  item {string.Join("+", it.Modes)} {item.GetComponent<ItineraryMenuItem>().TimeText.text}: {On(item)}{(it.Track.gameObject.activeSelf ? ", selected, on the map" : "")}");
}
// StartCoroutine runs OnClose at once up to its first plain yield, and the closing test expects
// the items gone with no frame in between.
CoroutineObject.GetInstance().StartCoroutine(list.OnClose());
Console.WriteLine($"Closed: {mobility.LastResearch.Count} results, {content.Cast<Transform>().Count()} items");

Track trail = new GameObject("Trail").AddComponent<Track>();
// Points 1000 m apart give a 2 km profile: 200 m at the start, 300 m at 1 km and 250 m at 2 km.
trail.Points = new() { new Vector3(0, 200, 0), new Vector3(0, 300, 1000), new Vector3(0, 250, 2000) };
Style style = new Style { Colors = { [AlbFicheRandoStyle.mainColor] = new Color(0.2f, 0.6f, 0.2f, 1) } };
AlbSimulationView view = AlbSimulationView.CreateSimulationView(new DataNode { MapObject = trail }, new GameObject("Canvas").transform, style);
view.OnBack = () => Console.WriteLine("OnBack called");
string Group(RectTransform group) => $"{On(group)} at {group.GetComponent<CanvasGroup>().alpha}";
// GetComponentInChildren searches depth first, so it finds the Back button, the view's first child
// that has a Button.
foreach (var (step, button) in new[] { ("Opened", null), ("Play", view.simuPlay), ("Speed", view.simuSpeed), ("Pause", view.simuPause), ("Stop", view.simuStop), ("Back", view.GetComponentInChildren<Button>().transform) })
{
    if (button != null) Click(button);
    // Ten frames of 0.5 s make 5 s, which at x1 and 0.1 km/s covers 0.5 km.
    Frames(10, 0.5f);
    Console.WriteLine($"{step}, 5 s: speed {view.simuSpeedText.text}, play {Group(view.simuOnPauseButtons)}, pause/stop {Group(view.simuOnPlayButtons)}, pointer {(view.graphPointer.gameObject.activeSelf ? view.graphPointer.anchoredPosition3D : "hidden")}, {view.simuAltiText.text}, {view.simuDistText.text}");
}
