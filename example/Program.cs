// The host's part: builds the stand-in scene, opens the route result list, then the trail
// replay panel, clicking through each and printing what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static MobilityModule.Itinerary;

void Frames(int count, float deltaTime) { for (int i = 0; i < count; i++) PlayerLoop.Frame(deltaTime); }
void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();

Scene.LoadApplication();
BaseApplication.GetModule(out MobilityModule mobility);
foreach (var (seconds, modes) in new[] { (1200, new[] { Mode.BUS, Mode.WALK }), (900, new[] { Mode.BUS }), (600, new[] { Mode.CAR }), (2400, new[] { Mode.WALK }) })
    mobility.LastResearch.Add(new MobilityModule.Itinerary { TotalTime = TimeSpan.FromSeconds(seconds), Modes = modes.ToList() });
AlbItineraryResults list = Scene.ResultList();
List<MobilityModule.Itinerary> itineraries = mobility.LastResearch.ToList();
list.Init();
Frames(5, 0.02f);
Transform content = list.transform.Find("Scroll/Viewport/Content");
void PrintList(string step)
{
    Console.WriteLine(step);
    foreach (Transform tab in list.transform.Find("ModesLine"))
        Console.WriteLine($"  tab {tab.Find("Label").GetComponent<Text>().text,-10} {(tab.gameObject.activeSelf ? tab.Find("Text").GetComponent<Text>().text : "hidden")}{(tab.Find("Text").GetComponent<Text>().color == Color.white ? ", chosen" : "")}");
    int i = 0;
    foreach (Transform item in content)
        Console.WriteLine($"  item {string.Join("+", itineraries[i].Modes)} {item.GetComponent<ItineraryMenuItem>().TimeText.text}: {(item.gameObject.activeSelf ? "on" : "off")}{(item.GetComponent<ItineraryMenuItem>().SelectedMark.activeSelf ? ", selected" : "")}{(itineraries[i++].Track.gameObject.activeSelf ? ", on the map" : "")}");
}
PrintList("Results:");
Click(list.transform.Find("ModesLine/TabWALK"));
PrintList("WALK tab clicked:");
Click(content.Cast<Transform>().Last());
PrintList("Last item clicked:");
CoroutineObject.GetInstance().StartCoroutine(list.OnClose());
Console.WriteLine($"Closed: {mobility.LastResearch.Count} results, {content.Cast<Transform>().Count(item => item != null)} items left");

Transform canvas = new GameObject("Canvas").transform;
Track track = new GameObject("Trail").AddComponent<Track>();
track.Points = new List<Vector3> { new Vector3(0, 200, 0), new Vector3(0, 300, 1000), new Vector3(0, 250, 2000) };
Style style = new Style { Colors = { [AlbFicheRandoStyle.mainColor] = new Color(0.2f, 0.6f, 0.2f, 1) } };
AlbSimulationView view = AlbSimulationView.CreateSimulationView(new DataNode { MapObject = track }, canvas, style);
view.OnBack = () => Console.WriteLine("OnBack called");
void PrintView(string step) => Console.WriteLine($"{step,-14} speed {view.simuSpeedText.text}, play group {(view.simuOnPauseButtons.gameObject.activeSelf ? "on" : "off")} at {view.simuOnPauseButtons.GetComponent<CanvasGroup>().alpha}, pause/stop group {(view.simuOnPlayButtons.gameObject.activeSelf ? "on" : "off")} at {view.simuOnPlayButtons.GetComponent<CanvasGroup>().alpha}, pointer {(view.graphPointer.gameObject.activeSelf ? view.graphPointer.anchoredPosition3D.ToString() : "hidden")}, {view.simuAltiText.text}, {view.simuDistText.text}");
PrintView("Opened:");
Click(view.simuPlay);
Frames(10, 0.5f);
PrintView("Play, 5 s:");
Click(view.simuSpeed);
Frames(10, 0.5f);
PrintView("Speed, 5 s:");
Click(view.simuPause);
Frames(10, 0.5f);
PrintView("Pause, 5 s:");
Click(view.simuStop);
Frames(10, 0.5f);
PrintView("Stop:");
Click(view.GetComponentInChildren<Button>());
Frames(10, 0.5f);
PrintView("Back:");
