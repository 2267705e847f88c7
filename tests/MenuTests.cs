/*
 * Checks the menu screens: level select, store, currency panel, settings, map sprite and URL
 * button. Each builder adds DataManager and the other managers first, wires the screen on an
 * inactive object and then activates it, so its enable logic sees a full set of references. Tests
 * press buttons by invoking their onClick events and flip toggles through isOn. Results are read
 * back as short mark strings from Marks and Shown, or from the DataManager record and the captured
 * log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// A level-select screen as the menu scene holds it, built inactive and then opened.
    /// </summary>
    LevelSelect MakeLevelSelect(int levels = 3)
    {
        Make<DataManager>();
        Make<LocalDataManager>();
        GameObject screen = new GameObject("LevelSelect");
        screen.SetActive(false);
        LevelSelect select = screen.AddComponent<LevelSelect>();
        select.mapsObject = new GameObject("Maps");
        select.levelsObject = new GameObject("Levels");
        select.mapsTable = new[] { new GameObject("Map1"), new GameObject("Map2") };
        select.nextMapButton = Make<Button>(screen, "Next");
        select.previousMapButton = Make<Button>(screen, "Previous");
        select.levelsTable = Make<UIDynamicTable>(screen);
        // The table is told how many levels there are and gets one child LevelButtonOld per level,
        // each with its own Button and label. The icons are separate root objects, so only their
        // own active flags matter.
        select.levelsTable.number = levels;
        for (int i = 0; i < levels; i++)
        {
            LevelButtonOld button = Make<LevelButtonOld>(select.levelsTable.gameObject, "Level" + i);
            button.gameObject.AddComponent<Button>();
            button.label = Make<Text>(button.gameObject);
            button.lockIcon = new GameObject("Lock");
            button.completedIcon = new GameObject("Completed");
        }
        screen.SetActive(true);
        return select;
    }

    static LevelButtonOld LevelButton(LevelSelect select, int index)
    {
        return select.levelsTable.elementsList[index].GetComponent<LevelButtonOld>();
    }

    /// <summary>
    /// After one frame the first pack and first map are current, labels count from 1, and only the
    /// first level is unlocked.
    /// </summary>
    [Fact]
    public void OpeningLevelSelectShowsLevelOneOpenAndLevelTwoLocked()
    {
        LevelSelect select = MakeLevelSelect();
        Engine.Frame();

        Assert.Equal(0, DataManager.Instance.currentPack);
        Assert.True(select.mapsTable[0].activeSelf);
        Assert.False(select.mapsTable[1].activeSelf);
        Assert.Equal("1", LevelButton(select, 0).label.text);
        Assert.False(LevelButton(select, 0).lockIcon.activeSelf);
        Assert.Equal("2", LevelButton(select, 1).label.text);
        Assert.True(LevelButton(select, 1).lockIcon.activeSelf);
    }

    /// <summary>
    /// Writes '+' for each true and '-' for each false, in order, so three toggles reading on, off,
    /// off give "+--".
    /// </summary>
    static string Marks(IEnumerable<bool> on)
    {
        return string.Concat(on.Select(b => b ? "+" : "-"));
    }

    /// <summary>
    /// Map marks are followed by one letter for each of the first three levels: L when locked,
    /// otherwise C when completed, otherwise O, so the lock wins when both icons show. "-+OLO" thus
    /// means the second map is showing, with levels 0 and 2 open and level 1 locked.
    /// </summary>
    static string Shown(LevelSelect select)
    {
        return Marks(select.mapsTable.Select(m => m.activeSelf)) + string.Concat(
            Enumerable.Range(0, 3).Select(i => LevelButton(select, i)).Select(b => b.lockIcon.activeSelf ? "L" : b.completedIcon.activeSelf ? "C" : "O"));
    }

    /// <summary>
    /// Level 0 of pack 0 is completed and level 2 of pack 1 unlocked. Next is pressed twice and
    /// Previous three times. With two maps, every press flips the map: Next from the second map
    /// wraps, and so does Previous from the first. The levels are refilled each time: "-+OLO" for
    /// the second map, "+-COL" for the first.
    /// </summary>
    [Fact]
    public void LevelSelectWrapsMapsRefillsLevelsAndOpensGarage()
    {
        LevelSelect select = MakeLevelSelect();
        GameObject garage = new GameObject();
        Make<UserInterface>().screens = new[] { select.gameObject, garage };
        Engine.Frame();
        DataManager.Instance.completeLevel(0, 0);
        DataManager.Instance.unlockLevel(1, 2);
        for (int i = 0; i < 5; i++)
        {
            (i < 2 ? select.nextMapButton : select.previousMapButton).onClick.Invoke();
            Assert.Equal(i % 2 == 0 ? "-+OLO" : "+-COL", Shown(select));
        }
        // Closing and reopening the screen shows the first map again even though the second was
        // showing. Clicking level button 1 then makes level 1 current and swaps the screen for the
        // garage.
        select.gameObject.SetActive(false);
        select.gameObject.SetActive(true);
        Assert.Equal("+-COL", Shown(select));
        LevelButton(select, 1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, DataManager.Instance.currentLevel);
        Assert.True(garage.activeSelf && !select.gameObject.activeSelf);
    }

    /// <summary>
    /// At first only level 0 is open. Clicking locked level 1 with a video available plays it and
    /// unlocks that level. Clicking locked level 2, or level 1 without a video, leaves the level
    /// locked and plays no video. A rewarded video started directly afterwards in pack 1 must not
    /// unlock that level there.
    /// </summary>
    [Theory]
    [InlineData(1, true, true)]
    [InlineData(2, true, false)]
    [InlineData(1, false, false)]
    public void VideoOpensOnlyTheLevelAfterTheLastOpenOne(int level, bool video, bool opens)
    {
        LevelSelect select = MakeLevelSelect();
        HeyzapHandler.Instance.hasFill = video;
        LevelButton(select, level).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(opens ? "+-OOL" : "+-OLL", Shown(select));
        Assert.Equal(opens, log.ToString().Contains("Rewarded video shown"));
        DataManager.Instance.currentPack = 1;
        HeyzapHandler.Instance.ShowRewardedVideoAds();
        Assert.False(DataManager.Instance.isLevelActive(1, level));
    }

    StorePanel MakeStore()
    {
        Make<DataManager>();
        Make<LocalDataManager>();
        Make<StoreManager>();
        Make<GlobalAdManager>().blackScreen = new GameObject();
        GameObject screen = new GameObject();
        screen.SetActive(false);
        StorePanel store = screen.AddComponent<StorePanel>();
        store.removeAdsLabel = new GameObject();
        store.buttonsDiamondsTable = Make<UIDynamicTable>(screen);
        // Five rows go under the diamonds table, each a Button with an ItemButtonStore, two labels
        // and a two-image icon; the screen is activated and one frame run before tests read it.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Make<Button>(store.buttonsDiamondsTable.gameObject).gameObject;
            ItemButtonStore row = go.AddComponent<ItemButtonStore>();
            row.currencyLabel = Make<Text>(go);
            row.localPriceLabel = Make<Text>(go);
            row.icon = Make<ImageArray>(go);
            row.icon.images = new[] { new GameObject(), new GameObject() };
        }
        screen.SetActive(true);
        Engine.Frame();
        return store;
    }

    static int Click(StorePanel store, int row)
    {
        store.buttonsDiamondsTable.elementsList[row].GetComponent<Button>().onClick.Invoke();
        return DataManager.Instance.persistentObject.diamonds;
    }

    [Fact]
    public void StoreShowsRowsAndPaysPacksOnlyWhenPaid()
    {
        StorePanel store = MakeStore();
        // Only four rows are expected, from the free 100 up to 12000 for 7.99.
        Assert.Equal("100x FREE|1000x 0.99 $|5000x 3.99 $|12000x 7.99 $", string.Join("|",
            store.buttonsDiamondsTable.elementsList.Select(r => r.GetComponent<ItemButtonStore>()).Select(r => r.currencyLabel.text + " " + r.localPriceLabel.text)));
        // Pack 2 (5000 diamonds) pays nothing while unpaid. Once transactions are reset and the
        // pack is marked paid, a click adds 5000 and a second click adds nothing more.
        Assert.Equal(0, Click(store, 2));
        store.resetTransactions();
        UM_InAppPurchaseManager.Instance.MarkPaid("diamonds_pack_2");
        Assert.Equal(5000, Click(store, 2));
        Assert.Equal(5000, Click(store, 2));
        // The remove-ads label stays shown until analyticsUserType is set, and is hidden on the
        // next frame.
        Assert.True(store.removeAdsLabel.activeSelf);
        DataManager.Instance.persistentObject.analyticsUserType = true;
        Engine.Frame();
        Assert.False(store.removeAdsLabel.activeSelf);
    }

    /// <summary>
    /// Without a video the free row pays nothing. With one, clicks 1 to 4 bring the balance to 100,
    /// 200, 300 and 300, so only three are rewarded. After a frame the row's price label counts
    /// down from ten minutes, reading 10:00 or 09:5x.
    /// </summary>
    [Fact]
    public void FreeVideoRewardsOncePerVideoThenWaitsTenMinutes()
    {
        StorePanel store = MakeStore();
        HeyzapHandler.Instance.hasFill = false;
        Assert.Equal(0, Click(store, 0));
        HeyzapHandler.Instance.hasFill = true;
        for (int i = 1; i <= 4; i++)
            Assert.Equal((i < 3 ? i : 3) * 100, Click(store, 0));
        Engine.Frame();
        Assert.Matches("WAIT FOR: (10:00|09:5.)", store.GetComponentInChildren<ItemButtonStore>().localPriceLabel.text);
    }

    /// <summary>
    /// The label stays empty until local data has loaded, even though 250 diamonds are already set.
    /// getLocalData runs its callback before returning, and the next frame shows "250$".
    /// </summary>
    [Fact]
    public void CurrencyShowsDiamondsOnlyOnceDataHasLoaded()
    {
        Make<DataManager>().persistentObject.diamonds = 250;
        Make<LocalDataManager>();
        CurrencyPanel panel = Make<CurrencyPanel>();
        Text label = panel.coinsLabel = Make<Text>(panel.gameObject);
        Engine.Frame();
        Assert.Equal("", label.text);
        bool loaded = false;
        LocalDataManager.Instance.getLocalData(() => loaded = true);
        Assert.True(loaded);
        Engine.Frame();
        Assert.Equal("250$", label.text);
    }

    SettingsOld MakeSettings(int steer)
    {
        Make<DataManager>().persistentObject.steerPosition = steer;
        Make<SoundManager>();
        GameObject screen = new GameObject();
        screen.SetActive(false);
        SettingsOld settings = screen.AddComponent<SettingsOld>();
        settings.musicToggle = Make<Toggle>(screen);
        settings.soundToggle = Make<Toggle>(screen);
        settings.positionToggles = new[] { Make<Toggle>(screen), Make<Toggle>(screen), Make<Toggle>(screen) };
        // Music and the first position toggle are switched on before the screen opens, so the
        // expected start state can only come from the saved values, not from how the toggles were
        // left.
        settings.musicToggle.isOn = settings.positionToggles[0].isOn = true;
        screen.SetActive(true);
        return settings;
    }

    /// <summary>
    /// The saved values are music off and steer position 2, so the toggles read music off, sound on
    /// and position 2 only: "-+--+". Position 1, chosen before the GameController exists, still
    /// shows steer control 1 on its first frame. Choosing position 0 later updates the stored steer
    /// value and the controls at once, without a frame. resetProgress then clears pack 1's
    /// completion and its unlocked level 1.
    /// </summary>
    [Fact]
    public void SettingsShowSavedValuesAndApplyChanges()
    {
        PlayerPrefs.SetInt("musicEnabled", 0);
        SettingsOld settings = MakeSettings(2);
        Assert.Equal("-+--+", Marks(new[] { settings.musicToggle, settings.soundToggle }.Concat(settings.positionToggles).Select(t => t.isOn)));
        settings.musicToggle.isOn = true;
        settings.soundToggle.isOn = false;
        settings.positionToggles[1].isOn = true;
        GameController game = Make<GameController>();
        game.steerControls = new[] { new GameObject(), new GameObject() };
        Engine.Frame();
        Assert.Equal("-+", Marks(game.steerControls.Select(c => c.activeSelf)));
        settings.positionToggles[0].isOn = true;
        settings.positionToggles[2].isOn = false;
        Assert.True(SoundManager.Instance.musicEnabled && !SoundManager.Instance.soundEnabled);
        DataManager data = DataManager.Instance;
        Assert.Equal(0, data.persistentObject.steerPosition);
        Assert.Equal("+-", Marks(game.steerControls.Select(c => c.activeSelf)));
        data.completeLevel(1, 0);
        settings.resetProgress();
        Assert.False(data.isLevelActive(1, 1) || data.isLevelCompleted(1, 0));
    }

    /// <summary>
    /// setSprite counts titles from 1, so index 1 shows the second image and the title "2". With no
    /// title set, setSprite still switches the image.
    /// </summary>
    [Fact]
    public void MapSpriteShowsImageAndTitleCountingFromOne()
    {
        GameObject go = new GameObject();
        go.SetActive(false);
        MapSprite sprite = go.AddComponent<MapSprite>();
        sprite.map = Make<ImageArray>(go);
        sprite.map.images = new[] { new GameObject(), new GameObject() };
        sprite.title = Make<Text>(go);
        go.SetActive(true);
        sprite.setSprite(1);
        Assert.Equal("-+2", Marks(sprite.map.images.Select(i => i.activeSelf)) + sprite.title.text);
        sprite.title = null;
        sprite.setSprite(0);
        Assert.True(sprite.map.images[0].activeSelf);
    }

    /// <summary>
    /// The click arrives as an OnClick message, and the opened URL is read from the log, which
    /// should hold it only for the enabled button.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UrlButtonOpensItsUrlOnlyWhenEnabled(bool enabled)
    {
        ButtonSimpleUrl button = Make<ButtonSimpleUrl>();
        button.url = "https://example.com";
        button.enabled = enabled;
        button.SendMessage("OnClick");
        Assert.Equal(enabled, log.ToString().Contains("OpenURL: https://example.com"));
    }
}
