/*
 * Game settings read from the JSON text asset localData in Resources, parsed into LocalData on
 * first read and kept for every later read. The store settings list the diamond packs by product
 * id and default price, and the diamonds a video ad gives.
 */
using System;
using UnityEngine;

[Serializable]
public class DiamondPack
{
    public string productId;
    public int value;
    public string defaultPrice;
}

[Serializable]
public class StoreSettings
{
    public DiamondPack[] diamondPacks;
    public int videoAdsRewardDiamonds;

    /// <summary>
    /// The store's product id of pack index.
    /// </summary>
    public string diamondsPacksName(int index)
    {
        // An index outside diamondPacks throws.
        return diamondPacks[index].productId;
    }
}

[Serializable]
public class LocalData
{
    public string bundleId;
    public string appleId;
    public int rateThisAppAfterTransitions;
    public int showInterstitialAfterContinue;
    public int showInterstitialAfterRestart;
    public bool enableCrosspromotionInterstitial;
    public StoreSettings storeSettings;
}

/// <summary>
/// The game's settings, read once from Resources/localData.json.
/// </summary>
public class LocalDataManager : CustomUnitySingletonPersistent<LocalDataManager>
{
    private LocalData data;

    internal bool isDataLoaded
    {
        get { return data != null; }
    }

    /// <summary>
    /// Loads the settings on first use.
    /// </summary>
    public LocalData localData
    {
        get
        {
            // Resources.Load returns null for a missing asset, so reading .text then throws.
            if (!isDataLoaded)
                data = JsonUtility.FromJson<LocalData>(Resources.Load<TextAsset>("localData").text);
            return data;
        }
    }

    public string bundleId
    {
        get { return localData.bundleId; }
    }

    public void getLocalData(Action onLoaded)
    {
        // Loading is synchronous, so the callback runs at once, inside this call, after the
        // settings are read.
        if (localData != null)
            onLoaded();
    }
}
