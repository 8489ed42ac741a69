/*
 * A named colour table; GetColor throws KeyNotFoundException for any key never set, including a
 * missing mainColor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Style
{
    public Dictionary<string, Color> Colors = new Dictionary<string, Color>();

    public Color GetColor(string key)
    {
        return Colors[key];
    }
}

public static class AlbFicheRandoStyle
{
    public const string mainColor = "mainColor";
}
