/*
 * Keeps its own clock, summed from Time.deltaTime each frame, and runs each queued action once on
 * the first frame the clock reaches that action's due time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions after a delay.
/// </summary>
public class UnScaledTime : CustomUnitySingletonPersistent<UnScaledTime>
{
    private float now;
    private readonly List<KeyValuePair<float, Action>> delayed = new List<KeyValuePair<float, Action>>();

    public void setDelay(float seconds, Action action)
    {
        // The due time is on this clock: setDelay(2, a) at now 5 runs a on the first frame the
        // clock reaches 7.
        delayed.Add(new KeyValuePair<float, Action>(now + seconds, action));
    }

    void Update()
    {
        now += Time.deltaTime;
        // Looping over a copy lets an action queue another delay. The new delay is first checked
        // on the next frame.
        foreach (KeyValuePair<float, Action> d in delayed.ToArray())
        {
            if (d.Key <= now)
            {
                delayed.Remove(d);
                d.Value();
            }
        }
    }
}
