/*
 * Builds a results panel for an itinerary search and filters it by transport mode. Init maps the
 * mode buttons under ModesLine and labels them, then starts a coroutine on a shared coroutine
 * host. That coroutine creates one list item and its tracks per itinerary, one per frame, and
 * records the shortest time for each first mode. When it ends, it writes those times on the
 * buttons, hides buttons with no time and selects a starting mode. ClearResultsAndReset stops the
 * build and destroys every item and itinerary, so Init must run again before reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MobilityModule;
using static MobilityModule.Itinerary;
public class AlbItineraryResults : MonoBehaviour
{
    /// <summary>
    /// Starts as BUS, so items created during the build are first shown only for bus itineraries;
    /// the reset sets it back to BUS.
    /// </summary>
    private Mode _selectedMode = Mode.BUS;
    private Dictionary<Mode, Button> _buttonsByModes = new Dictionary<Mode, Button>();
    private Dictionary<Mode, Text> _textByModes = new Dictionary<Mode, Text>();
    /// <summary>
    /// Filled together with _itineraries during the build; SelectMode and ItineraryClicked index it
    /// for every itinerary in that list.
    /// </summary>
    private Dictionary<Itinerary, RectTransform> _itemsByItineraries = new Dictionary<Itinerary, RectTransform>();
    private List<Itinerary> _itineraries = new List<Itinerary>();
    private RectTransform _menu = null;
    /// <summary>
    /// Held so ClearResultsAndReset can stop an unfinished build on the same coroutine host.
    /// </summary>
    private IEnumerator _creation = null;
    public Text BusText;
    public Text BikeText;
    public Text WalkText;
    public Text TaxiText;
    public Text CarpoolingText;
    public Text CarText;

    public void Init()
    {
        _menu = GetComponent<RectTransform>();

        // Needs _menu to be set, since the button lookup searches under it.
        InitModesButtons();
        BusText.text = LanguageManager.GetValue("TransportBus");
        BikeText.text = LanguageManager.GetValue("TransportBike");
        WalkText.text = LanguageManager.GetValue("TransportWalk");
        TaxiText.text = LanguageManager.GetValue("TransportTaxi");
        CarpoolingText.text = LanguageManager.GetValue("TransportCarpooling");
        CarText.text = LanguageManager.GetValue("TransportCar");
        CoroutineObject.GetInstance().StartCoroutine(_creation = CreateItineraryButtonAndTrack());
    }
    private void InitModesButtons()
    {
        Dictionary<string, Mode> modes = new Dictionary<string, Mode>()
        {
            { "BUS", Mode.BUS },
            { "WALK", Mode.WALK },
            { "CAR", Mode.CAR},
            { "BIKE", Mode.BIKE},
            { "PRIVATETAXI", Mode.PRIVATETAXI},
            { "RIDESHARING", Mode.RIDESHARING}
        };
        // A child is registered under every key its name contains, and a second child matching the
        // same key makes Add throw; children matching no key are left out.
        foreach (Transform tr in _menu.Find("ModesLine"))
        {
            string name = tr.name;
            foreach (KeyValuePair<string, Mode> kvp in modes)
            {
                if (name.Contains(kvp.Key))
                {
                    _textByModes.Add(kvp.Value, tr.Find("Text").GetComponentInChildren<Text>());
                    _buttonsByModes.Add(kvp.Value, tr.GetComponent<Button>());
                }
            }
        }

        foreach (Mode modKey in _buttonsByModes.Keys)
        {
            // Each iteration gets its own modKey, so every listener selects its own button's mode.
            _buttonsByModes[modKey].onClick.AddListener(delegate { SelectMode(modKey); });
        }
    }
    private void SelectMode(Mode mode, bool init = false)
    {
        // Clicking the current mode again does nothing; init forces a full refresh even when the
        // starting mode is already BUS.
        if (mode == _selectedMode && init == false)
            return;

        _selectedMode = mode;


        foreach (Mode modKey in _textByModes.Keys)
        {
            // The selected mode is drawn in white and the others in black at 30% alpha, on both
            // the label and the Image beside it.
            Color color = mode == modKey ? Color.white : new Color(0.0f, 0.0f, 0.0f, 0.3f);
            _textByModes[modKey].color = color;
            _textByModes[modKey].transform.parent.Find("Image").GetComponent<Image>().color = color;
        }

        bool isShowed = false;

        foreach (Itinerary itinerary in _itineraries)
        {
            // An itinerary matches if the mode appears anywhere in its list, while button times
            // count only its first mode.
            bool show = itinerary.Modes.Contains(_selectedMode);
            _itemsByItineraries[itinerary].gameObject.SetActive(show);
            var itineraryMenuItem = _itemsByItineraries[itinerary].GetComponent<ItineraryMenuItem>();
            // Only the first match in list order is shown and selected; later matches stay in the
            // list but are hidden and unselected.
            if (show && isShowed == false)
            {
                itinerary.Show();
                itineraryMenuItem.Select();
                isShowed = true;
            }
            else
            {
                itineraryMenuItem.Unselect();
                itinerary.Hide();
            }
        }
    }
    private IEnumerator CreateItineraryButtonAndTrack()
    {

        MobilityModule pMod;
        // Without the mobility module the build stops here, with no items, no times and no initial
        // selection.
        if (!BaseApplication.GetModule(out pMod))
            yield break;
        _itineraries = pMod.LastResearch;
        Transform parent = _menu.Find("Scroll/Viewport/Content");
        Dictionary<Mode, float> timeByMode = new Dictionary<Mode, float>();
        foreach (Itinerary it in _itineraries)
        {
            GameObject newItem = GameObject.Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"), parent, true);
            newItem.GetComponent<ItineraryMenuItem>().Init(it);
            it.CreateTracks();
            newItem.GetComponent<Button>().onClick.AddListener(delegate { ItineraryClicked(it); });
            _itemsByItineraries.Add(it, newItem.GetComponent<RectTransform>());
            newItem.SetActive(it.Modes.Contains(_selectedMode));
            if (it.Modes.Count > 0)
            {
                // Keeps the minimum time for each first mode: two bus-first itineraries of 1500 s
                // and 1200 s leave 1200 for BUS.
                if (!timeByMode.ContainsKey(it.Modes[0]))
                    timeByMode.Add(it.Modes[0], float.MaxValue);
                if (it.TotalTime.TotalSeconds < timeByMode[it.Modes[0]])
                {
                    timeByMode[it.Modes[0]] = (float)it.TotalTime.TotalSeconds;
                }
            }
            else
            {
                // An itinerary with no modes adds no time and is logged.
                Debug.LogError(it.ArrivalTime);
            }
            // Creates one itinerary per frame, so a long result list doesn't stall a single frame.
            yield return null;
        }
        //set texts on buttons

        foreach (Mode mod in timeByMode.Keys)
        {
            if (_textByModes.TryGetValue(mod, out Text result))
            {
                result.text = Utils.SecondsToDisplayMinutes((int)timeByMode[mod]);
            }
        }
        foreach (Mode mod in _buttonsByModes.Keys)
        {
            // A mode button is shown only if some itinerary starts with that mode.
            _buttonsByModes[mod].gameObject.SetActive(timeByMode.ContainsKey(mod));
        }


        // The fallback order is BUS, CAR, BIKE, WALK; WALK is chosen even when no itinerary starts
        // with walking.
        Mode initMode = Mode.BUS;
        if (timeByMode.ContainsKey(initMode) == false)
        {
            initMode = Mode.CAR;
            if (timeByMode.ContainsKey(initMode) == false)
            {
                initMode = Mode.BIKE;
                if (timeByMode.ContainsKey(initMode) == false)
                {
                    initMode = Mode.WALK;
                }
            }
        }
        SelectMode(initMode, true);
    }
    private void ItineraryClicked(Itinerary pIt)
    {
        // Items filtered out by the current mode are hidden too, so only the clicked itinerary
        // stays shown.
        foreach (Itinerary it in _itineraries)
        {
            var itineraryMenuItem = _itemsByItineraries[it].GetComponent<ItineraryMenuItem>();
            if (it == pIt)
            {
                it.Show();
                itineraryMenuItem.Select();
            }
            else
            {
                it.Hide();
                itineraryMenuItem.Unselect();
            }
        }
    }
    public void ClearResultsAndReset()
    {
        // Building the list enumerates the list cleared below.
        if (_creation != null)
            CoroutineObject.GetInstance().StopCoroutine(_creation);
        // The button and text maps are emptied as well, so Init must run again to rebuild them.
        _selectedMode = Mode.BUS;
        _buttonsByModes.Clear();
        _textByModes.Clear();
        foreach (var elem in _itemsByItineraries)
        {
            Destroy(elem.Value.gameObject);
        }
        _itemsByItineraries.Clear();
        foreach (var elem in _itineraries)
        {
            elem.Destroy();
        }
        _itineraries.Clear();
    }

    /// <summary>
    /// Wraps the reset as a coroutine; the cleanup runs on the first step and nothing is awaited.
    /// </summary>
    public IEnumerator OnClose()
    {
        ClearResultsAndReset();
        yield break;
    }
}
