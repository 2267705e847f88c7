using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Status = TrafficSystemTrafficLight.Status;

public class LevelTests : SceneTest
{
    GameHudOld hud;
    NotificationHandler notes;
    GameObject bus;
    LevelClass level;
    VehicleCameraController cam;
    CameraRotateButton rotate;

    static int Diamonds { get { return DataManager.Instance.persistentObject.diamonds; } }

    static GameObject[] People(int n)
    {
        return Enumerable.Range(0, n).Select(i => Make<Animator>(null, "Passenger").gameObject).ToArray();
    }

    Transform[] Points(params float[] xs)
    {
        return xs.Select(x => { Transform t = Make<Transform>(bus); t.position = new Vector3(x, 0, 0); return t; }).ToArray();
    }

    /// <summary>
    /// A driving level as its scene holds it: the HUD object, the bus with `aboard` passengers,
    /// one station per `waiting` count, the camera pivot; built inactive, opened, one frame run.
    /// </summary>
    void MakeLevel(int aboard, params int[] waiting)
    {
        Make<DataManager>();
        GameObject root = new GameObject("Level");
        root.SetActive(false);
        hud = Make<GameHudOld>(root);
        cam = Make<VehicleCameraController>(root);
        hud.gameObject.AddComponent<CameraCycles>().cameraController = cam;
        notes = hud.gameObject.AddComponent<NotificationHandler>();
        hud.gameObject.AddComponent<PassengerManagement>();
        TextObjects texts = (hud.gameStatus = notes.gameStatus = Make<GameStatus>(root)).textObjects;
        texts.statusReward = Make<Text>(root);
        texts.levelMoney = Make<Text>(root);
        texts.passengersImage = Make<PassegersArray>(root);
        texts.passengersImage.images = People(3);
        bus = hud.player = Make<BusControls>(root, "Bus").gameObject;
        bus.AddComponent<Collider>();
        bus.AddComponent<TrafficLightsPlayerCollider>();
        bus.GetComponent<BusControls>().passengersObjects = People(aboard);
        bus.GetComponent<BusControls>().boardedPassengers = aboard;
        DoorStates doors = bus.AddComponent<DoorStates>();
        doors.rightDoor = doors.leftDoor = Make<Transform>(bus, "Door");
        VehicleViewConfig view = bus.AddComponent<VehicleViewConfig>();
        Transform[] views = Points(1, 2, 3);
        view.driverView = views[0];
        view.frontView = views[1];
        view.boardingView = views[2];
        view.boardingPoints = Points(5, 6);
        view.deboardingPoints = Points(-5, -6);
        level = hud.currentLevel = Make<LevelClass>(root);
        level.busStations = waiting.Select(n => { StationSpot s = Make<StationSpot>(root); s.passengersObjects = People(n); return s; }).ToArray();
        rotate = Make<CameraRotateButton>(root);
        rotate.targetTransform = Make<Transform>(root, "Pivot");
        rotate.cameraTransform = Make<Transform>(rotate.targetTransform.gameObject, "Camera");
        rotate.cameraTransform.localPosition = new Vector3(0, 2, -10);
        rotate.targetYLimit = new Vector2(1, 4);
        root.SetActive(true);
        Engine.Frame();
    }

    void Pass(Status status)
    {
        TrafficSystemTrafficLight light = Make<TrafficSystemTrafficLight>();
        light.m_status = status;
        light.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    void Enter(StationSpot station)
    {
        station.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    static PointerEventData At(float x, float y)
    {
        return new PointerEventData { position = new Vector2(x, y) };
    }

    [Theory]
    [InlineData(Status.GREEN, GameType.Career, 1, 1, 0, "+50 Passed on Green", 50)]
    [InlineData(Status.RED, GameType.Career, 1, 1, 2, "-25 Passed on Red", -25)]
    [InlineData(Status.GREEN, GameType.Arcade, 1, 0, 0, "+25 Passed on Green", 25)]
    [InlineData(Status.RED, GameType.Arcade, 1, 2, 2, "-0 Passed on Red", 0)]
    [InlineData(Status.RED, GameType.Career, 0, 1, 1, "-25 Passed on Red", -25)]
    public void LightPaysOrChargesByGameTypeAndMovesTheMood(Status status, GameType type, int aboard, int mood, int newMood, string text, int diamonds)
    {
        MakeLevel(aboard, 0);
        DataManager.Instance.currentGameType = type;
        TextObjects texts = notes.gameStatus.textObjects;
        texts.passengersImage.Show(texts.passengersImage.index = mood);
        Pass(status);
        Assert.Equal(text, texts.statusReward.text);
        Assert.Equal(status == Status.GREEN ? 1 : 0, texts.statusReward.color.g);
        Assert.Equal(diamonds, Diamonds);
        Assert.Equal(diamonds.ToString(), texts.levelMoney.text);
        Assert.Equal(newMood, texts.passengersImage.index);
        Assert.True(texts.passengersImage.images[newMood].activeSelf);
    }

    [Fact]
    public void LightNoticeGrowsFadesHidesAfterTwoSecondsAndIgnoresLightsMeanwhile()
    {
        MakeLevel(0, 0);
        Text reward = notes.gameStatus.textObjects.statusReward;
        Pass(Status.GREEN);
        Engine.Run(1);
        Pass(Status.RED);
        Assert.True(reward.gameObject.activeSelf);
        Assert.InRange(reward.transform.localScale.x, 1.1f, 1.49f);
        Assert.InRange(reward.color.a, 0.1f, 0.9f);
        Assert.Equal(50, Diamonds);
        Engine.Run(1.1f);
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal(1, reward.transform.localScale.x);
        Pass(Status.RED);
        Assert.Equal(25, Diamonds);
    }

    [Fact]
    public void BusAtStationLetsPassengersOffBoardsTheWaitingAndMovesOn()
    {
        MakeLevel(2, 0, 1, 0);
        level.currentSpotIndex = 1;
        BusControls controls = bus.GetComponent<BusControls>();
        GameObject[] off = controls.passengersObjects, on = level.currentSpot.passengersObjects;
        foreach (GameObject p in off) p.SetActive(false);
        Enter(level.currentSpot);
        Assert.True(hud.boarding);
        Engine.Run(5.5f);
        Assert.True(off[1].activeSelf);
        Assert.Equal(Vector3.zero, on[0].transform.position);
        Engine.Run(6.5f);
        Assert.All(off, p => Assert.False(p.activeSelf || p.transform.position.x != -6));
        Assert.False(on[0].activeSelf || on[0].transform.position.x != 6 || on[0].GetComponent<Animator>().bools["isIdle"]);
        Assert.Same(on, controls.passengersObjects);
        Assert.Equal(1, controls.boardedPassengers);
        Assert.False(hud.boarding);
        Assert.Equal("+100 Reward for Passengers", notes.gameStatus.textObjects.statusReward.text);
        Assert.Equal(100, Diamonds);
        Assert.Equal(2, level.currentSpotIndex);
    }

    [Theory]
    [InlineData(GameType.Career, 0, 0, 0, 1, 0)]
    [InlineData(GameType.Arcade, 2, 0, 1, 0, 50)]
    [InlineData(GameType.Arcade, 0, 2, 0, 1, 0)]
    public void StationStopSkipsEmptyLegsPaysFromTheSecondStationAndMovesOn(GameType type, int aboard, int waiting, int spot, int next, int diamonds)
    {
        MakeLevel(aboard, waiting, waiting);
        DataManager.Instance.currentGameType = type;
        level.currentSpotIndex = spot;
        Enter(level.currentSpot);
        Engine.Run(12);
        Assert.Equal(next, level.currentSpotIndex);
        Assert.Equal(diamonds, Diamonds);
        Assert.False(hud.boarding);
    }

    [Fact]
    public void StationIgnoresOtherStationsAndOtherColliders()
    {
        MakeLevel(0, 0, 0);
        Enter(level.busStations[1]);
        level.currentSpot.SendMessage("OnTriggerEnter", Make<Collider>());
        Assert.False(hud.boarding);
    }

    [Fact]
    public void ArcadeNeverPicksTheCurrentStationAgain()
    {
        MakeLevel(0, 0, 0, 0);
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            int was = level.currentSpotIndex;
            level.goRandomSpot();
            Assert.NotEqual(was, level.currentSpotIndex);
            seen.Add(level.currentSpotIndex);
        }
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void LastCareerStationWinsTheLevelAndLevelSelectShowsTheNextOpen()
    {
        MakeLevel(0, 0, 0);
        level.currentSpotIndex = 1;
        Enter(level.currentSpot);
        Engine.Run(4.1f);
        Assert.Contains("Level 1 completed", log.ToString());
        GameObject screen = new GameObject("LevelSelect");
        screen.SetActive(false);
        LevelSelect select = screen.AddComponent<LevelSelect>();
        select.mapsObject = select.levelsObject = screen;
        select.mapsTable = new GameObject[0];
        select.levelsTable = Make<UIDynamicTable>(screen);
        select.levelsTable.number = 2;
        LevelButtonOld[] buttons = People(2).Select(g =>
        {
            g.transform.parent = select.levelsTable.transform;
            g.AddComponent<Button>();
            LevelButtonOld b = g.AddComponent<LevelButtonOld>();
            b.label = Make<Text>(g);
            b.lockIcon = new GameObject("Lock");
            b.completedIcon = new GameObject("Completed");
            return b;
        }).ToArray();
        Make<LocalDataManager>();
        screen.SetActive(true);
        Assert.True(buttons[0].completedIcon.activeSelf);
        Assert.False(buttons[1].lockIcon.activeSelf || buttons[1].completedIcon.activeSelf);
    }

    [Fact]
    public void LevelStartAimsTheCameraAtTheBusAndChangeCameraCyclesModes()
    {
        MakeLevel(0, 0);
        VehicleViewConfig view = bus.GetComponent<VehicleViewConfig>();
        Assert.Same(bus.transform, cam.target);
        Assert.Same(view.driverView, cam.targetFixedPosition);
        Assert.Same(view.frontView, cam.targetFrontView);
        Assert.Same(view.boardingView, cam.boardingPosition);
        cam.fixedToggle = true;
        hud.cameraCycles.ChangeCamera();
        Assert.Equal(VehicleCameraController.Mode.Fixed, cam.mode);
        Assert.False(cam.fixedToggle);
        hud.cameraCycles.ChangeCamera();
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, cam.mode);
        hud.cameraCycles.ChangeCamera();
        hud.cameraCycles.ResetCamera();
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, cam.mode);
        Assert.Equal(0, hud.cameraCycles.currentCameraMode);
    }

    [Fact]
    public void DragTurnsThePivotAndHeightWithinLimitsThenCoastsOneSecond()
    {
        MakeLevel(0, 0);
        Engine.Run(1.1f);
        Transform pivot = rotate.targetTransform;
        Quaternion before = pivot.rotation;
        float height = rotate.cameraTransform.localPosition.y;
        rotate.OnBeginDrag(At(0, 0));
        rotate.OnDrag(At(100, -200));
        Engine.Frame();
        Assert.Equal(VehicleCameraController.Mode.TouchDrag, cam.mode);
        Assert.Equal(Mathf.Sin(4 * Mathf.Deg2Rad), (pivot.rotation * Quaternion.Inverse(before)).y, 4);
        Assert.Equal(height + 1, rotate.cameraTransform.localPosition.y, 4);
        rotate.OnDrag(At(100, -2000));
        Engine.Frame();
        Assert.Equal(4, rotate.cameraTransform.localPosition.y);
        rotate.OnEndDrag(At(100, -2000));
        before = pivot.rotation;
        Engine.Run(0.9f);
        Assert.NotEqual(before, pivot.rotation);
        Engine.Run(0.2f);
        before = pivot.rotation;
        Engine.Frame();
        Assert.Equal(before, pivot.rotation);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoDragWhileBoardingOrInFixedMode(bool boarding)
    {
        MakeLevel(0, 0);
        if (boarding) bus.GetComponent<DoorStates>().OpenDoors();
        else hud.cameraCycles.ChangeCamera();
        rotate.OnBeginDrag(At(0, 0));
        rotate.OnDrag(At(100, -200));
        Engine.Frame();
        Assert.False(rotate.isPressed);
        Assert.NotEqual(VehicleCameraController.Mode.TouchDrag, cam.mode);
    }
}
