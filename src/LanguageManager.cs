using System.Collections.Generic;
/// <summary>
/// The app's strings table; a key it lacks comes back as it is.
/// </summary>
public static class LanguageManager
{
    private static readonly Dictionary<string, string> values = new Dictionary<string, string>()
    {
        { "TransportBus", "Bus" },
        { "TransportBike", "Bike" },
        { "TransportWalk", "Walk" },
        { "TransportTaxi", "Taxi" },
        { "TransportCarpooling", "Carpooling" },
        { "TransportCar", "Car" },
        { "Profil_Start", "Play" },
        { "Simulation_pause", "Pause" },
        { "Simulation_stop", "Stop" }
    };

    public static string GetValue(string key)
    {
        return values.TryGetValue(key, out string value) ? value : key;
    }
}

public static class Utils
{
    /// <summary>Whole minutes rounded up, e.g. 900 gives "15 min".</summary>
    public static string SecondsToDisplayMinutes(int seconds)
    {
        return (seconds + 59) / 60 + " min";
    }
}
