/*
 * Passes a traffic-light trigger from the player straight to GameHudOld's CheckLights.
 */
using UnityEngine;

public class TrafficLightsPlayerCollider : MonoBehaviour {

    internal void ProcessHasEnteredTrafficLightTrigger(TrafficSystemTrafficLight m_status)
    {
        CustomUnitySingleton<GameHudOld>.Instance.CheckLights(m_status);
    }
}
