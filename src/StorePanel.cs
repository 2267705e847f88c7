/*
 * Builds the diamond store once local data has loaded. Slot 0 is a free rewarded-video offer, and
 * each later slot i sells pack i−1, priced from the purchase manager or, failing that, from a
 * default dollar price. Update redraws slot 0 every frame, showing FREE or a countdown. Rewarded
 * videos are rationed in batches of three, each followed by a 600-second wait tracked in Unix
 * seconds.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class StorePanel : MonoBehaviour
{
    public UIDynamicTable buttonsDiamondsTable;

    public GameObject removeAdsLabel;


    const int BATCH_SIZE = 3;
    const int DELAY_TIME = 600;

    /// <summary>
    /// Unix epoch, so getTime yields whole seconds since 1970 in UTC, truncated to int.
    /// </summary>
    DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    int getTime
    {
        get
        {
            TimeSpan t = (DateTime.UtcNow - epochStart);
            int timeStamp = (int)t.TotalSeconds;
            return timeStamp;
        }
    }

    int videoAdIndex;
    /// <summary>
    /// Starts at 0, which is always in the past, so the free video is offered at once until the
    /// first batch is used up.
    /// </summary>
    int startAdsTime;

    void Start()
    {
        LocalDataManager.Instance.getLocalData(initialize);
    }

    void initialize()
    {
        // One extra slot for the video offer at index 0.
        buttonsDiamondsTable.number = LocalDataManager.Instance.localData.storeSettings.diamondPacks.Length + 1;
        buttonsDiamondsTable.refresh();

        for (int i = 0; i < buttonsDiamondsTable.elementsList.Count; i++)
        {
            if (i == 0)
            {
                buttonsDiamondsTable.elementsList[0].GetComponent<ItemButtonStore>().setButton(LocalDataManager.Instance.localData.storeSettings.videoAdsRewardDiamonds + "x", "FREE", 0);
            }
            else
            {
                UM_InAppProduct item = SA_Singleton<UM_InAppPurchaseManager>.Instance.GetProductById(LocalDataManager.Instance.localData.storeSettings.diamondsPacksName(i - 1));
                if (item != null)
                    print("Item " + LocalDataManager.Instance.localData.storeSettings.diamondsPacksName(i - 1) + " price: " + item.LocalizedPrice + " / " + item.ActualPrice + " / " + item.CurrencyCode);
                // Falls back to the default price with a dollar sign when the product is missing
                // or has no localized price, so a default of 0.99 shows as "0.99 $".
                string localPrice = item != null && !string.IsNullOrEmpty(item.LocalizedPrice) ? item.LocalizedPrice : LocalDataManager.Instance.localData.storeSettings.diamondPacks[i - 1].defaultPrice + " $";
                buttonsDiamondsTable.elementsList[i].GetComponent<ItemButtonStore>().setButton(LocalDataManager.Instance.localData.storeSettings.diamondPacks[i - 1].value + "x", localPrice, i);
            }
            // Set event on button
            int index = i;
            buttonsDiamondsTable.elementsList[i].GetComponent<Button>().onClick.AddListener( () => clickDiamondButton(index) );
        }
    }

    void Update()
    {
        // Icon 1 means a video is ready and the cooldown is over, and otherwise icon 0 is shown.
        buttonsDiamondsTable.elementsList[0].GetComponent<ItemButtonStore>().icon.index = GlobalAdManager.Instance.hasVideo("rewardedVideo") && startAdsTime < getTime ? 1 : 0;
        if (startAdsTime >= getTime)
        {
            // Remaining seconds are shown as mm:ss, so 125 seconds left reads WAIT FOR: 02:05;
            // minutes and seconds alone cover the 600-second wait.
            TimeSpan t = TimeSpan.FromSeconds(startAdsTime - getTime);
            buttonsDiamondsTable.elementsList[0].GetComponent<ItemButtonStore>().localPriceLabel.text = "WAIT FOR: " + string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds); ;
        }
        else
        {
            buttonsDiamondsTable.elementsList[0].GetComponent<ItemButtonStore>().localPriceLabel.text = "FREE";
        }

        if (DataManager.Instance.persistentObject.analyticsUserType)
        {
            removeAdsLabel.SetActive(false);
        }
    }

    static System.Action amc;

    public void clickDiamondButton(int index)
    {
        if (index == 0)
        {
            if (GlobalAdManager.Instance.hasVideo("rewardedVideo") && startAdsTime < getTime)
            {
                GlobalAdManager.Instance.showVideoAds(() =>
                    {
                        print("Receive reward!");
                        DataManager.Instance.persistentObject.diamonds += LocalDataManager.Instance.localData.storeSettings.videoAdsRewardDiamonds;
                    }, "rewardedVideo");

                // Counts each video shown, and the third in a row sets the cooldown to now plus
                // 600 seconds and restarts the count.
                if ((videoAdIndex += 1) >= BATCH_SIZE)
                {
                    startAdsTime = getTime + DELAY_TIME;
                    videoAdIndex = 0;
                }
            }
        }
        else
        {
            StoreManager.Instance.buyDiamondPack(index - 1, LocalDataManager.Instance.localData.storeSettings.diamondPacks[index - 1].value);
        }
    }

    public void resetTransactions()
    {
        SA_Singleton<UM_InAppPurchaseManager>.Instance.RestorePurchases();
    }
}
