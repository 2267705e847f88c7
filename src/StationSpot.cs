using System;
using UnityEngine;

[Serializable]
public class StationPassengers
{
    public int leavingPassengers;
}

/// <summary>
/// A bus station: its waiting passengers, and its trigger that the bus enters.
/// </summary>
public class StationSpot : MonoBehaviour
{
    public GameObject[] passengersObjects;
    public StationPassengers passengers = new StationPassengers();

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<BusControls>())
            CustomUnitySingleton<GameHudOld>.Instance.StationReached(this);
    }
}
