/*
 * Advances a replay along a trail's elevation profile. SetTrack builds the profile and rewinds;
 * Play, Pause and Stop set the flags. Each Update while playing adds deltaTime × speedFactor × 0.1
 * km, clamped to the length. MoveTo keeps distance, fraction and elevation together, and reaching
 * the end stops, rewinds and raises simulationEnded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Replays a trail at the pace times the speed factor.
/// </summary>
public class SimulationModuleV2 : MonoBehaviour
{
    // Trail covered per second of replay at x1.
    public const float KilometersPerSecond = 0.1f;

    public float speedFactor = 1;
    public bool isPlaying, Paused;
    public float animationFrac, CurrentElevation, CoveredDistanceInKilometers;
    public event EventHandler simulationEnded;

    private List<Vector2> profile;
    private float Length => profile[profile.Count - 1].x;

    public void SetTrack(DataNode pNode)
    {
        // For a MapObject that is not a Track, the as cast gives null and .Points throws
        // NullReferenceException.
        profile = new TrackUtils((pNode.MapObject as Track).Points).track;
        Stop();
    }

    public void Play()
    {
        isPlaying = true;
        Paused = false;
    }

    public void Pause()
    {
        Paused = true;
    }

    /// <summary>Stops and goes back to the start.</summary>
    public void Stop()
    {
        isPlaying = Paused = false;
        if (profile != null)
            MoveTo(0);
    }

    public void SetSpeedFactor(float pSpeedFactor)
    {
        speedFactor = pSpeedFactor;
    }

    private void Update()
    {
        if (!isPlaying || Paused || profile == null)
            return;
        // Example: a deltaTime of 1.25 s at x1 adds 0.125 km, so a 2 km trail ends on the 16th
        // frame.
        MoveTo(Math.Min(Length, CoveredDistanceInKilometers + Time.deltaTime * speedFactor * KilometersPerSecond));
        if (CoveredDistanceInKilometers >= Length)
        {
            Stop();
            simulationEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    private void MoveTo(float kilometers)
    {
        CoveredDistanceInKilometers = kilometers;
        animationFrac = kilometers / Length;
        CurrentElevation = TrackUtils.ElevationAt(profile, kilometers);
    }
}
