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
}
