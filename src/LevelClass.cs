using UnityEngine;

/// <summary>
/// A level's bus stations and the one the bus drives to.
/// </summary>
public class LevelClass : MonoBehaviour
{
    public StationSpot[] busStations;
    public int currentSpotIndex;

    public StationSpot currentSpot
    {
        get { return busStations[currentSpotIndex]; }
    }

    public void goNextSpot()
    {
        currentSpotIndex++;
    }

    /// <summary>
    /// Any station but the current one.
    /// </summary>
    public void goRandomSpot()
    {
        int next = Random.Range(0, busStations.Length - 1);
        currentSpotIndex = next >= currentSpotIndex ? next + 1 : next;
    }
}
