using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Route search module: holds the itineraries of the last search.
/// </summary>
public class MobilityModule : MonoBehaviour
{
    public List<Itinerary> LastResearch = new List<Itinerary>();

    public class Itinerary
    {
        public enum Mode { BUS, WALK, CAR, BIKE, PRIVATETAXI, RIDESHARING }

        // Main mode first.
        public List<Mode> Modes = new List<Mode>();
        public TimeSpan TotalTime;
        public DateTime ArrivalTime;
        public List<Vector3> Path = new List<Vector3>();
        public Track Track;

        /// <summary>Makes the map track of the path, hidden until Show.</summary>
        public void CreateTracks()
        {
            Track = new GameObject("Track").AddComponent<Track>();
            Track.Points = Path;
            Hide();
        }

        public void Show()
        {
            Track.gameObject.SetActive(true);
        }

        public void Hide()
        {
            Track.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            // None yet if the list closed before this itinerary.
            if (Track != null)
                UnityEngine.Object.Destroy(Track.gameObject);
        }
    }
}
