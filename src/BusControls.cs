using UnityEngine;

/// <summary>
/// The bus's passengers.
/// </summary>
public class BusControls : MonoBehaviour
{
    public int boardedPassengers;
    public GameObject[] passengersObjects = new GameObject[0];
}
