using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Mode = EVP.VehicleCameraController.Mode;
using Status = TrafficSystemTrafficLight.Status;

public class LevelTests : SceneTest
{
    GameHudOld hud;
    GameObject bus;
    LevelClass level;
    VehicleCameraController cam;
    CameraRotateButton rotate;
    TextObjects texts;

    static int Diamonds => DataManager.Instance.persistentObject.diamonds;

    static GameObject[] Objects(int n) => Enumerable.Range(0, n).Select(i => Make<Animator>().gameObject).ToArray();

    Transform[] Points(params float[] xs) => xs.Select(x => { Transform t = Make<Transform>(bus); t.position = new Vector3(x, 0, 0); return t; }).ToArray();

    // The level: bus with passengers aboard, a station per waiting count.
    void MakeLevel(int aboard, params int[] waiting)
    {
        Make<DataManager>();
        var root = new GameObject();
        root.SetActive(false);
        var h = (hud = Make<GameHudOld>(root)).gameObject;
        h.AddComponent<CameraCycles>().cameraController = cam = Make<VehicleCameraController>(root);
        h.AddComponent<PassengerManagement>();
        texts = (hud.gameStatus = h.AddComponent<NotificationHandler>().gameStatus = Make<GameStatus>(root)).textObjects;
        texts.statusReward = Make<Text>(root);
        texts.levelMoney = Make<Text>(root);
        (texts.passengersImage = Make<PassegersArray>(root)).images = Objects(3);
        var controls = Make<BusControls>(root);
        controls.passengersObjects = Objects(controls.boardedPassengers = aboard);
        bus = hud.player = controls.gameObject;
        bus.AddComponent<Collider>();
        bus.AddComponent<TrafficLightsPlayerCollider>();
        var doors = bus.AddComponent<DoorStates>();
        doors.rightDoor = doors.leftDoor = bus.transform;
        var view = bus.AddComponent<VehicleViewConfig>();
        var v = Points(1, 2, 3);
        view.driverView = v[0];
        view.frontView = v[1];
        view.boardingView = v[2];
        view.boardingPoints = Points(5, 6);
        view.deboardingPoints = Points(-5, -6);
        level = hud.currentLevel = Make<LevelClass>(root);
        level.busStations = waiting.Select(n => { StationSpot s = Make<StationSpot>(root); s.passengersObjects = Objects(n); return s; }).ToArray();
        rotate = Make<CameraRotateButton>(root);
        rotate.targetTransform = Make<Transform>(root);
        (rotate.cameraTransform = Make<Transform>(rotate.targetTransform.gameObject)).localPosition = new Vector3(0, 2, -10);
        rotate.targetYLimit = new Vector2(1, 4);
        root.SetActive(true);
        Engine.Frame();
    }

    void Pass(Status status)
    {
        var light = Make<TrafficSystemTrafficLight>();
        light.m_status = status;
        light.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    void Enter(int station, int current)
    {
        level.currentSpotIndex = current;
        level.busStations[station].SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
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
    public void LightPaysMovesMoodAndShowsTwoSeconds(Status light, GameType type, int aboard, int mood, int newMood, string text, int diamonds)
    {
        MakeLevel(aboard, 0);
        DataManager.Instance.currentGameType = type;
        var face = texts.passengersImage;
        face.Show(face.index = mood);
        Pass(light);
        Engine.Run(1);
        Pass(Status.GREEN);
        var reward = texts.statusReward;
        Assert.True(reward.text == text && reward.color.g == (light == Status.GREEN ? 1 : 0));
        Assert.True(face.index == newMood && face.images[newMood].activeSelf && Diamonds == diamonds);
        Assert.True(reward.transform.localScale.x > 1.1f && reward.color.a < 0.9f);
        Engine.Run(1.1f);
        Assert.False(reward.gameObject.activeSelf || reward.transform.localScale.x != 1);
    }

    [Fact]
    public void StationUnloadsBoardsPaysAndMovesOn()
    {
        MakeLevel(2, 0, 1, 0);
        var bc = bus.GetComponent<BusControls>();
        GameObject[] off = bc.passengersObjects, on = level.busStations[1].passengersObjects;
        Enter(1, 1);
        Drag(100, -200);
        Assert.True(hud.boarding && !rotate.isPressed);
        Engine.Run(12);
        Assert.False(off[0].activeSelf || on[0].activeSelf || on[0].GetComponent<Animator>().bools["isIdle"] || hud.boarding);
        Assert.True(off[1].transform.position.x == -6 && on[0].transform.position.x == 6 && bc.boardedPassengers == 1);
        Assert.True(Diamonds == 100 && level.currentSpotIndex == 2);
    }

    [Theory]
    [InlineData(GameType.Career, 2, 0, 0, 1, 0)]
    [InlineData(GameType.Arcade, 2, 0, 1, 0, 50)]
    [InlineData(GameType.Arcade, 0, 2, 0, 1, 0)]
    public void StationSkipsEmptyLegsAndMovesOn(GameType type, int aboard, int waiting, int spot, int next, int diamonds)
    {
        MakeLevel(aboard, waiting, waiting);
        DataManager.Instance.currentGameType = type;
        Enter(spot, spot);
        Engine.Run(12);
        Assert.True(level.currentSpotIndex == next && !hud.boarding);
        Assert.Equal(diamonds, Diamonds);
    }

    [Fact]
    public void LastCareerStationWinsTheLevel()
    {
        MakeLevel(0, 0, 0);
        Enter(0, 1);
        level.currentSpot.SendMessage("OnTriggerEnter", Make<Collider>());
        Assert.False(hud.boarding);
        Enter(1, 1);
        Engine.Run(4.1f);
        var data = DataManager.Instance;
        Assert.True(data.isLevelCompleted(0, 0) && data.isLevelActive(0, 1) && !data.isLevelActive(0, 2));
    }

    [Fact]
    public void CameraAimsAtBusAndCycles()
    {
        MakeLevel(0, 0);
        var v = bus.GetComponent<VehicleViewConfig>();
        var cycles = hud.cameraCycles;
        Assert.Equal(new[] { bus.transform, v.driverView, v.frontView, v.boardingView }, new[] { cam.target, cam.targetFixedPosition, cam.targetFrontView, cam.boardingPosition });
        cam.fixedToggle = true;
        cycles.ChangeCamera();
        Drag(100, -200);
        Assert.True(cam.mode == Mode.Fixed && !cam.fixedToggle && !rotate.isPressed);
        cycles.ChangeCamera();
        Assert.Equal(Mode.SmoothFollow, cam.mode);
        cycles.ChangeCamera();
        cycles.ResetCamera();
        Assert.True(cam.mode == Mode.SmoothFollow && cycles.currentCameraMode == 0);
    }

    [Fact]
    public void DragTurnsLiftsAndCoasts()
    {
        MakeLevel(0, 0);
        Engine.Run(1.1f);
        var pivot = rotate.targetTransform;
        var turn = pivot.rotation;
        Drag(100, -200);
        Assert.Equal(Mode.TouchDrag, cam.mode);
        Assert.Equal(Mathf.Sin(4 * Mathf.Deg2Rad), (pivot.rotation * Quaternion.Inverse(turn)).y, 4);
        Drag(100, -2000);
        Assert.Equal(4, rotate.cameraTransform.localPosition.y);
        rotate.OnEndDrag(null);
        Engine.Run(0.9f);
        turn = pivot.rotation;
        Engine.Run(0.2f);
        Assert.NotEqual(turn, turn = pivot.rotation);
        Engine.Frame();
        Assert.Equal(turn, pivot.rotation);
    }

    [Fact]
    public void TruckLevelHandsOnCarByCar()
    {
        var t = Make<MultiCarTruck>();
        t.camV = Make<VehicleCameraController>();
        var g = Objects(10);
        var input = g.Take(4).Select(o => o.AddComponent<VehicleStandardInput>()).ToArray();
        var rb = g.Take(4).Select(o => o.AddComponent<Rigidbody>()).ToArray();
        t.inputVTruck = input[0];
        t.inputVCar1 = input[2];
        t.inputVCar2 = input[3];
        t.truckRB = rb[0];
        t.trailerRB = rb[1];
        GameObject car1 = t.currentCar1 = (t.car1RB = rb[2]).gameObject, car2 = t.currentCar2 = (t.car2RB = rb[3]).gameObject;
        var trigger = car1.AddComponent<TriggerCar>();
        car2.AddComponent<TriggerCar>();
        (t.car1pos = g[4].transform).position = Vector3.one;
        t.car2pos = g[5].transform;
        t.ramp = g[6];
        t.text = g[7];
        t.car1Dummy = g[8];
        t.car2Dummy = g[9];
        Collider[] c = { Make<Collider>(), Make<Collider>(), Make<Collider>() };
        (t.trigger1 = c[0].gameObject).tag = (t.trigger2 = c[1].gameObject).tag = "CarTrigger";
        t.InitAll();
        Assert.True(car1.transform.position.x == 1 && input[2].enabled && !input[3].enabled && !input[0].enabled && t.ramp.activeSelf);
        car1.SendMessage("OnTriggerEnter", c[0]);
        car1.SendMessage("OnTriggerStay", c[0]);
        car2.SendMessage("OnTriggerEnter", c[2]);
        Assert.True(t.state == 1 && !car1.activeSelf && t.car1Dummy.activeSelf && input[3].enabled && !input[2].enabled);
        Assert.True(t.camV.target == car2.transform && t.trigger2.activeSelf);
        car2.SendMessage("OnTriggerEnter", c[1]);
        Assert.True(t.car2Dummy.activeSelf && input[0].enabled && !t.ramp.activeSelf && t.camV.target == rb[0].transform);
        Assert.Equal(RigidbodyConstraints.None, rb[0].constraints);
        t.Release();
        Assert.True(car1.activeSelf && input[2].enabled && input[3].enabled && !trigger.done);
    }

    [Fact]
    public void NearbyObjectsShowAroundTheActivePlayer()
    {
        var m = Make<DistanceCheckerManager>();
        var p = m.players = Objects(2);
        p[1].SetActive(false);
        p[1].transform.position = new Vector3(100, 0, 0);
        m.ais = p.Select(x => Make<activateByPlayerDistance>(new GameObject())).ToArray();
        m.ais[1].transform.position = p[1].transform.position;
        GameObject near = m.ais[0].objectToDeact = new GameObject(), far = m.ais[1].objectToDeact = new GameObject();
        Engine.Run(0.05f);
        Assert.True(near.activeSelf && !far.activeSelf);
        p[0].SetActive(false);
        Engine.Run(0.05f);
        Assert.False(near.activeSelf || far.activeSelf);
        p[1].SetActive(true);
        Engine.Run(0.05f);
        Assert.True(far.activeSelf && !near.activeSelf);
    }

    [Fact]
    public void RandomCarLeavesOneCarActive()
    {
        var cars = Objects(3);
        Make<RandomCarIZI>().cars = cars;
        Engine.Frame();
        Assert.Single(cars, c => c.activeSelf);
    }

    [Fact]
    public void RefreshListsWheelsDepthFirstOnce()
    {
        var find = Make<FindComponent>();
        find.collidersList = new List<WheelCollider>();
        var o = find.gameObject;
        WheelCollider own = o.AddComponent<WheelCollider>(), a = Make<WheelCollider>(o);
        WheelCollider b = Make<WheelCollider>(a.gameObject), c = Make<WheelCollider>(o);
        find.Refresh();
        find.Refresh();
        Assert.Equal(new[] { own, a, b, c }, find.collidersList);
    }

    GameObject shield;

    Finger Fighter(float damage, float x)
    {
        var c = new GameObject();
        c.SetActive(false);
        c.AddComponent<Character>().Model = new CharacterModel { CurrentAction = new CharacterAction { Model = new ActionModel { Damage = damage } } };
        var fi = Make<FingerInteraction>(c);
        fi.gameObject.AddComponent<Collider>();
        typeof(FingerInteraction).GetField("m_ShieldGo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fi, shield = new GameObject("Shield"));
        var f = Make<Finger>(fi.gameObject);
        c.transform.position = new Vector3(x, 0, 0);
        c.SetActive(true);
        return f;
    }

    class Probe : MonoBehaviour
    {
        internal LineRenderer line;
        void Update() { line = FindObjectOfType<LineRenderer>(); }
    }

    [Fact]
    public void FingerScalesDrawsLineAndHurtsOthersOnce()
    {
        Make<Camera>().tag = "MainCamera";
        Finger a = Fighter(10, 40), b = a.AttachedFinger = Fighter(30, 43);
        var probe = Make<Probe>();
        Engine.Frame();
        Assert.Equal(1, a.transform.localScale.x, 4);
        Assert.True(probe.line.positions[1].x == 43 && probe.line.startColor.Equals(Color.red));
        var hit = b.GetComponentInParent<Collider>();
        a.SendMessage("OnTriggerEnter", hit);
        a.SendMessage("OnTriggerEnter", hit);
        var victim = b.GetComponentInParent<Character>();
        Assert.Equal(90, victim.Health);
        Engine.Run(1.9f);
        Assert.True(shield.activeSelf);
        Engine.Run(0.2f);
        b.SendMessage("OnTriggerEnter", hit);
        a.SendMessage("OnTriggerEnter", hit);
        Assert.Equal(80, victim.Health);
    }
}
