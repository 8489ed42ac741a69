using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Chart : MonoBehaviour
{
    public Color curveColor;
    private List<Vector2> profile;

    public void SetProfile(Style pStyle, List<Vector2> pProfile)
    {
        profile = pProfile;
        curveColor = pStyle.GetColor(AlbFicheRandoStyle.mainColor);
    }

    /// <summary>
    /// The point at that fraction of the distance: x over the chart's width, y from the lowest to
    /// the highest altitude over its height; Vector2.zero with no profile.
    /// </summary>
    public Vector2 GetPointPositionOnCurve(float frac)
    {
        if (profile == null)
            return Vector2.zero;
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        float min = profile.Min(p => p.y), max = profile.Max(p => p.y);
        float altitude = TrackUtils.ElevationAt(profile, frac * profile[profile.Count - 1].x);
        return new Vector2(frac * size.x, max > min ? (altitude - min) / (max - min) * size.y : 0);
    }
}
