/*
 * Keeps a single persistent store object that connects an IAPManager's events to the game's
 * purchase flow. Awake registers the handlers and calls Init. When the manager reports ready, the
 * store items' product ids for the active provider are requested, and the request is repeated
 * every 30 seconds until a product list arrives; that list is then tagged with local ids. Platform
 * purchases and in-game currency buys both end in OnPurchase, which maps the product id to a local
 * id, records it in BoughtItems and raises OnPurchaseCompleet. Currency checks decide whether an
 * in-game buy goes ahead or the player gets a restock or shop popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRAROZA;

public class StoreManager : MonoBehaviour {

	[SerializeField]
	public List<StoreItem> StoreItems;
    /// <summary>
    /// OnPurchase appends a local id for every completed purchase, duplicates included. When a
    /// platform product id matches no store item, the entry added is string.Empty.
    /// </summary>
    public List<string> BoughtItems;

    //IAP
	private IAPManager iapManager;
	/// <summary>
	/// Null until the platform returns its product list. GetIapsRoutine resets it to null and keeps
	/// polling while it stays null, and IAPitems returns an empty list in the meantime.
	/// </summary>
	private List<IAPObject> inAppPurchases;

	public MultipleIapResponse OnIapsReceived;
	public PurchaseEvent OnPurchaseCompleet;
	public ErrorReceivedResponse OnPurchaseError;
	public SellEvent OnSellCompleet;

	public SimpleResponse OnRestoreComplete;

	public FailedPurchasesEvent OnFailedPurchasesConsumed;

    private Type[] IncludedTypes = new Type[] {
        typeof(UserIapData)
    };

    /// <summary>
    /// The popup lambdas below read this field when they run, not when they are created, so they
    /// act on whichever popup was assigned to it last.
    /// </summary>
    private BasePopup moreCurrencyNeededPopup;

	private void Awake () 
    {
		// FindObjectsOfType also counts this instance, so a count above one means another
		// StoreManager already exists; the newcomer destroys its own GameObject and returns before
		// creating an IAPManager.
		if(FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		if(StoreItems == null)
			StoreItems = new List<StoreItem>();

		// The handlers are attached before Init is called, so any event Init raises already
		// reaches them.
		iapManager = new IAPManager();
		iapManager.OnReady += OnReady;
		iapManager.OnIAPsLoaded += OnIapsLoaded;
		iapManager.OnPurchaseCompleet += OnPurchase;
		iapManager.OnError += onError;
		iapManager.OnIOSTransactionsRestoreCompleted += OnIOSRestoreComplete;
		iapManager.OnFailedPurchasesConsumed += HandleFailedPurchasesConsumed;

		iapManager.Init();
	}

	void OnDestroy()
	{
		// Removing OnReady here is harmless even if OnReady already removed itself, because
		// removing a handler that is not attached does nothing.
		iapManager.OnReady -= OnReady;
		iapManager.OnIAPsLoaded -= OnIapsLoaded;
		iapManager.OnPurchaseCompleet -= OnPurchase;
		iapManager.OnError -= onError;
		iapManager.OnIOSTransactionsRestoreCompleted -= OnIOSRestoreComplete;
		iapManager.Cleanup();
	}

	/// <summary>
	/// Runs when the manager is ready and again after every error. Each run rebuilds the id list
	/// and starts a new GetIapsRoutine.
	/// </summary>
	private void RequestIaps()
	{
		//COLLECT
		var iapNames = new List<string>();
		for(var i = 0; i < StoreItems.Count; i++)
		{
			var currentItem = StoreItems[i];
			if(isIap(currentItem))
			{
				var providerId = GetProvidersId(currentItem);
				// GetProvidersId returns string.Empty when the item has an id only for the other
				// platform, for example an item with just a googleId while the provider is Apple.
				if(providerId != string.Empty)
					iapNames.Add(providerId);
			}
		}

		StartCoroutine(GetIapsRoutine(iapNames.ToArray()));
	}
	
	public void RestorePurchases()
	{
		iapManager.RestorePurchases();
	}

	/// <summary>
	/// Never null: while products are loading it returns a fresh empty list, and afterwards the
	/// stored list itself, so callers share that instance.
	/// </summary>
	public List<IAPObject> IAPitems
	{
		get
		{
			if(inAppPurchases != null)
				return inAppPurchases; 
			return new List<IAPObject>();
		}
	}

	public List<StoreItem> LocalItems
	{
		get
		{
			// These are items with no usable Apple or Google id, which can only be bought with
			// in-game currency. FindAll builds a new list on every access.
			var items = StoreItems.FindAll(item => !isIap(item));

			if(items != null)
				return items; 
			return new List<StoreItem>();
		}
	}

	void OnIOSRestoreComplete()
	{
		if(OnRestoreComplete != null)
			OnRestoreComplete();
	}

	/// <summary>
	/// Translates platform product ids into local ids slot by slot; an id that matches no store
	/// item's googleId becomes null in the same slot. Nothing is raised for a null or empty array.
	/// </summary>
	void HandleFailedPurchasesConsumed (string[] productIDs)
	{
		if(productIDs == null || productIDs.Length == 0)
			return;

		if(OnFailedPurchasesConsumed != null)
		{
			string[] localItemIDs = new string[productIDs.Length];

			for(int id = 0; id < productIDs.Length; id ++)
			{
				localItemIDs[id] = GetLocalIDByProductID(productIDs[id]);
			}

			OnFailedPurchasesConsumed(localItemIDs);
		}
	}

	void OnReady()
	{
		// The handler removes itself first, so a repeated ready signal does not start another
		// product request.
		iapManager.OnReady -= OnReady;
		RequestIaps();
	}

	/// <summary>
	/// Common end point for platform purchases and for in-game buys made through Buy. Platform ids
	/// are matched against the active provider's id field, while a Local transaction already
	/// carries the local id. Only platform purchases that match a store item get an IAPObject and a
	/// real-money analytics event; for every other purchase iapObj stays null.
	/// </summary>
	void OnPurchase(StoreTransactionData transactionData)
    {
        //Find localized item
        StoreItem storeItem = null;
		IAPObject iapObj = null;
		string localID = string.Empty;

		switch(transactionData.provider)
		{
		case StoreProvider.Apple:
			storeItem = StoreItems.Find (item => item.appleId == transactionData.productId);
			break;
		case StoreProvider.Google:
			storeItem = StoreItems.Find (item => item.googleId == transactionData.productId);
			break;
		case StoreProvider.Local:
			// If the product ID is not in a storeItem, then it is a local item
			localID = transactionData.productId;
			break;
		}

        if (storeItem != null)
        {
			localID = storeItem.localId;
			// This requires the product list to be loaded, because inAppPurchases is null until
			// OnIapsLoaded runs.
			iapObj = inAppPurchases.Find(item => item.productId == transactionData.productId);

            //the OnPurchase method of Analytics
            AEMiscellaneousItem miscItem = AMCore.Instance.store.library.GetAssetByStoreId(storeItem.localId) as AEMiscellaneousItem;    
            // The as cast yields null when the library asset for this local id is not an
            // AEMiscellaneousItem, and that null is passed on to analytics.
            Analytics.DoRealMoneyTransaction(storeItem, miscItem, transactionData);
        }

		BoughtItems.Add(localID);

		if(OnPurchaseCompleet != null) 
		{
			Log.Do(DebugPriority.High,"On purchase compleet");
			// Listeners receive the local id and, for a matched platform purchase, its IAPObject;
			// in-game buys pass null.
			OnPurchaseCompleet(localID, iapObj);
		}
		else
			Log.DoWarning(DebugPriority.Mid,"No listerners to complete purchase");
    }

	/// <summary>
	/// Tags each product with the localId of the first store item whose id for the active provider
	/// matches. A product with id "gems_1" on Google, for example, takes the localId of the item
	/// whose googleId is "gems_1". Products with no match keep whatever localId they already had.
	/// </summary>
	void OnIapsLoaded(List<IAPObject> allItems)
	{
		var items = "";
		// Assigning this field ends the polling loop in GetIapsRoutine at its next check.
		inAppPurchases = allItems;

		for(int i = 0; i < inAppPurchases.Count; i++)
		{
			items += inAppPurchases[i].productId + "\n";
			for(var j = 0; j < StoreItems.Count; j++)
			{
				if ((iapManager.Provider == StoreProvider.Apple && inAppPurchases[i].productId == StoreItems[j].appleId) ||
				    (iapManager.Provider == StoreProvider.Google && inAppPurchases[i].productId == StoreItems[j].googleId))
				{
					inAppPurchases[i].localId = StoreItems[j].localId;
					break;
				}
			}
		}

		if(OnIapsReceived != null)
			OnIapsReceived(inAppPurchases);
    }

    void onError(ErrorReasons reason, String returnedData)
    {
		// Each error restarts the product request before listeners hear about it. The new routine
		// clears inAppPurchases at once, so IAPitems stays empty until the list loads again.
		RequestIaps();

		if(OnPurchaseError != null)
			OnPurchaseError(reason, returnedData);
    }

	/// <summary>
	/// This only plays the money sound and raises OnSellCompleet; it changes no currency itself.
	/// </summary>
	public void Sell(string localId, int amount = 1)
	{
		DalneRix.Instance.simpleAudioManager.Play(AudioComponentType.SFX,"MoneyAdded",1,false,0,1,false);

		if(OnSellCompleet != null)
			OnSellCompleet(localId, amount);
	}

    /// <summary>
    /// Routes on OnlyAvailableAsIAP: real-money items go to the platform, whose result comes back
    /// later through OnPurchase. Every other item completes at once as a Local transaction. Buy
    /// does not check or deduct currency; BuyOrShowPopup runs the check before calling it.
    /// </summary>
    public void Buy(AEStoreItem storeItem)
    {
        StoreItem localStoreItem = StoreItems.Find(item => item.localId == storeItem.Storeid);

        // An id missing from StoreItems still produces a purchase, using a temporary StoreItem
        // that carries only the local id.
        if (localStoreItem == null)
        {
            localStoreItem = new StoreItem();
            localStoreItem.localId = storeItem.Storeid;

            Log.Do(DebugPriority.Mid, "[StoreManager] Buy(" + storeItem.Storeid + ") - Item could not be found, created new storeItem!?");
        }

        if (storeItem.OnlyAvailableAsIAP)
        {
            Log.Do(DebugPriority.High, "[StoreManager] Buy(" + storeItem.Storeid + ") for real money.");
            iapManager.BuyItem(localStoreItem);
        }
        else
        {
            Log.Do(DebugPriority.High, "[StoreManager] Buy(" + storeItem.Storeid + ") for in-game currency.");

            StoreTransactionData transactionData = new StoreTransactionData(localStoreItem.localId);
            transactionData.provider = StoreProvider.Local;
            OnPurchase(transactionData);
        }
    }

    /// <summary>
    /// Buy with hard currency, or now also with soft currency.
    /// If not enough currency it opens goToShopPopup or restockCurrencyPopup.
    /// It also givea the callback on a successful buy/upgrade, which might need to be delayed because of the popups.
    /// </summary>
    /// <param name="storeItem">Store item.</param>
    /// <param name="succesfullyBoughtCallback">Succesfully bought callback.</param>
    public void BuyOrShowPopup(AEStoreItem storeItem, Action succesfullyBoughtCallback)
    {
        //CHECK TO SEE IF WE HAVE ENOUGH
        if (HasEnoughCurrencyToBuy(storeItem))
        {
            //LOG ANALYTICS
            if (storeItem.OnlyAvailableForHardCurrency)
            {
                Analytics.DoHardCurrencyTransaction(storeItem);
            }
            else //only soft currency
            {
                Analytics.DoSoftCurrencyPurchase(storeItem);
            }

            //START BUYING
            Buy(storeItem);
            // This runs right after Buy returns, so for an in-game item OnPurchase has already
            // fired.
            succesfullyBoughtCallback();

            return;
        }


        //SHOW POPUP
        if(storeItem.OnlyAvailableForHardCurrency)
        {            
            // When hard currency is short, the popup offers only the way to the special shop and
            // never calls succesfullyBoughtCallback.
            moreCurrencyNeededPopup = GoToShopPopup.Create
                (
                    () => //on buy action
                    {
#pragma warning disable CS0618 // Type or member is obsolete
                        AMCore.Instance.UI.SpecialShopView.Show();
#pragma warning restore CS0618 // Type or member is obsolete
                        moreCurrencyNeededPopup.Close(true);
                    },
                    () => //on cancel action
                    { 
                        moreCurrencyNeededPopup.Close(true);
                    }
                );
            Popup.Show(moreCurrencyNeededPopup);
        }
        else //pronbably a soft currency storeItem
        {
            ShowRestockCurrencyPopup(storeItem, succesfullyBoughtCallback);
        }
    }

    /// <summary>
    /// Shows the restock currency popup for the specified storeItem.
    /// </summary>
    /// <param name="storeItem">Store item.</param>
    /// <param name="succesfullyBoughtCallback">Succesfully bought callback.</param>
    private void ShowRestockCurrencyPopup(AEStoreItem storeItem, Action succesfullyBoughtCallback)
    {
        //CALCULATE AMOUNTS NEEDED
        int softCurrencyNeeded =  Math.Abs(AMCore.Instance.inventoryData.SoftCurrency - storeItem.SoftCurrencyPrice);
        // Abs turns balance minus price into the missing amount, since this runs only when the
        // balance is short. Ceiling rounds the hard cost up: with 120 owned, a price of 500 and a
        // ratio of 100, that gives 380 soft, and 380 / 100.0 = 3.8 rounds up to 4 hard.
        int hardCurrencyNeeded = (int)Math.Ceiling(softCurrencyNeeded / AMCore.Instance.settings.financial.SoftForHardCurrencyRatio);

        //OPEN POPUP
        moreCurrencyNeededPopup = RestockPopup.Create(
              softCurrencyNeeded,
              hardCurrencyNeeded,
              () => //on buy action
              {
                  // The hard balance is checked when the player confirms, not when the popup
                  // opens. On success, the hard amount is removed and softCurrencyNeeded is passed
                  // to ChangeSoftCurrency before Buy; then the popup closes, the callback fires
                  // and analytics are logged.
                  if (hardCurrencyNeeded <= AMCore.Instance.inventoryData.HardCurrency)
                  {
                      AMCore.Instance.inventoryData.RemoveHardCurrency(hardCurrencyNeeded); 
                      AMCore.Instance.inventoryData.ChangeSoftCurrency(softCurrencyNeeded, true, ChangeSoftCurrencyType.generic, (int)UnlockableFloorType.SpecialShop);

                      Buy(storeItem);
                      moreCurrencyNeededPopup.Close(true);
                      succesfullyBoughtCallback();

                      Analytics.DoCombinedCurrencyTransaction(softCurrencyNeeded, hardCurrencyNeeded, storeItem);
                  }
                  else
                  {
                      // If hard currency is also short, the restock popup is replaced by the shop
                      // popup, and the purchase callback is not called on this path.
                      moreCurrencyNeededPopup.Close(true);
                      moreCurrencyNeededPopup = GoToShopPopup.Create
                        (
                            () => //on buy action
                            {
#pragma warning disable CS0618 // Type or member is obsolete
                                AMCore.Instance.UI.SpecialShopView.Show(); 
#pragma warning restore CS0618 // Type or member is obsolete
                                moreCurrencyNeededPopup.Close(true);
                            },
                            () => //on cancel action
                            { 
                                moreCurrencyNeededPopup.Close(true);
                            }
                        );
                      Popup.Show(moreCurrencyNeededPopup);
                  }
              },
              () => //on cancel action
              {
                  moreCurrencyNeededPopup.Close(true);
              }
         );

        Popup.Show(moreCurrencyNeededPopup);
    }

    /// <summary>
    /// Convenience method which checks if the player has enough soft or hard currency for the specified item.
    /// </summary>
    /// <returns><c>true</c>, if enough currency to buy was hased, <c>false</c> otherwise.</returns>
    /// <param name="storeId">Store identifier.</param>
    public bool HasEnoughCurrencyToBuy(string storeId)
    {
        AEStoreItem item = AMCore.Instance.store.library.GetAssetByStoreId(storeId);

        // An unknown store id counts as unaffordable instead of throwing.
        if (item == null)
        {
            Log.Do(DebugPriority.Mid,"[StoreManager] HasEnoughCurrencyToBuy - Couldn't find item ("+ storeId +"), returning false.");
            return false;
        }

        return HasEnoughCurrencyToBuy(item);
    }

    /// <summary>
    /// Determines whether this instance has enough currency to buy the specified item.
    /// </summary>
    /// <returns><c>true</c> if this instance has enough currency to buy the specified item; otherwise, <c>false</c>.</returns>
    /// <param name="item">Store item.</param>
    public bool HasEnoughCurrencyToBuy(AEStoreItem item)
    {
        bool hasEnoughCurrency = false;

        if (AMCore.Instance == null || AMCore.Instance.inventoryData == null)
        {
            Log.Do(DebugPriority.Mid,"[StoreManager] HasEnoughCurrencyToBuy - inventoryData is null, returning false.");
            return hasEnoughCurrency;
        }

        // Only one currency is compared, chosen by OnlyAvailableForHardCurrency, and soft-priced
        // items never look at the hard balance. A balance equal to the price counts as enough, so
        // 500 against 500 returns true.
        if (item.OnlyAvailableForHardCurrency) 
        {
            if ( AMCore.Instance.inventoryData.HardCurrency >= item.HardCurrencyPrice)
            {
                hasEnoughCurrency = true;
            }
        } 
        else
        {
            if ( AMCore.Instance.inventoryData.SoftCurrency >= item.SoftCurrencyPrice)
            {
                hasEnoughCurrency = true;
            }
        }

        return hasEnoughCurrency;
    }

    /// <summary>
    /// Compares against SoftCurrencySalePrice instead of SoftCurrencyPrice, and ignores the
    /// hard-currency flag that HasEnoughCurrencyToBuy uses.
    /// </summary>
    public bool HasEnoughCoinsForSale(AEStoreItem item)
    {
        bool hasEnoughCurrency = false;

        if (AMCore.Instance == null || AMCore.Instance.inventoryData == null)
        {
            Log.Do(DebugPriority.Mid,"[StoreManager] HasEnoughCoinsForSale - inventoryData is null, returning false.");
            return hasEnoughCurrency;
        }

        if ( AMCore.Instance.inventoryData.SoftCurrency >= item.SoftCurrencySalePrice)
        {
            hasEnoughCurrency = true;
        }

        return hasEnoughCurrency;
    }


	/// <summary>
	/// Matches only googleId, so an Apple product id resolves to null. It also returns null for
	/// empty input or an empty StoreItems list.
	/// </summary>
	public string GetLocalIDByProductID(string productID)
	{
		if(string.IsNullOrEmpty(productID))
			return null;

		if(StoreItems == null || StoreItems.Count == 0)
			return null;

		var localItem = StoreItems.Find(item => item.googleId == productID);

		return localItem == null ? null : localItem.localId;
	}

	/// <summary>
	/// Null, empty and a single space all count as no id. An id for either platform makes the item
	/// an IAP, whatever the active provider is.
	/// </summary>
	public bool isIap(StoreItem item)
	{
		return (!string.IsNullOrEmpty(item.appleId) && item.appleId != " ") || (!string.IsNullOrEmpty(item.googleId) && item.googleId != " ");
	}

	/// <summary>
	/// Uses the same rule for a missing id as isIap, but checks only the active provider's field.
	/// </summary>
	string GetProvidersId(StoreItem currentItem)
	{
		if(iapManager.Provider == StoreProvider.Apple && !string.IsNullOrEmpty(currentItem.appleId) && currentItem.appleId != " ")
			return currentItem.appleId;
		if(iapManager.Provider == StoreProvider.Google && !string.IsNullOrEmpty(currentItem.googleId) && currentItem.googleId != " ")
			return currentItem.googleId;
		return string.Empty;
	}

	/// <summary>
	/// Clears inAppPurchases, then loops: it requests products only when the network is reachable,
	/// waits 30 seconds and checks whether OnIapsLoaded has filled the list. There is no retry
	/// limit, and count is only logged.
	/// </summary>
	IEnumerator GetIapsRoutine(string[] iapNames)
	{
		var waitToTryAgain = 30;
		var count = 0;

		inAppPurchases = null;

		while(inAppPurchases == null)
		{
			Log.Do(DebugPriority.High,"No IAPs yet. Count is " + count);
			count++;
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				Log.Do(DebugPriority.High,"Request IAPs");
				iapManager.GetIaps(iapNames);
			}
			else
				Log.DoWarning(DebugPriority.Mid,"No internet connection. Try again in " + waitToTryAgain + " seconds");
			
			yield return new WaitForSeconds(waitToTryAgain);
		}
	}

	/// <summary>
	/// Editor context-menu action that deletes items lacking both ids. It walks backwards so
	/// RemoveAt doesn't shift entries not yet visited. Unlike isIap, it treats an id of a single
	/// space as present.
	/// </summary>
	[ContextMenu ("Remove items without appleID or googleID")]
	private void RemoveNonAppleGoogleIDs()
	{
		AMCore.SetDirty();

		// Remove empty IAP items
		for (int i = StoreItems.Count - 1; i > -1; i--)
		{
			if (string.IsNullOrEmpty(StoreItems[i].appleId) && string.IsNullOrEmpty(StoreItems[i].googleId) )
			{
				StoreItems.RemoveAt(i);
			}
		}
	}
}

/// <summary>
/// Data holder for a store button's id, label, colour and icon; the icon argument is optional.
/// </summary>
public class StoreButtonInfo
{
	public string nameId;
	public string text;
	public Color  colorOfButton;
	public string iconUrl;

	public StoreButtonInfo(string name, string content, Color color, string icon = "")
	{
		nameId = name;
		text = content;
		colorOfButton = color;
		iconUrl = icon;		
	}
}
