/*
 * One results row: Init shows the time in whole minutes rounded up, so 1200 s shows as "20 min",
 * and Select and Unselect toggle its mark.
 */
using UnityEngine;
using UnityEngine.UI;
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
