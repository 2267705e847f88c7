/*
 * Drives a level-select screen over two map packs. Enabling it resets to pack 0, loads local data
 * and then fills each level button with its active and completed state for the current pack. The
 * next and previous buttons cycle the pack, show its map and redraw the buttons through clickPack.
 * clickLevel either opens the Garage for an active level or offers a rewarded video that unlocks a
 * locked level. The current pack lives in DataManager, so other screens share it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    public GameObject mapsObject;
    public GameObject levelsObject;
    public GameObject[] mapsTable;
    public UIDynamicTable levelsTable;

    public Button nextMapButton;
    public Button previousMapButton;

    /// <summary>
    /// Reads and writes DataManager's pack directly, so every change made here is visible outside
    /// this screen.
    /// </summary>
    int currentPack
    {
        get { return DataManager.Instance.currentPack; }
        set { DataManager.Instance.currentPack = value; }
    }

    void Start()
    {
        HeyzapHandler.Instance.PreloadRewardedVideoAd();

        GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        ((Button)nextMapButton.GetComponent<Button>()).onClick.AddListener(() => nextMap());
        ((Button)previousMapButton.GetComponent<Button>()).onClick.AddListener(() => previousMap());
    }

    void OnEnable()
    {
        ResetCareerLevels();

        // The buttons are filled only inside this callback, after the local data is available.
        LocalDataManager.Instance.getLocalData(() =>
        {
            Utils.playTween(mapsObject);

            for (int i = 0; i < levelsTable.elementsList.Count; i++)
                levelsTable.elementsList[i].GetComponent<LevelButtonOld>().setButton(i, DataManager.Instance.isLevelActive(currentPack, i), DataManager.Instance.isLevelCompleted(currentPack, i), clickLevel);
        });
    }

    private void ResetCareerLevels()
    {
        currentPack = 0;

        SetMap(0);
    }

    void SetMap(int currentPack)
    {
        // The parameter shadows the currentPack property, so the value passed in is used rather
        // than the stored one.
        Utils.SetActive(mapsTable, true, currentPack);
    }

    void nextMap()
    {
        // Wraps over packs 0 and 1, so from 1 it goes back to 0.
        if (currentPack < 1)
            currentPack++;
        else
            currentPack = 0;

        SetMap(currentPack);

        clickPack(currentPack);
    }

    void previousMap()
    {
        // From 0 it wraps to 1, the last pack.
        if (currentPack > 0)
            currentPack--;
        else
            currentPack = 1;

        SetMap(currentPack);

        clickPack(currentPack);
    }
    
    public void clickPack(int index)
    {
        currentPack = index;
        Utils.playTween(levelsObject);

        for (int i = 0; i < levelsTable.elementsList.Count; i++)
            levelsTable.elementsList[i].GetComponent<LevelButtonOld>().setButton(i, DataManager.Instance.isLevelActive(currentPack, i), DataManager.Instance.isLevelCompleted(currentPack, i), clickLevel);
    }

    public void clickLevel(int index)
    {
        if (DataManager.Instance.isLevelActive(currentPack, index))
        {
            DataManager.Instance.currentLevel = index;
            UserInterface.Instance.changeScreen(ScreenName.Garage);
        }
        else if(HeyzapHandler.Instance.IsRewardedVideoAvailable())
        {
            // The video is offered only when the previous level is active, so only the first
            // locked level after the unlocked run can be bought this way.
            if(DataManager.Instance.isLevelActive(currentPack, index-1) && !DataManager.Instance.isLevelActive(currentPack, index))
            {
                // Once the video completes, the level is unlocked and every button is redrawn with
                // its new state. The handler detaches itself, so it runs for this video alone.
                Action<string> onComplete = null;
                onComplete = (data) =>
                {
                    HeyzapHandler.Instance.OnRewardedVideoAdResultComplete -= onComplete;
                    DataManager.Instance.unlockLevel(currentPack, index);
                    for (int i = 0; i < levelsTable.elementsList.Count; i++)
                        levelsTable.elementsList[i].GetComponent<LevelButtonOld>().setButton(i, DataManager.Instance.isLevelActive(currentPack, i), DataManager.Instance.isLevelCompleted(currentPack, i), clickLevel);
                };
                HeyzapHandler.Instance.OnRewardedVideoAdResultComplete += onComplete;
                HeyzapHandler.Instance.ShowRewardedVideoAds();
            }
        }
    }
}
