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
    TextObjects Texts { get { return notes.gameStatus.textObjects; } }

    /// <summary>Objects with an Animator (passengers need one).</summary>
    static GameObject[] Objects(int n)
    {
        return Enumerable.Range(0, n).Select(i => Make<Animator>().gameObject).ToArray();
    }

    Transform[] Points(params float[] xs)
    {
        return xs.Select(x => { Transform t = Make<Transform>(bus); t.position = new Vector3(x, 0, 0); return t; }).ToArray();
    }

    /// <summary>A driving level: the HUD object, the bus with passengers aboard, a station per waiting count.</summary>
    void MakeLevel(int aboard, params int[] waiting)
    {
        Make<DataManager>();
        GameObject root = new GameObject("Level");
        root.SetActive(false);
        hud = Make<GameHudOld>(root);
        hud.gameObject.AddComponent<CameraCycles>().cameraController = cam = Make<VehicleCameraController>(root);
        notes = hud.gameObject.AddComponent<NotificationHandler>();
        hud.gameObject.AddComponent<PassengerManagement>();
        TextObjects t = (hud.gameStatus = notes.gameStatus = Make<GameStatus>(root)).textObjects;
        t.statusReward = Make<Text>(root);
        t.levelMoney = Make<Text>(root);
        (t.passengersImage = Make<PassegersArray>(root)).images = Objects(3);
        BusControls controls = Make<BusControls>(root, "Bus");
        controls.passengersObjects = Objects(controls.boardedPassengers = aboard);
        bus = hud.player = controls.gameObject;
        bus.AddComponent<Collider>();
        bus.AddComponent<TrafficLightsPlayerCollider>();
        DoorStates doors = bus.AddComponent<DoorStates>();
        doors.rightDoor = doors.leftDoor = bus.transform;
        VehicleViewConfig view = bus.AddComponent<VehicleViewConfig>();
        Transform[] v = Points(1, 2, 3);
        view.driverView = v[0];
        view.frontView = v[1];
        view.boardingView = v[2];
        view.boardingPoints = Points(5, 6);
        view.deboardingPoints = Points(-5, -6);
        level = hud.currentLevel = Make<LevelClass>(root);
        level.busStations = waiting.Select(n => Make<StationSpot>(root)).ToArray();
        for (int i = 0; i < waiting.Length; i++) level.busStations[i].passengersObjects = Objects(waiting[i]);
        rotate = Make<CameraRotateButton>(root);
        rotate.targetTransform = Make<Transform>(root);
        rotate.cameraTransform = Make<Transform>(rotate.targetTransform.gameObject);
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

    void Enter(StationSpot station, int spot)
    {
        level.currentSpotIndex = spot;
        station.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    void Drag(float x, float y)
    {
        rotate.OnBeginDrag(new PointerEventData());
        rotate.OnDrag(new PointerEventData { position = new Vector2(x, y) });
        Engine.Frame();
    }

    [Theory]
    [InlineData(Status.GREEN, GameType.Career, 1, 1, 0, "+50 Passed on Green", 50)]
    [InlineData(Status.RED, GameType.Career, 1, 1, 2, "-25 Passed on Red", -25)]
    [InlineData(Status.GREEN, GameType.Arcade, 1, 0, 0, "+25 Passed on Green", 25)]
    [InlineData(Status.RED, GameType.Arcade, 1, 2, 2, "-0 Passed on Red", 0)]
    [InlineData(Status.RED, GameType.Career, 0, 1, 1, "-25 Passed on Red", -25)]
    public void LightPaysOrChargesByGameTypeAndMovesMood(Status status, GameType type, int aboard, int mood, int newMood, string text, int diamonds)
    {
        MakeLevel(aboard, 0);
        DataManager.Instance.currentGameType = type;
        Texts.passengersImage.Show(Texts.passengersImage.index = mood);
        Pass(status);
        Assert.Equal(text, Texts.statusReward.text);
        Assert.Equal(status == Status.GREEN ? 1 : 0, Texts.statusReward.color.g);
        Assert.Equal(diamonds, Diamonds);
        Assert.Equal(diamonds.ToString(), Texts.levelMoney.text);
        Assert.Equal(newMood, Texts.passengersImage.index);
        Assert.True(Texts.passengersImage.images[newMood].activeSelf);
    }

    [Fact]
    public void LightNoticeFadesHidesAfterTwoSecondsAndBlocksLightsMeanwhile()
    {
        MakeLevel(0, 0);
        Pass(Status.GREEN);
        Engine.Run(1);
        Pass(Status.RED);
        Assert.InRange(Texts.statusReward.transform.localScale.x, 1.1f, 1.49f);
        Assert.InRange(Texts.statusReward.color.a, 0.1f, 0.9f);
        Assert.Equal(50, Diamonds);
        Engine.Run(1.1f);
        Assert.False(Texts.statusReward.gameObject.activeSelf);
        Assert.Equal(1, Texts.statusReward.transform.localScale.x);
        Pass(Status.RED);
        Assert.Equal(25, Diamonds);
    }

    [Fact]
    public void BusAtStationLetsPassengersOffBoardsTheWaitingAndMovesOn()
    {
        MakeLevel(2, 0, 1, 0);
        BusControls controls = bus.GetComponent<BusControls>();
        GameObject[] off = controls.passengersObjects, on = level.busStations[1].passengersObjects;
        foreach (GameObject p in off) p.SetActive(false);
        Enter(level.busStations[1], 1);
        Assert.True(hud.boarding);
        Engine.Run(5.5f);
        Assert.True(off[1].activeSelf);
        Assert.Equal(Vector3.zero, on[0].transform.position);
        Engine.Run(6.5f);
        Assert.All(off.Concat(on), p => Assert.False(p.activeSelf || p.GetComponent<Animator>().bools["isIdle"]));
        Assert.Equal(-6, off[1].transform.position.x);
        Assert.Equal(6, on[0].transform.position.x);
        Assert.Same(on, controls.passengersObjects);
        Assert.Equal(1, controls.boardedPassengers);
        Assert.False(hud.boarding);
        Assert.Equal("+100 Reward for Passengers", Texts.statusReward.text);
        Assert.Equal(100, Diamonds);
        Assert.Equal(2, level.currentSpotIndex);
    }

    [Theory]
    [InlineData(GameType.Career, 0, 0, 0, 1, 0)]
    [InlineData(GameType.Arcade, 2, 0, 1, 0, 50)]
    [InlineData(GameType.Arcade, 0, 2, 0, 1, 0)]
    public void StationSkipsEmptyLegsPaysFromSecondStationAndMovesOn(GameType type, int aboard, int waiting, int spot, int next, int diamonds)
    {
        MakeLevel(aboard, waiting, waiting);
        DataManager.Instance.currentGameType = type;
        Enter(level.busStations[spot], spot);
        Engine.Run(12);
        Assert.Equal(next, level.currentSpotIndex);
        Assert.Equal(diamonds, Diamonds);
        Assert.False(hud.boarding);
    }

    [Fact]
    public void StationIgnoresOtherStationsAndOtherColliders()
    {
        MakeLevel(0, 0, 0);
        Enter(level.busStations[1], 0);
        level.currentSpot.SendMessage("OnTriggerEnter", Make<Collider>());
        Assert.False(hud.boarding);
    }

    [Fact]
    public void LastCareerStationWinsAndLevelSelectShowsTheNextOpen()
    {
        MakeLevel(0, 0, 0);
        Enter(level.busStations[1], 1);
        Engine.Run(4.1f);
        Assert.Contains("Level 1 completed", log.ToString());
        GameObject screen = new GameObject();
        screen.SetActive(false);
        LevelSelect select = screen.AddComponent<LevelSelect>();
        select.mapsObject = select.levelsObject = screen;
        select.mapsTable = new GameObject[0];
        (select.levelsTable = Make<UIDynamicTable>(screen)).number = 2;
        LevelButtonOld[] buttons = Objects(2).Select(g =>
        {
            g.transform.parent = select.levelsTable.transform;
            g.AddComponent<Button>();
            LevelButtonOld b = g.AddComponent<LevelButtonOld>();
            b.label = Make<Text>(g);
            b.lockIcon = new GameObject();
            b.completedIcon = new GameObject();
            return b;
        }).ToArray();
        Make<LocalDataManager>();
        screen.SetActive(true);
        Assert.True(buttons[0].completedIcon.activeSelf);
        Assert.False(buttons[1].lockIcon.activeSelf || buttons[1].completedIcon.activeSelf);
    }

    [Fact]
    public void LevelStartAimsCameraAtBusAndChangeCameraCyclesModes()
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
    public void DragTurnsPivotAndHeightWithinLimitsThenCoastsOneSecond()
    {
        MakeLevel(0, 0);
        Engine.Run(1.1f);
        Transform pivot = rotate.targetTransform;
        Quaternion before = pivot.rotation;
        float height = rotate.cameraTransform.localPosition.y;
        Drag(100, -200);
        Assert.Equal(VehicleCameraController.Mode.TouchDrag, cam.mode);
        Assert.Equal(Mathf.Sin(4 * Mathf.Deg2Rad), (pivot.rotation * Quaternion.Inverse(before)).y, 4);
        Assert.Equal(height + 1, rotate.cameraTransform.localPosition.y, 4);
        Drag(100, -2000);
        Assert.Equal(4, rotate.cameraTransform.localPosition.y);
        rotate.OnEndDrag(null);
        before = pivot.rotation;
        Engine.Run(0.9f);
        Assert.NotEqual(before, before = pivot.rotation);
        Engine.Run(0.2f);
        Assert.Equal(before = pivot.rotation, Frame(pivot));
    }

    static Quaternion Frame(Transform t)
    {
        Engine.Frame();
        return t.rotation;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoDragWhileBoardingOrInFixedMode(bool boarding)
    {
        MakeLevel(0, 0);
        if (boarding) bus.GetComponent<DoorStates>().OpenDoors();
        else hud.cameraCycles.ChangeCamera();
        Drag(100, -200);
        Assert.False(rotate.isPressed);
        Assert.NotEqual(VehicleCameraController.Mode.TouchDrag, cam.mode);
    }

    static void Reach(GameObject car, GameObject trigger, string message = "OnTriggerEnter")
    {
        car.SendMessage(message, trigger.GetComponent<Collider>());
    }

    /// <summary>The truck level: truck, trailer and two cars, each car with its dummy and trigger; InitAll run.</summary>
    static MultiCarTruck MakeTruck()
    {
        MultiCarTruck t = Make<MultiCarTruck>();
        t.camV = Make<VehicleCameraController>();
        Rigidbody[] rb = Objects(4).Select(g => g.AddComponent<Rigidbody>()).ToArray();
        t.truckRB = rb[0];
        t.trailerRB = rb[1];
        t.currentCar1 = (t.car1RB = rb[2]).gameObject;
        t.currentCar2 = (t.car2RB = rb[3]).gameObject;
        t.inputVTruck = rb[0].gameObject.AddComponent<VehicleStandardInput>();
        t.inputVCar1 = t.currentCar1.AddComponent<VehicleStandardInput>();
        t.inputVCar2 = t.currentCar2.AddComponent<VehicleStandardInput>();
        t.currentCar1.AddComponent<TriggerCar>();
        t.currentCar2.AddComponent<TriggerCar>();
        GameObject[] g = Objects(6);
        t.car1pos = g[0].transform;
        t.car2pos = g[1].transform;
        t.car2pos.position = Vector3.one;
        t.ramp = g[2];
        t.text = g[3];
        t.car1Dummy = g[4];
        t.car2Dummy = g[5];
        t.trigger1 = Make<Collider>().gameObject;
        t.trigger2 = Make<Collider>().gameObject;
        t.trigger1.tag = t.trigger2.tag = "CarTrigger";
        t.InitAll();
        return t;
    }

    [Fact]
    public void TruckLevelDrivesCarOneThenCarTwoThenTheTruck()
    {
        MultiCarTruck t = MakeTruck();
        Assert.Equal(Vector3.one, t.currentCar2.transform.position);
        Assert.True(t.inputVCar1.enabled && t.ramp.activeSelf && t.trigger1.activeSelf);
        Assert.False(t.inputVCar2.enabled || t.inputVTruck.enabled || t.trigger2.activeSelf);
        Assert.Equal(RigidbodyConstraints.FreezeAll, t.truckRB.constraints);
        Assert.Same(t.currentCar1.transform, t.camV.target);
        Reach(t.currentCar1, t.trigger1);
        Assert.True(t.car1Dummy.activeSelf && t.inputVCar2.enabled && t.trigger2.activeSelf);
        Assert.False(t.currentCar1.activeSelf || t.inputVCar1.enabled);
        Assert.Same(t.currentCar2.transform, t.camV.target);
        Reach(t.currentCar2, t.trigger2);
        Assert.True(t.car2Dummy.activeSelf && t.inputVTruck.enabled);
        Assert.False(t.ramp.activeSelf || t.currentCar2.activeSelf || t.trigger2.activeSelf);
        Assert.Equal(RigidbodyConstraints.None, t.truckRB.constraints);
        Assert.Same(t.truckRB.transform, t.camV.target);
    }

    [Fact]
    public void TruckTriggersFireOnceOnlyForCarTriggersAndReleaseFreesAll()
    {
        MultiCarTruck t = MakeTruck();
        Reach(t.currentCar1, Make<Collider>().gameObject);
        Assert.Equal(0, t.state);
        Reach(t.currentCar1, t.trigger1);
        Reach(t.currentCar1, t.trigger1, "OnTriggerStay");
        Assert.Equal(1, t.state);
        t.Release();
        Assert.Equal(RigidbodyConstraints.None, t.trailerRB.constraints);
        Assert.True(t.currentCar1.activeSelf && t.inputVCar1.enabled && t.inputVCar2.enabled && t.inputVTruck.enabled);
        Assert.False(t.currentCar1.GetComponent<TriggerCar>().done || t.car1Dummy.activeSelf);
    }

    [Fact]
    public void NearbyObjectsShowAroundTheActivePlayerAndHideWithoutOne()
    {
        DistanceCheckerManager m = Make<DistanceCheckerManager>();
        GameObject[] p = m.players = Objects(2);
        p[1].SetActive(false);
        p[1].transform.position = new Vector3(100, 0, 0);
        m.ais = new[] { 10, 100 }.Select(x => Make<activateByPlayerDistance>(new GameObject())).ToArray();
        m.ais[1].transform.position = p[1].transform.position;
        GameObject near = m.ais[0].objectToDeact = new GameObject(), far = m.ais[1].objectToDeact = new GameObject();
        near.SetActive(false);
        Engine.Run(0.05f);
        Assert.All(m.ais, a => Assert.Same(p[0].transform, a.player));
        Assert.True(near.activeSelf && !far.activeSelf);
        p[0].SetActive(false);
        Engine.Run(0.05f);
        Assert.False(near.activeSelf || far.activeSelf);
        p[1].SetActive(true);
        Engine.Run(0.05f);
        Assert.True(far.activeSelf && !near.activeSelf);
    }

    [Fact]
    public void RandomCarLeavesExactlyOneOfItsCarsActive()
    {
        GameObject[] cars = Objects(3);
        HashSet<GameObject> picked = new HashSet<GameObject>();
        for (int i = 0; i < 40; i++)
        {
            Make<RandomCarIZI>().cars = cars;
            Engine.Frame();
            picked.Add(Assert.Single(cars, c => c.activeSelf));
        }
        Assert.Equal(3, picked.Count);
    }

    [Fact]
    public void RefreshListsWheelCollidersDepthFirstWithoutDuplicates()
    {
        FindComponent find = Make<FindComponent>();
        find.collidersList = new List<WheelCollider>();
        WheelCollider own = find.gameObject.AddComponent<WheelCollider>(), a = Make<WheelCollider>(find.gameObject);
        Make<Transform>(find.gameObject);
        WheelCollider b = Make<WheelCollider>(a.gameObject), c = Make<WheelCollider>(find.gameObject);
        find.Refresh();
        find.Refresh();
        Assert.Equal(new[] { own, a, b, c }, find.collidersList);
    }

    static readonly FieldInfo Shield = typeof(FingerInteraction).GetField("m_ShieldGo", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>A character with its finger interaction (collider, shield) and finger, at x.</summary>
    static Finger Fighter(float damage, float x = 0)
    {
        GameObject c = new GameObject();
        c.SetActive(false);
        c.AddComponent<Character>().Model = new CharacterModel { CurrentAction = new CharacterAction { Model = new ActionModel { Damage = damage } } };
        FingerInteraction fi = Make<FingerInteraction>(c);
        fi.gameObject.AddComponent<Collider>();
        Shield.SetValue(fi, new GameObject());
        Finger f = Make<Finger>(fi.gameObject);
        c.transform.position = new Vector3(x, 0, 0);
        c.SetActive(true);
        return f;
    }

    static void Touch(Finger f, Finger other)
    {
        f.SendMessage("OnTriggerEnter", other.GetComponentInParent<Collider>());
    }

    [Fact]
    public void FingerHurtsOtherCharacterOnceWhileItsShieldIsUpNeverItsOwn()
    {
        Finger a = Fighter(10), b = Fighter(30);
        Character victim = b.GetComponentInParent<Character>();
        GameObject shield = (GameObject)Shield.GetValue(b.GetComponentInParent<FingerInteraction>());
        Touch(a, b);
        Touch(a, b);
        Assert.Equal(90, victim.Health);
        Engine.Run(1.9f);
        Assert.True(shield.activeSelf);
        Engine.Run(0.2f);
        Assert.False(shield.activeSelf);
        Touch(b, b);
        Touch(a, b);
        Assert.Equal(80, victim.Health);
    }

    class LineProbe : MonoBehaviour
    {
        internal LineRenderer line;
        void Update() { line = FindObjectOfType<LineRenderer>(); }
    }

    [Fact]
    public void FingerScalesWithCameraDistanceAndDrawsItsLineForAFrame()
    {
        Camera camera = Make<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -40);
        Finger a = Fighter(10);
        a.AttachedFinger = Fighter(10, 3);
        LineProbe probe = Make<LineProbe>();
        Engine.Frame();
        Assert.Equal(1, a.transform.localScale.x, 4);
        Assert.Equal(3, probe.line.positions[1].x, 4);
        Assert.Equal(Color.red, probe.line.startColor);
        Assert.Null(Object.FindObjectOfType<LineRenderer>());
    }
}
