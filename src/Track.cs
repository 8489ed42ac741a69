using System.Collections.Generic;
using UnityEngine;

public class DataNode
{
    public MonoBehaviour MapObject;
}

/// <summary>
/// A path on the map, in metres: x and z on the ground, y the altitude.
/// </summary>
public class Track : MonoBehaviour
{
    public List<Vector3> Points = new List<Vector3>();
}

/// <summary>
/// Elevation profile of a track: x the distance from the start in km, y the altitude in m.
/// </summary>
public class TrackUtils
{
    public List<Vector2> track = new List<Vector2>();

    public TrackUtils(List<Vector3> points)
    {
        float distance = 0;
        for (int i = 0; i < points.Count; i++)
        {
            if (i > 0)
            {
                float dx = points[i].x - points[i - 1].x, dz = points[i].z - points[i - 1].z;
                distance += (float)System.Math.Sqrt(dx * dx + dz * dz) / 1000;
            }
            track.Add(new Vector2(distance, points[i].y));
        }
    }

    /// <summary>Altitude at a distance in km, interpolated between the profile's points.</summary>
    public static float ElevationAt(List<Vector2> profile, float kilometers)
    {
        for (int i = 1; i < profile.Count; i++)
        {
            if (kilometers <= profile[i].x)
            {
                float span = profile[i].x - profile[i - 1].x;
                return span > 0 ? profile[i - 1].y + (profile[i].y - profile[i - 1].y) * (kilometers - profile[i - 1].x) / span : profile[i].y;
            }
        }
        return profile[profile.Count - 1].y;
    }
}
