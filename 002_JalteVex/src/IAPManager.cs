/*
 * Wraps Google Play in-app billing behind one manager. Init creates the Play Store manager with a
 * reference back to this object. ShopReady, ReceivedIaps, BoughtIap and EventFailed turn incoming
 * results into calls on the public delegate fields. Product queries and purchases are dropped
 * silently until ShopReady has run. Purchases reach listeners as StoreTransactionData and SKU
 * details as IAPObject wrappers.
 */
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Carries one purchase result. productId is fixed at construction, and the receipt fields are
/// filled per provider.
/// </summary>
public class StoreTransactionData
{
    public string productId { get; private set; } // compatibiliteit met google (is hetzelfde)
    public StoreProvider provider;
    public string googleSignature;
    public string googleReceipt;
    public string appleReceipt;
    public string appleTransactionId;

    public StoreTransactionData(string id)
    {
        this.productId = id;
    }
}

public class IAPManager
{
    public MultipleIapResponse OnIAPsLoaded;
    public IapBoughtResponse OnPurchaseCompleet;
    public SimpleResponse OnReady;
    public SimpleResponse OnIOSTransactionsRestoreCompleted;
    public ErrorReceivedResponse OnError;
    public FailedPurchasesEvent OnFailedPurchasesConsumed;
    public StoreProvider Provider;
    private string[] unconsumedProductIDS;
    private bool shopAvailable;

    private PlayStoreIAPManager playStoreManager;

    /// <summary>
    /// Must run before Cleanup, GetHistory, GetIaps and BuyItem, since they use playStoreManager,
    /// which is null until here.
    /// </summary>
    public void Init()
    {
        this.Provider = StoreProvider.Google;

        this.playStoreManager = new PlayStoreIAPManager(this);
        this.playStoreManager.Init(BuildParameters.GooglePlayPublicKey);
    }

    public void GetIaps(string[] iapNames)
    {
        if (this.shopAvailable)
            this.playStoreManager.GetIaps(iapNames);
    }

    public void BuyItem(StoreItem storeItem)
    {
        BuyItem(storeItem.googleId);
    }

    /// <summary>
    /// With local IAP testing on, the purchase completes at once through EditorBuy, without the
    /// store and without checking shopAvailable.
    /// </summary>
    public void BuyItem(string productId)
    {
        if (DalneRix.Instance.debugMaster.LocalIapTesting)
        {
            EditorBuy(productId);
            return;
        }

        AEStoreItem currentAsset = AMCore.Instance.store.library.GetAssetByStoreId(productId);


        if (this.shopAvailable)
            this.playStoreManager.MakePurchase(productId);
    }

    private void EditorBuy(string id)
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.high, "[IAPManager] EditorBuy(" + id + ") Fake Real money purchase!");

        // Listeners get only the product id and provider; the receipt fields stay null.
        if (this.OnPurchaseCompleet != null)
        {
            StoreTransactionData transactionData = new StoreTransactionData(id);
            transactionData.provider = StoreProvider.Google;
            this.OnPurchaseCompleet(transactionData);
        }
    }

    public void Cleanup()
    {
        this.playStoreManager.Cleanup();
    }

    /// <summary>
    /// Opens the gate that GetIaps and BuyItem check.
    /// </summary>
    public void ShopReady()
    {
        this.shopAvailable = true;
        if (this.OnReady != null)
            this.OnReady();
    }

    public List<string> GetHistory()
    {
        return this.playStoreManager.PurchaseHistory;
    }

    /// <summary>
    /// Wraps each SKU in an IAPObject, in the same order, before notifying listeners.
    /// </summary>
    public void ReceivedIaps(List<GoogleSkuInfo> SKUList)
    {
        List<IAPObject> result = new List<IAPObject>();
        for (int x = 0; x < SKUList.Count; x++)
            result.Add(new IAPObject(SKUList[x]));
        if (this.OnIAPsLoaded != null)
            this.OnIAPsLoaded(result);
    }

    public void BoughtIap(GooglePurchase purchase)
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, "Bought IAP ANDROID");
        BRAROZA.Log.Do(BRAROZA.DebugPriority.low, "GooglePurchase.ToString() \n" + purchase.ToString());

        if (this.OnPurchaseCompleet != null)
        {
            // The purchase's original JSON and signature go to listeners as the Google receipt and
            // signature.
            StoreTransactionData transactionData = new StoreTransactionData(purchase.productId);
            transactionData.provider = StoreProvider.Google;
            transactionData.googleReceipt = purchase.originalJson;
            transactionData.googleSignature = purchase.signature;
            this.OnPurchaseCompleet(transactionData);
        }
    }

    public void EventFailed(ErrorReasons reason, string obj)
    {
        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.high, "IAPManager failed event, returned data:\n" + obj);

        if (this.OnError != null)
            this.OnError(reason, obj);
    }

    public void CompletedRestoreIOSTransactions()
    {
        if (this.OnIOSTransactionsRestoreCompleted != null)
            this.OnIOSTransactionsRestoreCompleted();
    }

    public void RestorePurchases()
    {
    }

    /// <summary>
    /// Consumes the given products through GoogleIAB when the list is non-empty. Listeners then get
    /// the same array, which may be null or empty, and the field is cleared.
    /// </summary>
    public void ConsumeFailedPurchases(string[] list)
    {
        this.unconsumedProductIDS = list;
        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.high, "ConsumeFailedPurchases: " + (this.unconsumedProductIDS == null ? "NULL!" : this.unconsumedProductIDS.Length.ToString()));
        if (this.unconsumedProductIDS != null && this.unconsumedProductIDS.Length > 0)
            GoogleIAB.consumeProducts(this.unconsumedProductIDS);
        if (OnFailedPurchasesConsumed != null)
            OnFailedPurchasesConsumed(this.unconsumedProductIDS);
        this.unconsumedProductIDS = null;
    }
}

public class IAPObject
{
    private GoogleSkuInfo sourceObject;
    private string localizeId = string.Empty;

    public IAPObject(GoogleSkuInfo source)
    {
        sourceObject = source;
    }

    public string productId
    {
        get { return sourceObject.productId; }
    }


    public string price
    {
        get { return sourceObject.price; }
    }

    /// <summary>
    /// Converts micro-units to a price, so 4990000 becomes 4.99.
    /// </summary>
    public float priceAmountMicros
    {
        get { return sourceObject.priceAmountMicros / 1000000f; }
    }


    public string currencyCode
    {
        get { return sourceObject.priceCurrencyCode; }
    }

    public string title
    {
        get { return sourceObject.title; }
    }

    public string description
    {
        get { return sourceObject.description; }
    }

    /// <summary>
    /// The first value assigned while the id is still empty is kept, and later assignments are
    /// ignored.
    /// </summary>
    public string localId
    {
        get { return localizeId; }
        set
        {
            if (localizeId == string.Empty)
                localizeId = value;
        }
    }
}
