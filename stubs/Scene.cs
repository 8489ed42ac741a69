// Stand-in for the engine assets, which are not written: the scene and the two prefabs that
// Resources.Load builds, every public field wired as the inspector would.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // Loads the scene afresh: the application object, with its modules.
    public static BaseApplication LoadApplication()
    {
        PlayerLoop.Clear();
        Resources.Prefabs["ItineraryMenuItem"] = ItineraryMenuItem;
        Resources.Prefabs["AlbSimulationView"] = SimulationView;
        return new GameObject("Application").AddComponent<BaseApplication>();
    }

    public static AlbItineraryResults ResultList()
    {
        AlbItineraryResults list = new GameObject("ItineraryResults").AddComponent<AlbItineraryResults>();
        RectTransform modesLine = Node("ModesLine", list.transform);
        Text Tab(string mode)
        {
            RectTransform tab = Node("Tab" + mode, modesLine);
            tab.gameObject.AddComponent<Button>();
            Add<Text>("Text", tab);
            Add<Image>("Image", tab);
            return Add<Text>("Label", tab);
        }
        list.BusText = Tab("BUS");
        list.WalkText = Tab("WALK");
        list.CarText = Tab("CAR");
        list.BikeText = Tab("BIKE");
        list.TaxiText = Tab("PRIVATETAXI");
        list.CarpoolingText = Tab("RIDESHARING");
        Node("Content", Node("Viewport", Node("Scroll", list.transform)));
        return list;
    }

    private static Object ItineraryMenuItem()
    {
        GameObject go = new GameObject("ItineraryMenuItem");
        go.AddComponent<Button>();
        ItineraryMenuItem item = go.AddComponent<ItineraryMenuItem>();
        item.TimeText = Add<Text>("Time", go.transform);
        item.SelectedMark = Add<Image>("Selected", go.transform).gameObject;
        return go;
    }

    private static Object SimulationView()
    {
        AlbSimulationView view = new GameObject("AlbSimulationView").AddComponent<AlbSimulationView>();
        Add<Button>("Back", view.transform);
        view.simuBloc = Node("SimuBloc", view.transform);
        view.simuOnPauseButtons = Add<CanvasGroup>("OnPauseButtons", view.simuBloc).GetComponent<RectTransform>();
        view.simuOnPlayButtons = Add<CanvasGroup>("OnPlayButtons", view.simuBloc).GetComponent<RectTransform>();
        view.simuPlay = SimuButton("Play", view.simuOnPauseButtons, out view.simuPlayText);
        view.simuPause = SimuButton("Pause", view.simuOnPlayButtons, out view.simuPauseText);
        view.simuStop = SimuButton("Stop", view.simuOnPlayButtons, out view.simuStopText);
        view.simuSpeed = SimuButton("Speed", view.simuBloc, out view.simuSpeedText);
        view.mChart = Add<Chart>("Chart", view.simuBloc);
        view.mChart.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
        view.graphPointer = Add<Image>("GraphPointer", view.mChart.transform).GetComponent<RectTransform>();
        view.simuAltiText = Add<Text>("Altitude", view.simuBloc);
        view.simuDistText = Add<Text>("Distance", view.simuBloc);
        return view.gameObject;
    }

    private static RectTransform SimuButton(string name, Transform parent, out Text text)
    {
        RectTransform button = Node(name, parent);
        button.gameObject.AddComponent<Button>();
        Add<Image>("Icon", button);
        text = Add<Text>("Text", button);
        return button;
    }

    private static RectTransform Node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        // This relies on the stub giving every new GameObject a RectTransform; in Unity a new
        // GameObject has a plain Transform, so this GetComponent would give null.
        return go.GetComponent<RectTransform>();
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Node(name, parent).gameObject.AddComponent<T>();
    }
}
