using UnityEngine;

/// <summary>
/// The driving level's HUD: it holds the bus and the level, and joins the cameras, doors,
/// passengers and notifications.
/// </summary>
public class GameHudOld : CustomUnitySingleton<GameHudOld>
{
    public GameObject player;
    public LevelClass currentLevel;
    public GameStatus gameStatus;

    internal CameraCycles cameraCycles
    {
        get { return GetComponent<CameraCycles>(); }
    }

    internal NotificationHandler notificationHandler
    {
        get { return GetComponent<NotificationHandler>(); }
    }

    internal PassengerManagement passengerManagement
    {
        get { return GetComponent<PassengerManagement>(); }
    }

    /// <summary>
    /// The bus's doors are open.
    /// </summary>
    internal bool boarding
    {
        get { return player.GetComponent<DoorStates>().boarding; }
    }

    void Start()
    {
        cameraCycles.SetCamera();
    }

    public void CheckLights(TrafficSystemTrafficLight light)
    {
        notificationHandler.ShowNotification(() => notificationHandler.LightsNotification(light));
    }

    /// <summary>
    /// At the current station: doors open, the passengers aboard get off, the station's board,
    /// doors close, then the station's notification.
    /// </summary>
    internal void StationReached(StationSpot station)
    {
        if (station != currentLevel.currentSpot)
            return;

        player.GetComponent<DoorStates>().OpenDoors(() =>
        {
            BusControls bus = player.GetComponent<BusControls>();
            station.passengers.leavingPassengers = bus.passengersObjects.Length;
            if (bus.passengersObjects.Length > 0)
                passengerManagement.PassengerAnimation(false, () => BoardPassengers(station));
            else
                BoardPassengers(station);
        });
    }

    void BoardPassengers(StationSpot station)
    {
        BusControls bus = player.GetComponent<BusControls>();
        bus.passengersObjects = station.passengersObjects;
        bus.boardedPassengers = station.passengersObjects.Length;
        if (station.passengersObjects.Length > 0)
            passengerManagement.PassengerAnimation(true, CloseDoors);
        else
            CloseDoors();
    }

    void CloseDoors()
    {
        player.GetComponent<DoorStates>().CloseDoors(() => notificationHandler.ShowNotification(notificationHandler.StationNotification));
    }

    /// <summary>
    /// The current level is completed and the next one opened.
    /// </summary>
    public void winGame()
    {
        DataManager dataManager = DataManager.Instance;
        dataManager.completeLevel(dataManager.currentPack, dataManager.currentLevel);
        print("Level " + (dataManager.currentLevel + 1) + " completed");
    }
}
