// The start: plays the engine's part. It builds, in code, the objects that the game's menu and
// level scenes would hold, with the game's real scripts, then runs frames and delivers what the
// player and physics would (clicks, the bus entering triggers).
using System;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Makes a new object named name, or else after T, under parent (at the root when parent is
    /// null) and returns its T. Thanks to the GetComponent lookup, Add&lt;Transform&gt; returns the
    /// Transform every object already has instead of adding another.
    /// </summary>
    static T Add<T>(GameObject parent, string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.parent = parent.transform;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A bare named object, used for icons, screens and marker points.
    /// </summary>
    static GameObject Child(GameObject parent, string name) { return Add<Transform>(parent, name).gameObject; }

    static void Say(string text) { Console.WriteLine("> " + text); }

    /// <summary>
    /// Describes each listed level button from its label and icon states, in the form "1 open 2
    /// locked". Only the rows the table listed appear, which are the first number of its children.
    /// </summary>
    static string Levels(LevelSelect select)
    {
        return string.Join(" ", select.levelsTable.elementsList.Select(b => b.GetComponent<LevelButtonOld>()).Select(b => b.label.text + (b.lockIcon.activeSelf ? " locked" : " open") + (b.completedIcon.activeSelf ? " completed" : "")));
    }

    /// <summary>
    /// Steps through one session in order: the persistent managers, the menu and its clicks, a
    /// level driven through its light and stations, the return to the menu, and then quitting.
    /// </summary>
    static void Main()
    {
        // Objects kept across scenes.
        Add<DataManager>(null);
        // Its settings load from Resources on first read, not here.
        Add<LocalDataManager>(null);
        Add<UnScaledTime>(null);
        Add<AnalyticsManagerOld>(null);
        Add<MobileManager>(null);
        // The ad manager's object stays inactive while blackScreen and the provider list are set,
        // so its Awake, which runs on activation, already sees them.
        GameObject ads = new GameObject("GlobalAdManager");
        ads.SetActive(false);
        GlobalAdManager adManager = ads.AddComponent<GlobalAdManager>();
        adManager.blackScreen = Child(null, "BlackScreen");
        adManager.adProviderObjects = new[] { Add<StandInAdProvider>(null, "AdProvider").gameObject };
        ads.SetActive(true);

        // Menu scene, built inactive as a scene is loaded, then activated.
        GameObject menu = new GameObject("Menu");
        menu.SetActive(false);
        Add<SoundManager>(menu);
        Add<StoreManager>(menu);
        UserInterface ui = Add<UserInterface>(menu);
        GameObject selectScreen = Child(menu, "LevelSelectScreen"), garage = Child(menu, "Garage");
        // The order must follow ScreenName. changeScreen shows only screens[(int)name], with
        // LevelSelect at 0 and Garage at 1.
        ui.screens = new[] { selectScreen, garage };
        // While inactive, the level select and its tables wake only when changeScreen first shows
        // them, by which point all rows below exist.
        selectScreen.SetActive(false);
        LevelSelect select = Add<LevelSelect>(selectScreen);
        // The map buttons come first under the screen: its Start clears the first button it finds.
        select.nextMapButton = Add<Button>(select.gameObject, "Next");
        select.previousMapButton = Add<Button>(select.gameObject, "Previous");
        select.mapsObject = Child(select.gameObject, "Maps");
        select.levelsObject = Child(select.gameObject, "Levels");
        select.mapsTable = new[] { Child(select.mapsObject, "Map1"), Child(select.mapsObject, "Map2") };
        select.levelsTable = Add<UIDynamicTable>(select.levelsObject);
        // number is 4 and four rows are added below, so the table's Awake shows and lists all
        // four.
        select.levelsTable.number = 4;
        for (int i = 0; i < 4; i++)
        {
            // Each button gets the three fields setButton writes: the number label, the lock icon
            // shown while locked, and the completed icon.
            LevelButtonOld level = Add<LevelButtonOld>(select.levelsTable.gameObject, "Level" + (i + 1));
            level.gameObject.AddComponent<Button>();
            level.label = Add<Text>(level.gameObject);
            level.lockIcon = Child(level.gameObject, "Lock");
            level.completedIcon = Child(level.gameObject, "Completed");
        }

        StorePanel store = Add<StorePanel>(menu);
        store.removeAdsLabel = Child(store.gameObject, "RemoveAds");
        store.buttonsDiamondsTable = Add<UIDynamicTable>(store.gameObject);
        for (int i = 0; i < 5; i++)
        {
            ItemButtonStore row = Add<ItemButtonStore>(store.buttonsDiamondsTable.gameObject, "Row" + i);
            row.gameObject.AddComponent<Button>();
            row.currencyLabel = Add<Text>(row.gameObject, "Currency");
            row.localPriceLabel = Add<Text>(row.gameObject, "Price");
            row.icon = Add<ImageArray>(row.gameObject, "Icon");
            // Each icon holds five images, and ImageArray shows the one at its index.
            row.icon.images = Enumerable.Range(0, 5).Select(n => Child(row.icon.gameObject, "Image" + n)).ToArray();
        }
        CurrencyPanel currency = Add<CurrencyPanel>(menu);
        currency.coinsLabel = Add<Text>(currency.gameObject);
        SettingsOld settings = Add<SettingsOld>(menu);
        settings.musicToggle = Add<Toggle>(settings.gameObject, "Music");
        settings.soundToggle = Add<Toggle>(settings.gameObject, "Sound");
        settings.positionToggles = new[] { Add<Toggle>(settings.gameObject, "Steer0"), Add<Toggle>(settings.gameObject, "Steer1") };
        // Activating the menu runs its scripts' Awake, and the frame then lets their Start methods
        // run.
        menu.SetActive(true);
        Engine.Frame();

        Say("open level select");
        // Shows the level-select screen alone. The half second of frames lets its scripts start
        // and a tween as short as playTween's 0.3 seconds finish.
        ui.changeScreen(ScreenName.LevelSelect);
        Engine.Run(0.5f);
        Say("map " + DataManager.Instance.currentPack + ": " + Levels(select));
        Say("open level 1");
        // Invoking onClick runs the listener setButton installed, which passes the button's
        // zero-based index, here 0.
        select.levelsTable.elementsList[0].GetComponent<Button>().onClick.Invoke();
        // currentLevel is zero-based, hence the + 1.
        Say("current level " + (DataManager.Instance.currentLevel + 1) + ", garage shown: " + garage.activeSelf);
        ui.changeScreen(ScreenName.LevelSelect);
        select.nextMapButton.onClick.Invoke();
        Say("next map: map " + DataManager.Instance.currentPack + ": " + Levels(select));
        select.previousMapButton.onClick.Invoke();
        Say("previous map: map " + DataManager.Instance.currentPack + ": " + Levels(select));
        Say("try the locked level 2");
        // Index 1 is open only when unlockedLevels holds levelKey(currentPack, 1), which is 1 on
        // map 0.
        select.levelsTable.elementsList[1].GetComponent<Button>().onClick.Invoke();
        Say("map " + DataManager.Instance.currentPack + ": " + Levels(select));

        Say("store rows: " + string.Join(", ", store.buttonsDiamondsTable.elementsList.Select(r => r.GetComponent<ItemButtonStore>()).Select(r => r.currencyLabel.text + " " + r.localPriceLabel.text)));
        Say("take the free video");
        // Row 0 is taken as the free video and row 1 as a paid pack. A frame passes after each
        // click before the diamond label is read.
        store.buttonsDiamondsTable.elementsList[0].GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Say("diamonds: " + currency.coinsLabel.text);
        Say("buy a diamond pack");
        store.buttonsDiamondsTable.elementsList[1].GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Say("diamonds: " + currency.coinsLabel.text);
        Say("music off, steer position 1");
        // Setting isOn raises the toggle's value-changed event as a tap would, so its listeners
        // react as they would to the player.
        settings.musicToggle.isOn = false;
        settings.positionToggles[1].isOn = true;
        // Music is read back from PlayerPrefs through SoundManager, and the steer position from
        // the saved state.
        Say("music " + SoundManager.Instance.musicEnabled + ", steer position " + DataManager.Instance.persistentObject.steerPosition);

        // The level scene replaces the menu scene.
        menu.SetActive(false);
        GameObject levelScene = new GameObject("Level");
        // Built inactive, like the menu, so the HUD, the controller and the stations are wired
        // before they wake.
        levelScene.SetActive(false);
        GameStatus status = Add<GameStatus>(levelScene);
        status.textObjects.statusReward = Add<Text>(status.gameObject, "Reward");
        status.textObjects.levelMoney = Add<Text>(status.gameObject, "Money");
        status.textObjects.passengersImage = Add<PassegersArray>(status.gameObject, "Mood");
        status.textObjects.passengersImage.images = Enumerable.Range(0, 3).Select(n => Child(status.textObjects.passengersImage.gameObject, "Mood" + n)).ToArray();
        VehicleCameraController cameraController = Add<VehicleCameraController>(levelScene, "Main Camera");
        cameraController.gameObject.AddComponent<Camera>();
        // The MainCamera tag is what Camera.main looks for.
        cameraController.tag = "MainCamera";

        GameObject bus = Child(levelScene, "Bus");
        bus.AddComponent<BusControls>();
        DoorStates doors = bus.AddComponent<DoorStates>();
        doors.rightDoor = Child(bus, "RightDoor").transform;
        doors.leftDoor = Child(bus, "LeftDoor").transform;
        // The door angles mirror each other: the right door has -90 as its initial and 90 as its
        // final Y angle, and the left door the reverse.
        doors.rightFinalPosV = new Vector3(0, 90, 0);
        doors.rightInitPosV = new Vector3(0, -90, 0);
        doors.leftFinalPosV = new Vector3(0, -90, 0);
        doors.leftInitPosV = new Vector3(0, 90, 0);
        VehicleViewConfig views = bus.AddComponent<VehicleViewConfig>();
        views.driverView = Child(bus, "DriverView").transform;
        views.frontView = Child(bus, "FrontView").transform;
        views.boardingView = Child(bus, "BoardingView").transform;
        // Boarding runs from the door to the seat, and leaving runs from the door to the pavement,
        // placed 3 units along the bus's local X.
        views.boardingPoints = new[] { Child(bus, "Door").transform, Child(bus, "Seat").transform };
        views.deboardingPoints = new[] { Child(bus, "Door").transform, Child(bus, "Pavement").transform };
        views.deboardingPoints[1].localPosition = new Vector3(3, 0, 0);
        // The triggers receive this collider, and StationSpot checks it for a BusControls in its
        // parents.
        Collider busCollider = bus.AddComponent<Collider>();
        bus.AddComponent<TrafficLightsPlayerCollider>();

        LevelClass career = Add<LevelClass>(levelScene, "Career");
        // Two stations, 100 and 200 units along Z. The first has two waiting passengers and the
        // second one, because the count is 2 - s.
        career.busStations = new StationSpot[2];
        for (int s = 0; s < 2; s++)
        {
            StationSpot station = Add<StationSpot>(career.gameObject, "Station" + (s + 1));
            station.transform.position = new Vector3(0, 0, 100 * (s + 1));
            station.passengersObjects = Enumerable.Range(0, 2 - s).Select(n => Add<Animator>(station.gameObject, "Passenger").gameObject).ToArray();
            career.busStations[s] = station;
        }
        TrafficSystemTrafficLight light = Add<TrafficSystemTrafficLight>(levelScene, "TrafficLight");
        light.m_status = TrafficSystemTrafficLight.Status.GREEN;

        // GameHudOld finds CameraCycles, NotificationHandler and PassengerManagement with
        // GetComponent on its own object, so they must sit beside it.
        GameHudOld hud = Add<GameHudOld>(levelScene);
        hud.player = bus;
        hud.currentLevel = career;
        hud.gameStatus = status;
        hud.gameObject.AddComponent<CameraCycles>().cameraController = cameraController;
        hud.gameObject.AddComponent<NotificationHandler>().gameStatus = status;
        hud.gameObject.AddComponent<PassengerManagement>();
        GameController game = Add<GameController>(levelScene);
        // One set per steer position. GameController's Start shows only the set at the saved
        // steerPosition, which was set to 1 above.
        game.steerControls = new[] { Child(game.gameObject, "SteerControls0"), Child(game.gameObject, "SteerControls1") };
        levelScene.SetActive(true);
        // The frame runs the Start methods: the HUD sets the camera and the controller shows the
        // steer controls.
        Engine.Frame();
        Say("level " + (DataManager.Instance.currentLevel + 1) + ": camera follows " + cameraController.target.name);
        Say("steer controls shown: " + string.Join(", ", game.steerControls.Where(c => c.activeSelf).Select(c => c.name)));

        Say("the bus passes the green light");
        // SendMessage calls OnTriggerEnter with the bus collider, as physics would when the bus
        // crosses the light's trigger.
        light.SendMessage("OnTriggerEnter", busCollider);
        Engine.Run(3f);
        Say("reward \"" + status.textObjects.statusReward.text + "\", diamonds " + DataManager.Instance.persistentObject.diamonds);
        // StationReached acts only for the level's current station. Its doors, passengers and
        // notification run over callbacks and delays, hence the 12 seconds of frames for each
        // station.
        foreach (StationSpot station in career.busStations)
        {
            Say("the bus enters " + station.name);
            bus.transform.position = station.transform.position;
            station.SendMessage("OnTriggerEnter", busCollider);
            Engine.Run(12f);
            // boardedPassengers is set from the station's passenger count, after the earlier
            // passengers have got off.
            Say("reward \"" + status.textObjects.statusReward.text + "\", diamonds " + DataManager.Instance.persistentObject.diamonds + ", passengers aboard " + bus.GetComponent<BusControls>().boardedPassengers);
        }

        // Back to the menu scene.
        UnityEngine.Object.Destroy(levelScene);
        menu.SetActive(true);
        // Showing the level select again lists the progress the level recorded.
        ui.changeScreen(ScreenName.LevelSelect);
        Say("back to level select: map " + DataManager.Instance.currentPack + ": " + Levels(select));

        // The player closes the game; its state is saved for the next launch.
        Engine.Quit();
        Say("saved: " + PlayerPrefs.GetString("persistentObject"));
    }
}
