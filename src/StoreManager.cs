public class StoreManager : CustomUnitySingleton<StoreManager>
{
    /// <summary>
    /// Buys pack index from the store; value diamonds are added once it is paid.
    /// </summary>
    public void buyDiamondPack(int index, int value)
    {
        string productId = LocalDataManager.Instance.localData.storeSettings.diamondsPacksName(index);
        SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(productId, (bool paid) =>
        {
            if (paid)
                DataManager.Instance.persistentObject.diamonds += value;
        });
    }
}
