// Stand-in for the traffic plug-in's traffic light. As the plug-in does, a player collider entering
// the light's trigger is told of the light.
using UnityEngine;

public class TrafficSystemTrafficLight : MonoBehaviour
{
    public enum Status { GREEN, RED }

    public Status m_status = Status.GREEN;

    void OnTriggerEnter(Collider other)
    {
        TrafficLightsPlayerCollider player = other.GetComponent<TrafficLightsPlayerCollider>();
        if (player)
            player.ProcessHasEnteredTrafficLightTrigger(this);
    }
}
