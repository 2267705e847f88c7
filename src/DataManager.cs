using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state.
/// </summary>
[Serializable]
public class PersistentObject
{
    public bool hasRatedApp;
    public bool isShowingAds = true;
    public int diamonds;
    public bool isFirstSession = true;
    public int steerPosition;
    public float steerSensitivity = 1f;
    public bool analyticsUserType;
    /// <summary>
    /// Levels opened and completed beyond the first of each map, as DataManager.levelKey.
    /// </summary>
    public List<int> unlockedLevels = new List<int>();
    public List<int> completedLevels = new List<int>();
}

public class BaseDataManager : CustomUnitySingletonPersistent<BaseDataManager>
{
    public PersistentObject persistentObject = new PersistentObject();

    /// <summary>
    /// The state saved by an earlier launch, if any, replaces the new one.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        string saved = PlayerPrefs.GetString("persistentObject");
        if (saved != "")
        {
            persistentObject = JsonUtility.FromJson<PersistentObject>(saved);
            persistentObject.isFirstSession = false;
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            save();
    }

    void OnApplicationQuit()
    {
        save();
    }

    void save()
    {
        PlayerPrefs.SetString("persistentObject", JsonUtility.ToJson(persistentObject));
    }
}

/// <summary>
/// The same object as BaseDataManager, with the level progress.
/// </summary>
public class DataManager : BaseDataManager
{
    public new static DataManager Instance
    {
        get { return (DataManager)CustomUnitySingletonPersistent<BaseDataManager>.Instance; }
    }

    public int currentPack;
    public int currentLevel;
    public GameType currentGameType = GameType.Career;

    internal static int levelKey(int pack, int level)
    {
        return pack * 1000 + level;
    }

    /// <summary>
    /// Level 0 of each map is always open.
    /// </summary>
    public bool isLevelActive(int pack, int level)
    {
        return level == 0 || persistentObject.unlockedLevels.Contains(levelKey(pack, level));
    }

    public bool isLevelCompleted(int pack, int level)
    {
        return persistentObject.completedLevels.Contains(levelKey(pack, level));
    }

    public void unlockLevel(int pack, int level)
    {
        if (!isLevelActive(pack, level))
            persistentObject.unlockedLevels.Add(levelKey(pack, level));
    }

    public void completeLevel(int pack, int level)
    {
        if (!isLevelCompleted(pack, level))
            persistentObject.completedLevels.Add(levelKey(pack, level));
        unlockLevel(pack, level + 1);
    }

    public void resetProgress()
    {
        persistentObject.unlockedLevels.Clear();
        persistentObject.completedLevels.Clear();
    }
}
