/*
 * Connects an IAPManager to the Prime31 Google Play billing plugin. The constructor hooks the
 * plugin events. GetIaps then loads product details in batches of at most five ids. Each
 * successful inventory reply merges its purchases and SKUs, then either queries the next batch or,
 * once no ids remain, gives all SKUs to the parent along with the ids of owned purchases. A
 * successful purchase is consumed before the parent hears of it, and failures reach the parent as
 * EventFailed with an ErrorReasons value.
 */
using System;
using System.Collections.Generic;
using Prime31;

public class PlayStoreIAPManager
{
    private IAPManager parentManager;

    /// <summary>
    /// Purchases gathered across all batches, one per productId. GetIaps resets this list, but it
    /// is kept after loading ends, so PurchaseHistory still reads it.
    /// </summary>
    private List<GooglePurchase> PurchaseList;
    /// <summary>
    /// SKUs gathered across batches. Set to null once the full list has been passed to the parent.
    /// </summary>
    private List<GoogleSkuInfo> Skus;
    /// <summary>
    /// Ids still waiting to be queried. Each batch removes its ids from the front.
    /// </summary>
    private List<string> requestedItems;
    public PlayStoreIAPManager(IAPManager iapManager)
    {
        this.parentManager = iapManager;
        //Event handling
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

    }

    /// <summary>
    /// True from GetIaps until the last batch arrives. While it is set, further GetIaps calls
    /// return without doing anything.
    /// </summary>
    public bool isLoadingIAPS { get; private set; }

    public void Cleanup()
    {
        // Every handler checks parentManager for null, so clearing it stops events from reaching
        // the parent.
        this.parentManager = null;
        //Remove delegates
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

    }

    public void Init(string key)
    {
        GoogleIAB.init(key);
        GoogleIAB.enableLogging(false);
    }

    public void GetIaps(string[] IapIds)
    {
        if (isLoadingIAPS)
        {
            return;
        }
        
        // Copies the ids, so removing batches never touches the caller's array.
        requestedItems = new List<string>(IapIds);
       
        Skus = new List<GoogleSkuInfo>();
        PurchaseList = new List<GooglePurchase>();
        isLoadingIAPS = true;
        GetIapBatch();
    }
    private void GetIapBatch()
    {
        // Example: 12 ids give queries of 5, 5 and 2, and each later query starts from the
        // previous one's success handler. An empty id array sends one empty query.
        int queryAmount = UnityEngine.Mathf.Min(5, requestedItems.Count);
        GoogleIAB.queryInventory(requestedItems.GetRange(0,queryAmount).ToArray());
        requestedItems.RemoveRange(0, queryAmount);
    }

    public void MakePurchase(string productId)
    {
        GoogleIAB.purchaseProduct(productId);
    }

    public List<string> PurchaseHistory
    {
        get
        {
            // A fresh list is built on each read. It is empty before any inventory has loaded, and
            // callers may change it freely.
            List<string> history = new List<string>();
            if (PurchaseList != null)
            {
                for (int i = 0; i < PurchaseList.Count; i++)
                {
                    history.Add(PurchaseList[i].productId);
                }
            }
            return history;
        }
    }

    

    void billingNotSupportedEvent(string obj)
    {
        if (parentManager != null)
        {
            parentManager.EventFailed(ErrorReasons.StoreNotSupported, obj);
        }
    }

    void billingSupportedEvent()
    {
        if (parentManager != null)
        {
            parentManager.ShopReady();
        }
    }

    void queryInventoryFailedEvent(string obj)
    {
        if (parentManager != null)
        {
            parentManager.EventFailed(ErrorReasons.UnableToConnectToStore, obj);
        }
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> SKUList)
    {
        if (purchases != null)
        {
            foreach(GooglePurchase pur in purchases)
            {
                //prevent duplicates
                if (PurchaseList.FindIndex(item => item.productId == pur.productId) == -1)
                {
                    PurchaseList.Add(pur);
                }
                
            }
        }
        if (Skus == null)
        {
            Skus = new List<GoogleSkuInfo>();
        }
        Skus.AddRange(SKUList);
        

        // A count of 0 means the batch just answered was the last one.
        if (requestedItems != null && requestedItems.Count == 0)
        {
            isLoadingIAPS = false;
            if (parentManager != null)
            {
                parentManager.ReceivedIaps(Skus);
                if (PurchaseList != null && PurchaseList.Count > 0)
                {
                    // Only reached when at least one owned purchase was reported.
                    parentManager.ConsumeFailedPurchases(GetProductIDSFomrGP(PurchaseList));
                }
            }
            
            Skus = null;
            requestedItems = null;
        }
        else
        {
            GetIapBatch();
        }
    }

    string[] GetProductIDSFomrGP(List<GooglePurchase> list)
    {
        if (list == null) return null;
        string[] ids = new string[list.Count];
        for(int i = 0; i < list.Count; i++)
        {
            ids[i] = list[i].productId;
        }
        return ids;
    }

    void purchaseCompleteAwaitingVerificationEvent(string arg1, string arg2)
    {
        if (parentManager != null)
        {
            parentManager.EventFailed(ErrorReasons.Unknown, arg1);
        }
    }

    void purchaseFailedEvent(string obj, int response)
    {
        if (parentManager != null)
        {
            // The response code is not read, and every purchase failure is reported as
            // UserCanceled.
            parentManager.EventFailed(ErrorReasons.UserCanceled, obj);
        }
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // The consume request is sent before the parent is told, and the parent receives the full
        // purchase record.
        GoogleIAB.consumeProduct(purchase.productId);
        if (parentManager != null)
        {
            parentManager.BoughtIap(purchase);
        }
    }

    void consumePurchaseFailedEvent(string obj)
    {
        if (parentManager != null)
        {
            parentManager.EventFailed(ErrorReasons.Unknown, obj);
        }
    }
}
