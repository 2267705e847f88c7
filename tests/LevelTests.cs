/*
 * Drives the bus game's level components through the Engine test harness. Each test wires the
 * objects a scene would hold, sends the trigger, drag and click messages that physics and input
 * would send, advances time with Engine.Frame or Engine.Run, and asserts what should follow.
 * MakeLevel builds the bus level on an inactive root and activates it only once every reference is
 * set. Pass, Enter, Drag and Points all read the bus, level or rotate fields that MakeLevel fills,
 * so they must run after it. The last tests build the truck, distance checker, random car, wheel
 * list and finger fight components on their own.
 */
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

    /// <summary>
    /// Reads the diamond balance from the record held by the DataManager singleton; every payout
    /// assertion checks this figure.
    /// </summary>
    static int Diamonds()
    {
        return DataManager.Instance.persistentObject.diamonds;
    }

    /// <summary>
    /// Each object is its own root named after Animator. The Animator lets tests read the bools the
    /// game sets on passengers, as with isIdle in the station test.
    /// </summary>
    static GameObject[] Objects(int count)
    {
        return Enumerable.Range(0, count).Select(i => Make<Animator>().gameObject).ToArray();
    }

    /// <summary>
    /// Reads the bus field, so it only works once MakeLevel has set it. Each point is a child of
    /// the bus placed on the x axis, so Points(5, 6) gives two markers at x = 5 and x = 6 for later
    /// position checks.
    /// </summary>
    Transform[] Points(params float[] xs)
    {
        Transform[] points = new Transform[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            points[i] = Make<Transform>(bus);
            points[i].position = new Vector3(xs[i], 0, 0);
        }
        return points;
    }

    /// <summary>
    /// A level as its scene holds it: the bus with passengers aboard, and a station per waiting count.
    /// </summary>
    void MakeLevel(int aboard, params int[] waiting)
    {
        Make<DataManager>();
        GameObject root = new GameObject();
        // The root stays inactive while components are added, so none of them starts before every
        // reference below is filled in. The SetActive(true) at the end then starts them together,
        // and one frame lets their first updates run.
        root.SetActive(false);
        hud = Make<GameHudOld>(root);
        cam = Make<VehicleCameraController>(root);
        hud.gameObject.AddComponent<CameraCycles>().cameraController = cam;
        hud.gameObject.AddComponent<PassengerManagement>();
        hud.gameStatus = Make<GameStatus>(root);
        hud.gameObject.AddComponent<NotificationHandler>().gameStatus = hud.gameStatus;
        texts = hud.gameStatus.textObjects;
        texts.statusReward = Make<Text>(root);
        texts.levelMoney = Make<Text>(root);
        texts.passengersImage = Make<PassegersArray>(root);
        // Three faces, indexed 0 to 2, which is the range the mood columns of the light test use.
        texts.passengersImage.images = Objects(3);

        BusControls controls = Make<BusControls>(root);
        // The boarded count and the number of passenger objects are kept equal, so a bus with
        // aboard passengers also has that many figures to walk off.
        controls.boardedPassengers = aboard;
        controls.passengersObjects = Objects(aboard);
        bus = controls.gameObject;
        hud.player = bus;
        bus.AddComponent<Collider>();
        bus.AddComponent<TrafficLightsPlayerCollider>();
        DoorStates doors = bus.AddComponent<DoorStates>();
        doors.rightDoor = bus.transform;
        doors.leftDoor = bus.transform;
        VehicleViewConfig view = bus.AddComponent<VehicleViewConfig>();
        // Views sit at x = 1, 2 and 3, boarding points at 5 and 6, and deboarding points at -5 and
        // -6, so the station test can tell by x which set a passenger walked to.
        Transform[] views = Points(1, 2, 3);
        view.driverView = views[0];
        view.frontView = views[1];
        view.boardingView = views[2];
        view.boardingPoints = Points(5, 6);
        view.deboardingPoints = Points(-5, -6);

        level = Make<LevelClass>(root);
        hud.currentLevel = level;
        // One station per waiting count, in order, so station i starts with waiting[i] passenger
        // objects.
        level.busStations = new StationSpot[waiting.Length];
        for (int i = 0; i < waiting.Length; i++)
        {
            level.busStations[i] = Make<StationSpot>(root);
            level.busStations[i].passengersObjects = Objects(waiting[i]);
        }

        rotate = Make<CameraRotateButton>(root);
        rotate.targetTransform = Make<Transform>(root);
        rotate.cameraTransform = Make<Transform>(rotate.targetTransform.gameObject);
        // The camera hangs 2 above and 10 behind the pivot. The height limit of 1 to 4 is what the
        // long downward drag in DragTurnsLiftsAndCoasts runs into.
        rotate.cameraTransform.localPosition = new Vector3(0, 2, -10);
        rotate.targetYLimit = new Vector2(1, 4);
        root.SetActive(true);
        Engine.Frame();
    }

    void Pass(Status status)
    {
        // Each call makes a fresh light outside the level root and triggers it with the bus's
        // collider, as physics would when the bus drives into it.
        TrafficSystemTrafficLight light = Make<TrafficSystemTrafficLight>();
        light.m_status = status;
        light.SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    void Enter(int station, int current)
    {
        // The level's current index is set before the station's trigger fires, so a test can make
        // the entered station either the expected stop or a different one.
        level.currentSpotIndex = current;
        level.busStations[station].SendMessage("OnTriggerEnter", bus.GetComponent<Collider>());
    }

    void Drag(float x, float y)
    {
        // The begin event carries the default zero position and the one drag event carries (x, y),
        // so Drag(100, -200) is a move of 100 right and 200 down; a frame follows so the move is
        // applied.
        rotate.OnBeginDrag(new PointerEventData());
        rotate.OnDrag(new PointerEventData { position = new Vector2(x, y) });
        Engine.Frame();
    }

    /// <summary>
    /// Each row crosses one light, then a green one a second later while the first message is still
    /// showing. The second crossing must change nothing, so text, mood and diamonds all match the
    /// first light alone. A career green pays 50 and lifts the face from 1 to 0. A career red fines
    /// 25 and drops it from 1 to 2. Arcade pays 25 or fines 0, with the face already at an end of
    /// its range. A red with nobody aboard still fines 25 but leaves the mood at 1.
    /// </summary>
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
        PassegersArray face = texts.passengersImage;
        face.index = mood;
        face.Show(mood);
        Pass(light);
        Engine.Run(1);
        Pass(Status.GREEN);
        Text reward = texts.statusReward;
        Assert.Equal(text, reward.text);
        // Green text has full green and red text has none, which is all the colour check looks at.
        Assert.Equal(light == Status.GREEN ? 1 : 0, reward.color.g);
        Assert.Equal(newMood, face.index);
        Assert.True(face.images[newMood].activeSelf);
        // A fine can take the balance below zero: the red career rows expect -25 from a fresh
        // record.
        Assert.Equal(diamonds, Diamonds());
        // One second into the message the label is still enlarged and partly faded; 1.1 s later,
        // at 2.1 s, it is hidden and back to scale 1.
        Assert.True(reward.transform.localScale.x > 1.1f);
        Assert.True(reward.color.a < 0.9f);
        Engine.Run(1.1f);
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal(1, reward.transform.localScale.x);
    }

    /// <summary>
    /// Station 1 of three, with two riders aboard and one waiting. While passengers move, the HUD
    /// reports boarding and a drag does not press the rotate button. After 12 s the first rider is
    /// hidden and the second stands at the second deboarding point (x = -6). The new rider has
    /// walked to the second boarding point (x = 6) and been hidden with isIdle off. That leaves 2 -
    /// 2 + 1 = 1 aboard, 100 diamonds paid and the level aimed at spot 2.
    /// </summary>
    [Fact]
    public void StationUnloadsBoardsPaysAndMovesOn()
    {
        MakeLevel(2, 0, 1, 0);
        BusControls controls = bus.GetComponent<BusControls>();
        GameObject[] leaving = controls.passengersObjects;
        GameObject boarding = level.busStations[1].passengersObjects[0];
        Enter(1, 1);
        Drag(100, -200);
        Assert.True(hud.boarding);
        Assert.False(rotate.isPressed);
        Engine.Run(12);
        Assert.False(leaving[0].activeSelf);
        Assert.Equal(-6, leaving[1].transform.position.x);
        Assert.False(boarding.activeSelf);
        Assert.False(boarding.GetComponent<Animator>().bools["isIdle"]);
        Assert.Equal(6, boarding.transform.position.x);
        Assert.Equal(1, controls.boardedPassengers);
        Assert.False(hud.boarding);
        Assert.Equal(100, Diamonds());
        Assert.Equal(2, level.currentSpotIndex);
    }

    /// <summary>
    /// Two stations, each with the same waiting count. A career first stop with nobody waiting
    /// moves on to spot 1 unpaid. An arcade stop at the last spot wraps back to 0 and pays 50. An
    /// arcade first stop with an empty bus moves on to spot 1 unpaid. No row leaves the HUD
    /// boarding after 12 s.
    /// </summary>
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
        Assert.Equal(next, level.currentSpotIndex);
        Assert.False(hud.boarding);
        Assert.Equal(diamonds, Diamonds());
    }

    /// <summary>
    /// Two empty stations. Entering station 0 while the level expects index 1 must leave boarding
    /// off, and so must touching the current spot with a collider that is not the bus's. Only the
    /// bus entering station 1, the last one, completes level 0 within 4.1 s, opening level 1 but
    /// not level 2 of pack 0.
    /// </summary>
    [Fact]
    public void LastCareerStationWinsTheLevel()
    {
        MakeLevel(0, 0, 0);
        Enter(0, 1);
        level.currentSpot.SendMessage("OnTriggerEnter", Make<Collider>());
        Assert.False(hud.boarding);
        Enter(1, 1);
        Engine.Run(4.1f);
        DataManager data = DataManager.Instance;
        Assert.True(data.isLevelCompleted(0, 0));
        Assert.True(data.isLevelActive(0, 1));
        Assert.False(data.isLevelActive(0, 2));
    }

    /// <summary>
    /// Start-up points the camera at the bus and at the three points from the view config. With
    /// fixedToggle set, one ChangeCamera switches to Fixed and clears the toggle, and a drag in
    /// that mode does not press the rotate button. The next ChangeCamera goes to SmoothFollow.
    /// </summary>
    [Fact]
    public void CameraAimsAtBusAndCycles()
    {
        MakeLevel(0, 0);
        VehicleViewConfig view = bus.GetComponent<VehicleViewConfig>();
        Assert.Same(bus.transform, cam.target);
        Assert.Same(view.driverView, cam.targetFixedPosition);
        Assert.Same(view.frontView, cam.targetFrontView);
        Assert.Same(view.boardingView, cam.boardingPosition);
        cam.fixedToggle = true;
        hud.cameraCycles.ChangeCamera();
        Drag(100, -200);
        Assert.Equal(Mode.Fixed, cam.mode);
        Assert.False(cam.fixedToggle);
        Assert.False(rotate.isPressed);
        hud.cameraCycles.ChangeCamera();
        Assert.Equal(Mode.SmoothFollow, cam.mode);
    }

    /// <summary>
    /// A 100 px horizontal drag turns the pivot by 8 degrees, since a turn of angle a about the
    /// vertical axis has a quaternion y of sin(a / 2) = sin 4°. A 2000 px downward drag lifts the
    /// camera only to the top limit of 4. After release the pivot keeps turning between 0.9 s and
    /// 1.1 s and has stopped by the following frame.
    /// </summary>
    [Fact]
    public void DragTurnsLiftsAndCoasts()
    {
        MakeLevel(0, 0);
        Engine.Run(1.1f);
        Transform pivot = rotate.targetTransform;
        Quaternion turn = pivot.rotation;
        Drag(100, -200);
        Assert.Equal(Mode.TouchDrag, cam.mode);
        Assert.Equal(Mathf.Sin(4 * Mathf.Deg2Rad), (pivot.rotation * Quaternion.Inverse(turn)).y, 4);
        Drag(100, -2000);
        Assert.Equal(4, rotate.cameraTransform.localPosition.y);
        rotate.OnEndDrag(null);
        Engine.Run(0.9f);
        turn = pivot.rotation;
        Engine.Run(0.2f);
        Assert.NotEqual(turn, pivot.rotation);
        turn = pivot.rotation;
        Engine.Frame();
        Assert.Equal(turn, pivot.rotation);
    }

    /// <summary>
    /// Parts 0 to 3 are the truck, trailer, car 1 and car 2, each with an input and a body. Parts 4
    /// to 9 are the two car spots, ramp, text and two dummies. Of the three colliders, the first
    /// two are tagged CarTrigger and the third is not.
    /// </summary>
    [Fact]
    public void TruckLevelHandsOnCarByCar()
    {
        MultiCarTruck truck = Make<MultiCarTruck>();
        truck.camV = Make<VehicleCameraController>();
        GameObject[] parts = Objects(10);
        VehicleStandardInput[] input = parts.Take(4).Select(o => o.AddComponent<VehicleStandardInput>()).ToArray();
        Rigidbody[] bodies = parts.Take(4).Select(o => o.AddComponent<Rigidbody>()).ToArray();
        GameObject car1 = parts[2], car2 = parts[3];
        truck.inputVTruck = input[0];
        truck.inputVCar1 = input[2];
        truck.inputVCar2 = input[3];
        truck.truckRB = bodies[0];
        truck.trailerRB = bodies[1];
        truck.car1RB = bodies[2];
        truck.car2RB = bodies[3];
        truck.currentCar1 = car1;
        truck.currentCar2 = car2;
        TriggerCar trigger = car1.AddComponent<TriggerCar>();
        car2.AddComponent<TriggerCar>();
        truck.car1pos = parts[4].transform;
        truck.car1pos.position = Vector3.one;
        truck.car2pos = parts[5].transform;
        truck.ramp = parts[6];
        truck.text = parts[7];
        truck.car1Dummy = parts[8];
        truck.car2Dummy = parts[9];
        Collider[] colliders = { Make<Collider>(), Make<Collider>(), Make<Collider>() };
        truck.trigger1 = colliders[0].gameObject;
        truck.trigger2 = colliders[1].gameObject;
        truck.trigger1.tag = "CarTrigger";
        truck.trigger2.tag = "CarTrigger";

        // InitAll places car 1 on its spot (x = 1), gives control to car 1 alone and shows the
        // ramp.
        truck.InitAll();
        Assert.Equal(1, car1.transform.position.x);
        Assert.True(input[2].enabled);
        Assert.False(input[3].enabled);
        Assert.False(input[0].enabled);
        Assert.True(truck.ramp.activeSelf);

        // Car 1 enters and stays in the first trigger, then car 2 touches the untagged collider.
        // Afterwards the truck is in state 1, car 1 has been swapped for its dummy, control and
        // camera have passed to car 2, and the second trigger is shown.
        car1.SendMessage("OnTriggerEnter", colliders[0]);
        car1.SendMessage("OnTriggerStay", colliders[0]);
        car2.SendMessage("OnTriggerEnter", colliders[2]);
        Assert.Equal(1, truck.state);
        Assert.False(car1.activeSelf);
        Assert.True(truck.car1Dummy.activeSelf);
        Assert.True(input[3].enabled);
        Assert.False(input[2].enabled);
        Assert.Same(car2.transform, truck.camV.target);
        Assert.True(truck.trigger2.activeSelf);

        // Car 2 reaching the second trigger is swapped for its dummy. Control, the camera and an
        // unconstrained body go back to the truck, and the ramp is hidden.
        car2.SendMessage("OnTriggerEnter", colliders[1]);
        Assert.True(truck.car2Dummy.activeSelf);
        Assert.True(input[0].enabled);
        Assert.False(truck.ramp.activeSelf);
        Assert.Same(bodies[0].transform, truck.camV.target);
        Assert.Equal(RigidbodyConstraints.None, bodies[0].constraints);

        // Release brings car 1 back, enables both car inputs and leaves car 1's trigger marked not
        // done.
        truck.Release();
        Assert.True(car1.activeSelf);
        Assert.True(input[2].enabled);
        Assert.True(input[3].enabled);
        Assert.False(trigger.done);
    }

    /// <summary>
    /// Player 0 at the origin is active and player 1 at x = 100 is not. One checker near each
    /// player switches its objectToDeact. The third, also at x = 100, has none, and its own object
    /// is expected to switch instead. With no active player everything is hidden. When player 1
    /// becomes active, the objects around it show and the one at the origin is hidden.
    /// </summary>
    [Fact]
    public void NearbyObjectsShowAroundTheActivePlayer()
    {
        DistanceCheckerManager manager = Make<DistanceCheckerManager>();
        GameObject[] players = Objects(2);
        manager.players = players;
        players[1].SetActive(false);
        players[1].transform.position = new Vector3(100, 0, 0);
        // Select over players only yields two checkers, each created as the child of its own new
        // parent object.
        manager.ais = players.Select(p => Make<activateByPlayerDistance>(new GameObject())).ToArray();
        manager.ais[1].transform.position = players[1].transform.position;
        GameObject near = new GameObject(), far = new GameObject();
        manager.ais[0].objectToDeact = near;
        manager.ais[1].objectToDeact = far;
        activateByPlayerDistance parentOnly = Make<activateByPlayerDistance>(new GameObject());
        parentOnly.transform.position = players[1].transform.position;
        manager.ais = manager.ais.Append(parentOnly).ToArray();
        Engine.Run(0.05f);
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);
        Assert.False(parentOnly.gameObject.activeInHierarchy);
        players[0].SetActive(false);
        Engine.Run(0.05f);
        Assert.False(near.activeSelf);
        Assert.False(far.activeSelf);
        players[1].SetActive(true);
        Engine.Run(0.05f);
        Assert.True(far.activeSelf);
        Assert.False(near.activeSelf);
        Assert.True(parentOnly.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// After one frame exactly one of the three cars is left active.
    /// </summary>
    [Fact]
    public void RandomCarLeavesOneCarActive()
    {
        GameObject[] cars = Objects(3);
        Make<RandomCarIZI>().cars = cars;
        Engine.Frame();
        Assert.Single(cars, c => c.activeSelf);
    }

    /// <summary>
    /// The wheels are the FindComponent object's own wheel, a child, that child's child and a
    /// second child. Two Refresh calls must still list each once, in depth-first order.
    /// </summary>
    [Fact]
    public void RefreshListsWheelsDepthFirstOnce()
    {
        FindComponent find = Make<FindComponent>();
        find.collidersList = new List<WheelCollider>();
        WheelCollider own = find.gameObject.AddComponent<WheelCollider>();
        WheelCollider first = Make<WheelCollider>(find.gameObject);
        WheelCollider nested = Make<WheelCollider>(first.gameObject);
        WheelCollider second = Make<WheelCollider>(find.gameObject);
        find.Refresh();
        find.Refresh();
        Assert.Equal(new[] { own, first, nested, second }, find.collidersList);
    }

    /// <summary>
    /// Every Fighter call overwrites this field, so after both calls in the fight test it holds the
    /// shield of the second fighter, the one being hit.
    /// </summary>
    GameObject shield;

    Finger Fighter(float damage, float x)
    {
        GameObject character = new GameObject();
        character.SetActive(false);
        // The character stays inactive while its Character model, a FingerInteraction with a
        // collider on a child, and a Finger on a grandchild are added; it is activated at x only
        // at the end.
        character.AddComponent<Character>().Model = new CharacterModel { CurrentAction = new CharacterAction { Model = new ActionModel { Damage = damage } } };
        FingerInteraction interaction = Make<FingerInteraction>(character);
        interaction.gameObject.AddComponent<Collider>();
        shield = new GameObject("Shield");
        // The shield goes into the private m_ShieldGo field by reflection, so the fight test can
        // watch it.
        typeof(FingerInteraction).GetField("m_ShieldGo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(interaction, shield);
        Finger finger = Make<Finger>(interaction.gameObject);
        character.transform.position = new Vector3(x, 0, 0);
        character.SetActive(true);
        return finger;
    }

    /// <summary>
    /// Records whatever LineRenderer exists on each update, so the test can reach a line the game
    /// creates without holding a reference to it; the field is null when there is none.
    /// </summary>
    class Probe : MonoBehaviour
    {
        internal LineRenderer line;

        void Update()
        {
            line = FindObjectOfType<LineRenderer>();
        }
    }

    [Fact]
    public void FingerScalesDrawsLineAndHurtsOthersOnce()
    {
        Make<Camera>().tag = "MainCamera";
        // The attacker (damage 10, x = 40) is attached to the other finger (damage 30, x = 43).
        Finger attacker = Fighter(10, 40);
        Finger other = Fighter(30, 43);
        attacker.AttachedFinger = other;
        Probe probe = Make<Probe>();
        Engine.Frame();
        // On the first frame the attacker is at scale 1 and the game draws a red line ending at
        // the other finger's x of 43.
        Assert.Equal(1, attacker.transform.localScale.x, 4);
        Assert.Equal(43, probe.line.positions[1].x);
        Assert.Equal(Color.red, probe.line.startColor);
        Material material = probe.line.material;
        Engine.Frame();
        // The line's material from the first frame has been destroyed by the second, which the
        // Unity-style == null comparison detects.
        Assert.True(material == null);
        Collider hit = other.GetComponentInParent<Collider>();
        // Two touches in a row cost the victim 10 once, leaving 90. The victim's shield is up 1.9
        // s later. At 2.1 s the victim touching its own collider does not hurt it, while the
        // attacker's next touch takes it to 80.
        attacker.SendMessage("OnTriggerEnter", hit);
        attacker.SendMessage("OnTriggerEnter", hit);
        Character victim = other.GetComponentInParent<Character>();
        Assert.Equal(90, victim.Health);
        Engine.Run(1.9f);
        Assert.True(shield.activeSelf);
        Engine.Run(0.2f);
        other.SendMessage("OnTriggerEnter", hit);
        attacker.SendMessage("OnTriggerEnter", hit);
        Assert.Equal(80, victim.Health);
    }
}
