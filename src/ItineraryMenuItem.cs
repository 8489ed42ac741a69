using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One itinerary in the result list: its time, and a mark shown while it is selected.
/// </summary>
public class ItineraryMenuItem : MonoBehaviour
{
    public Text TimeText;
    public GameObject SelectedMark;

    public void Init(MobilityModule.Itinerary pItinerary)
    {
        TimeText.text = Utils.SecondsToDisplayMinutes((int)pItinerary.TotalTime.TotalSeconds);
    }

    public void Select()
    {
        SelectedMark.SetActive(true);
    }

    public void Unselect()
    {
        SelectedMark.SetActive(false);
    }
}
