/*
 * Tracks what the player owns and how much currency they hold, and applies store events to that
 * state. Purchases, sales and leftover failed purchases arrive through store events subscribed in
 * Start. Each is looked up in the store library by local ID and routed by item type to add or
 * remove methods. These edit the string lists of owned keys or the Owned flag on world airports,
 * then raise OnItemAdded or OnItemRemoved. Currency changes go through ChangeSoftCurrency,
 * AddHardCurrency and RemoveHardCurrency, which refuse int wraparound, feed the income and expense
 * histories and raise change events. AirplanesQueue and PassengersQueue are separate
 * duplicate-free lists that cache a summed value behind a dirty flag.
 */
using UnityEngine;
using System.Collections;
using JalteVex.Garvavik;
using System.Collections.Generic;
using System.Linq;
using BRAROZA;


[System.Serializable]
public class InventoryData : MonoBehaviour
{
    /// <summary>
    /// Persisted flag; setting it to true only adds a low-priority log line, and reading or
    /// clearing it has no other effect.
    /// </summary>
    [Savable][SerializeField] private bool _isCheater;
    public bool IsCheater
    {
        get
        {
            return this._isCheater;
        }
        set
        {
            if (value)
            {
                Log.Do(DebugPriority.Low, "CHEATER (developer) DETECTED!");
            }
            this._isCheater = value;
        }
    }

    #region Currency

    /// <summary>
    /// Balance held as SafeInt; reads go through GetValue, and within this class it is only written
    /// by ChangeSoftCurrency.
    /// </summary>
    [Savable][SerializeField] private SafeInt softCurrency = new SafeInt(0);
    public int SoftCurrency { get { return softCurrency.GetValue(); } }
    /// <summary>
    /// Thousands-grouped text with no decimals, e.g. 1234567 becomes "1,234,567" with the current
    /// culture's group separator.
    /// </summary>
    public string SoftCurrencyString { get { return string.Format("{0:#,##0}", softCurrency.GetValue()); } }

    [Savable][SerializeField] private SafeInt hardCurrency = new SafeInt(0);
    public int HardCurrency { get { return hardCurrency.GetValue(); } }

    /// <summary>
    /// Running total of hard currency added with isBought set; RemoveHardCurrency leaves it
    /// untouched.
    /// </summary>
    [Savable][SerializeField] private SafeInt boughtHardCurrency = new SafeInt(0);
    public int BoughtHardCurrency { get { return boughtHardCurrency.GetValue(); } }

    public string HardCurrencyString { get { return string.Format("{0:#,##0}", HardCurrency); } }

    #endregion


    #region Objects

    [Savable] public long LatestAirplaneSaleTimestamp;
    [Savable] public long LatestHardCurrencySaleTimestamp;
    
    /// <summary>
    /// One entry per owned airplane, so the same key repeats once per copy; counts come from
    /// counting matching entries rather than from a quantity field.
    /// </summary>
    [Savable][SerializeField] private List<string> airplanes = new List<string>();
    public List<string> Airplanes { get { return this.airplanes; } }

    
    /// <summary>
    /// Same one-entry-per-copy layout as the airplane list, keyed by building store ID.
    /// </summary>
    [ Savable] [ SerializeField ] private List< string > buildings = new List< string >();
    public List< string > Buildings { get { return this.buildings; } }


    /// <summary>
    /// Store IDs of miscellaneous items; HandleMiscellaneous takes one matching entry out after
    /// applying a package.
    /// </summary>
    [Savable] [SerializeField] private List< string > miscellaneous = new List< string >();
    public List< string > Miscellaneous { get { return this.miscellaneous; } }


    /// <summary>
    /// A fix for the "so much stuff is saved in the quicksave file" problem!
    /// Make sure NOT to play around whit the "BigSaveFile" list or it will most likely blow up at your face!
    /// </summary>
    [Savable][SerializeField] public List<string> BigSaveFile = new List<string>();

    #endregion

    #region records

    [Savable] public bool HasUnlockedBonusObjectiveReward;

    #endregion


    #region Tutorial

    [Savable][SerializeField] public List<string> ShownTutorials = new List<string>();

    [Savable][SerializeField] public bool HasFinishedTutorial;

    #endregion


    #region events

    /// <summary>
    /// Receives the signed change: the positive value from AddHardCurrency and the negated value
    /// from RemoveHardCurrency.
    /// </summary>
    public HardCurrencyEvent OnHardCurrencyChanged;
    public InventoryEvent OnSoftCurrencyChanged;

    /// <summary>
    /// Both item events pass the item type, its key and how many copies changed; the add methods
    /// always report 1 per call.
    /// </summary>
    public InventoryChangedEvent OnItemAdded;
    public InventoryChangedEvent OnItemRemoved;

    #endregion

    #region History

    /// <summary>
    /// Filled by ChangeSoftCurrency: positive changes go to income, and the absolute value of
    /// negative ones goes to expenses.
    /// </summary>
    public FieldHistory globalIncomeHistory = new FieldHistory(FieldHistory.AbsoluteHistoryCountCap);
    public FieldHistory globalExpenseHistory = new FieldHistory(FieldHistory.AbsoluteHistoryCountCap);

    #endregion

    /// <summary>
    /// Subscribes to the shared store manager; OnDestroy removes the same four handlers, so the two
    /// lists must be kept in step when a handler is added.
    /// </summary>
    private void Start()
    {
        AMCore.Instance.store.manager.OnPurchaseCompleet += this.OnPurchaseCompleet;
        AMCore.Instance.store.manager.OnSellCompleet += this.onSellCompleet;
        AMCore.Instance.store.manager.OnRestoreComplete += this.OnRestoreComplete;
        AMCore.Instance.store.manager.OnFailedPurchasesConsumed += this.OnFailedPurchasesConsumed;
    }

    // The store outlives the game scene: a destroyed inventory must stop taking its purchases.
    private void OnDestroy()
    {
        AMCore.Instance.store.manager.OnPurchaseCompleet -= this.OnPurchaseCompleet;
        AMCore.Instance.store.manager.OnSellCompleet -= this.onSellCompleet;
        AMCore.Instance.store.manager.OnRestoreComplete -= this.OnRestoreComplete;
        AMCore.Instance.store.manager.OnFailedPurchasesConsumed -= this.OnFailedPurchasesConsumed;
    }


    /// <summary>
    /// Drops the inventory lists and both histories; any later method that touches them will hit
    /// null, so this must be the last call made on the object.
    /// </summary>
    public void Dispose()
    {
        this.airplanes = null;
        this.buildings = null;
        this.miscellaneous = null;
        this.globalIncomeHistory = null;
        this.globalExpenseHistory = null;

    }

    /// <summary>
    /// Stores the IDs and grants them at once if the world populator has completed; otherwise
    /// granting waits for OnWorldPopulated, since airport grants look up airports in the world
    /// data.
    /// </summary>
    private void OnFailedPurchasesConsumed(string[] localIDS)
        {
        Log.Do (DebugPriority.Medium, "OnFailedPurchasesConsumed: We have arrived! Yeah: " + localIDS.Length);
        this.unconsumedLocalIDS = localIDS;

        if (AMCore.Instance.worldPopulator.IsComplete) {
            this.HandleFailedPurchases ();
            }
        else {
            AMCore.Instance.worldPopulator.OnWorldPopulated += this.OnWorldPopulated;
            }
        }

    /// <summary>
    /// Pending IDs from the latest OnFailedPurchasesConsumed call; a second call before granting
    /// replaces the earlier array.
    /// </summary>
    private string[] unconsumedLocalIDS = null;
    /// <summary>
    /// One-shot handler: it unsubscribes itself before granting, so a later world population does
    /// not grant the same purchases again.
    /// </summary>
    private void OnWorldPopulated (object sender)
        {
        AMCore.Instance.worldPopulator.OnWorldPopulated -= this.OnWorldPopulated;
        this.HandleFailedPurchases ();
        }

    /// <summary>
    /// Outside the world layer this only logs an error, and granting still continues.
    /// </summary>
    private void HandleFailedPurchases ()
        {
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world) {
            Log.DoError (DebugPriority.DescriptiveError, "HandleFailedPurchases ERROR: We are not in the 'World-layer! Restore airports may break!'");
            }

        // Each stored ID is granted in full through GrandIAPItems, then the array is cleared so a
        // repeated call cannot grant the same IDs twice.
        if (this.unconsumedLocalIDS != null && this.unconsumedLocalIDS.Length > 0) {
            foreach (var localID in this.unconsumedLocalIDS) {
                this.GrandIAPItems (localID);
                }
            }
        
        this.unconsumedLocalIDS = null;

        }

    #region callbacks

    /// <summary>
    /// Sold items are looked up by local ID, and an ID missing from the library is ignored.
    /// Airports always remove one regardless of amount. Miscellaneous items are removed with no
    /// payout and no analytics call.
    /// </summary>
    private void onSellCompleet(string localId, int amount)
	{
		var item = AMCore.Instance.store.library[localId];

		if (item == null)
            return;

		switch (item.Itemtype)
		{
			case(AEStoreItemType.Airports):
				this.RemoveAirport (item.Storeid, true);
				Analytics.DoSoftCurrencySale(item);
				break;

			case(AEStoreItemType.Airplanes):
				this.RemoveAirplane (item, true, amount);
				Analytics.DoSoftCurrencySale(item);
				break;

			case(AEStoreItemType.Buildings):
				this.RemoveBuilding (item, true, amount);
				Analytics.DoSoftCurrencySale(item);
				break;

			case(AEStoreItemType.Miscellaneous):
				this.RemoveMiscellaneous (item, amount);
				break;
		}
	}

    /// <summary>
    /// Grants a bought item and then, for in-game purchases, charges its price. An IAP airplane is
    /// added IAPAmount times, e.g. IAPAmount 3 adds three copies and three OnItemAdded events,
    /// while an in-game purchase adds one. Score points are given once per purchase, not per copy.
    /// </summary>
    private void OnPurchaseCompleet (string localId, IAPObject iap)
	{
        var storeItem = AMCore.Instance.store.library[localId];
        bool isIAP = (iap != null);

        if (storeItem != null)
		{
			switch (storeItem.Itemtype)
			{
				case(AEStoreItemType.Miscellaneous):
                    this.HandleMiscellaneous (storeItem);
					break;

			    case(AEStoreItemType.Airplanes):
                        if (isIAP) {
                            for (int i = 0; i < storeItem.IAPAmount; i++) {
                                this.AddAirplane (storeItem.Storeid);
                                }
                            }
                        else {
                            this.AddAirplane (storeItem.Storeid);
                            }
                    ScoreManager.Instance.addPoints ("airplanes_bought");
                    break;

			    case(AEStoreItemType.Airports):
                    this.AddAirport (storeItem.Storeid);
                    ScoreManager.Instance.addPoints ("airports_bought");
                    break;

	    		case(AEStoreItemType.Buildings):
                    this.AddBuilding (storeItem.Storeid);
                    ScoreManager.Instance.addPoints ("buildings_bought");
                    break;

				case(AEStoreItemType.Template):
			        this.HandleBuyTemplate(localId);
				break;

			}

            // Price is taken only for non-IAP purchases of items not restricted to IAP.
            // Hard-currency items deduct HardCurrencyPrice; all others spend SoftCurrencyPrice
            // through ChangeSoftCurrency, which records it as an expense. This runs after the
            // switch, so it also applies to templates and miscellaneous packs.
            if (!storeItem.OnlyAvailableAsIAP && !isIAP) {
                if (storeItem.OnlyAvailableForHardCurrency)
                    this.RemoveHardCurrency(storeItem.HardCurrencyPrice);
                else {
                    
                    this.ChangeSoftCurrency(-storeItem.SoftCurrencyPrice, true, ChangeSoftCurrencyType.generic);
                    }
                }
		}
	}



    /// <summary>
    /// Grants a real-money item by local ID outside the normal purchase event. Non-template items
    /// go through ItemBought IAPAmount times, each with its own score points, and the resume save
    /// is then written to storage. Templates go once through HandleBuyTemplate, without that save.
    /// </summary>
    public void GrandIAPItems(string localId)
        {
        var item = AMCore.Instance.store.library[localId];

        if (item.Itemtype != AEStoreItemType.Template) {
            for (int i = 0; i < item.IAPAmount; i++) {
                this.ItemBought (item);
                }

            DalneRix.Instance.saveGameManager.SaveGameToStorage (SaveGameManager.SavePackageKey_Resume, "Auto", true);
            }
        else {
            this.HandleBuyTemplate(localId);
            }
        }

    /// <summary>
    /// Same per-type routing as OnPurchaseCompleet, but for a single copy and with no price
    /// deduction; template items match no case and have no effect.
    /// </summary>
    private void ItemBought(AEStoreItem storeItem)
	{
		switch(storeItem.Itemtype)
		{
			case (AEStoreItemType.Airplanes):
                this.AddAirplane(storeItem.Storeid);
                ScoreManager.Instance.addPoints("airplanes_bought");
                break;

			case (AEStoreItemType.Airports):
                this.AddAirport(storeItem.Storeid);
                ScoreManager.Instance.addPoints("airports_bought");
                break;

		    case (AEStoreItemType.Buildings):
                this.AddBuilding(storeItem.Storeid);
                ScoreManager.Instance.addPoints("buildings_bought");
                break;
		    case (AEStoreItemType.Miscellaneous):
                this.HandleMiscellaneous(storeItem);
                break;
		}
	}


    /// <summary>
    /// Stores in PlayerPrefs which airport the next template purchase upgrades; HandleBuyTemplate
    /// reads this key, so it must be set before the template purchase completes.
    /// </summary>
    public void SetUpgradableAirport(string AirportKEY)
    {
        Log.Do(DebugPriority.Medium, "SetUpgradableAirport: " + AirportKEY);
        PlayerPrefs.SetString("UpgradableAirport", AirportKEY);

    }


    /// <summary>
    /// Applies an airport template to the airport chosen through SetUpgradableAirport. It stops
    /// with an error log if the stored key is missing or empty, if the local ID names no template,
    /// or if no world airport has that key.
    /// </summary>
    public void HandleBuyTemplate(string localId)
    {

        Log.Do(DebugPriority.Medium, "HandleBuyTemplate: " + localId);

        var key = PlayerPrefs.GetString("UpgradableAirport", null);
        if (string.IsNullOrEmpty(key))
        {
            Log.DoError(DebugPriority.DescriptiveError, "HandleBuyTemplate ERROR! 'UpgradableAirport'not found in playerprefs!");
            return;
        }


        var template = AMCore.Instance.store.library.GetAiportTemplateByID(localId);
        if (template == null)
        {
            Log.DoError(DebugPriority.DescriptiveError, "HandleBuyTemplate ERROR! Template not found!");
            return;
        }

        var airport = AMCore.Instance.worldData.airports.Find((AirportWO item) => (item.Key == key));
        if (airport != null)
        {

            // The upgrade runs first; then AddAirport on the shared inventory marks the airport
            // owned and raises OnItemAdded for it.
            AMCore.Instance.store.templateHelper.UpgradeAirportByTemplate(template, airport, 2.0f);
            AMCore.Instance.inventoryData.AddAirport(airport);

            

        }
        else
        {
            Log.DoError(DebugPriority.DescriptiveError, "HandleBuyTemplate ERROR! airport with key " + key + " could not be found!");
        }


    }

    /// <summary>
    /// Editor context-menu action; logs both history sizes before emptying them.
    /// </summary>
    [ContextMenu("Clear field history!")]
    public void ClearFieldHistories()
    {
        Log.Do(DebugPriority.Medium, "sizes: " + this.globalExpenseHistory.Count + ", " + this.globalIncomeHistory.Count);
        this.globalExpenseHistory.Clear();
        this.globalIncomeHistory.Clear();

    }

    private void OnRestoreComplete()
    {
    }
    #endregion


    /// <summary>
    /// Counts owned copies of a key within one item type. Airports are answered from the world
    /// airport list: 1 if an owned airport has the key, else 0. Types not in the switch keep the
    /// empty list and return 0.
    /// </summary>
    public int GetAmountForKey(string key, AEStoreItemType type)
    {
        int amount = 0;

        List<string> query = new List<string>();

        switch (type)
        {
            case AEStoreItemType.Airplanes:
                query = this.airplanes;
                break;
            case AEStoreItemType.Buildings:
                query = this.buildings;
                break;
            case AEStoreItemType.Miscellaneous:
                query = this.miscellaneous;
                break;
            case AEStoreItemType.Airports:
                var airportWO = AMCore.Instance.worldData.airports.Find((AirportWO item) => (item.Key == key && item.Owned));
                if (airportWO != null) return 1;
                return 0;
        }

        // Example: airplanes ["A","B","A"] with key "A" returns 2.
        amount = query.FindAll((string item) => (item == key)).Count;
        return amount;
    }


    //Warning: Cant get airplanes without knowing which airport, airport size is considered!
    //Thus it should only be used for buildings and miscelaneous
    public int GetAmountForKey(string key)

    {
        // Lists are searched in order: airplanes, buildings, miscellaneous, then owned airports,
        // and the first non-zero count wins. A key held in both airplanes and buildings reports
        // only the airplane count.
        List<string> query = this.airplanes.FindAll((string item) => (item == key));
        if (query.Count > 0) return query.Count;

        query = this.buildings.FindAll((string item) => (item == key));
        if (query.Count > 0) return query.Count;

        query = this.miscellaneous.FindAll((string item) => (item == key));
        if (query.Count > 0) return query.Count;

        var airportWO = AMCore.Instance.worldData.airports.Find((AirportWO item) => (item.Key == key && item.Owned));
        if (airportWO != null) return 1;

        return 0;
    }


    #region Item Changed

    /// <summary>
    /// Airport ownership is not a list entry but the Owned flag on the world airport object; a key
    /// with no world airport gives null, which the overload below ignores.
    /// </summary>
    public void AddAirport(string key)
    {
        this.AddAirport(AMCore.Instance.worldData.airports.Find((AirportWO item) => (item.Key == key)));
    }

    /// <summary>
    /// Sets Owned and raises OnItemAdded with count 1, even when the airport was already owned.
    /// </summary>
    public void AddAirport(AirportWO airport)
    {
        if (airport == null) return;

        if (!airport.Owned) airport.Owned = true;

        if (OnItemAdded != null)
            this.OnItemAdded(AEStoreItemType.Airports, airport.Key, 1);
    }

    public void RemoveAirport(string key, bool sell)
    {
        this.RemoveAirport(AMCore.Instance.worldData.airports.Find((AirportWO item) => (item.Key == key)), sell);
    }

    /// <summary>
    /// Payout happens only when selling an owned airport. The sell price comes from PriceHelper,
    /// using the airport price truncated to int; it is taken off the current objective's
    /// CreditsSpend and added to soft currency as recorded income. SellAirport and OnItemRemoved
    /// run whether or not sell is set.
    /// </summary>
    public void RemoveAirport(AirportWO airport, bool sell)
    {
        if (airport == null) return;

        if (sell && airport.Owned)
        {
            var sellAmount = PriceHelper.GetSellPrice(AEStoreItemType.Airports, (int)airport.Price, 1);
            // remove objective progress
		    AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend -= sellAmount;
            this.ChangeSoftCurrency(sellAmount);
        }

        AMCore.Instance.controllers.airports.SellAirport(airport);

        if (OnItemRemoved != null)
            this.OnItemRemoved(AEStoreItemType.Airports, airport.Key, 1);
    }

    //Building
    public void AddBuilding(AirportEntityType type)
    {
        this.AddBuilding(type.ToString());
    }

    public void AddBuilding(string Key)
    {
        this.Buildings.Add(Key);

        if (OnItemAdded != null)
            this.OnItemAdded(AEStoreItemType.Buildings, Key, 1);
    }

    public void RemoveBuilding(string Key, bool sell, int amount = 1)
    {
        // Resolves the key to its library entry; an unknown key gives null, which the overload
        // logs and ignores.
        this.RemoveBuilding(AMCore.Instance.store.library.Buildings.Find((AEStoreItem item) => (item.Storeid == Key)), sell, amount);
    }

    /// <summary>
    /// Removes up to amount copies, one first-occurrence removal per pass. When the list runs out,
    /// amount is cut to the number removed. Example: two owned copies and amount 3 remove two,
    /// warn, then pay and report for 2. Zero removed means no payout and no event.
    /// </summary>
    public void RemoveBuilding(AEStoreItem storeItem, bool sell, int amount = 1)
    {
        if(storeItem == null)
        {
            Log.DoWarning(DebugPriority.Low, "RemoveBuilding Error. Item is null!");
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            if (this.Buildings.Contains(storeItem.Storeid))
            {
                this.Buildings.Remove(storeItem.Storeid);
            }
            else  // if something went wrong, update amount
            {
                Log.DoWarning(DebugPriority.Low, "RemoveBuilding Error. trying to remove " + amount + ", only " + i + " available");
                amount = i;
                break;
            }
        }

        if (amount > 0) // only sell or notify listeners if actually removed something
        {
            if (sell)
            {
                // The sell price is computed from the library soft price for the whole removed
                // count; the same sum is deducted from the current objective's CreditsSpend before
                // being credited.
                var sellAmount = PriceHelper.GetSellPrice(AEStoreItemType.Buildings, storeItem.SoftCurrencyPrice, amount);
                // remove objective progress
                AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend -= sellAmount;
                this.ChangeSoftCurrency(sellAmount);
            }

            if (OnItemRemoved != null)
                this.OnItemRemoved(AEStoreItemType.Buildings, storeItem.Storeid, amount);
        }
    }


    //Airplanes
    public void AddAirplane(string Key)
    {
        this.Airplanes.Add(Key);

        if (OnItemAdded != null)
            this.OnItemAdded(AEStoreItemType.Airplanes, Key, 1);
    }

    public void RemoveAirplane(string Key, bool sell, int amount = 1)
    {
        this.RemoveAirplane(AMCore.Instance.store.library.Airplanes.Find((AEStoreItem item) => (item.Storeid == Key)), sell, amount);
    }

    /// <summary>
    /// Same remove-then-trim rule as RemoveBuilding, applied to the airplane list, with the payout
    /// priced from the airplane's soft price.
    /// </summary>
    public void RemoveAirplane(AEStoreItem storeItem, bool sell, int amount = 1)
    {
        if (storeItem == null)
        {
            Log.DoWarning(DebugPriority.Low, "RemoveAirplane Error. Item null!");
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            if (this.Airplanes.Contains(storeItem.Storeid))
            {
                this.Airplanes.Remove(storeItem.Storeid);
            }
            else  // if something went wrong, update amount
            {
                Log.DoWarning(DebugPriority.Low, "RemoveAirplane Error. trying to remove " + amount + ", only " + i + " available");
                amount = i;
                break;
            }
        }

        if (amount > 0) // only sell or notify listeners if actually removed something
        {
            if (sell)
            {
                var sellAmount = PriceHelper.GetSellPrice(AEStoreItemType.Airplanes, storeItem.SoftCurrencyPrice, amount);
                // remove objective progress
                AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend -= sellAmount;
                this.ChangeSoftCurrency(sellAmount);
            }

            if (OnItemRemoved != null)
                this.OnItemRemoved(AEStoreItemType.Airplanes, storeItem.Storeid, amount);
        }
    }



    /// <summary>
    /// Builds an array parallel to the airplane list: slot i holds the first shared info whose key
    /// equals airplanes[i], or null when none matches. Duplicate airplane keys therefore give
    /// repeated references to the same info object.
    /// </summary>
    public AirplaneSharedInfo[] GetAirplanesAsSharedInfo()
    {
        var infos = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo;
        var size = this.airplanes.Count;
        var airplanes = new AirplaneSharedInfo[size];

        for (int i = size; i-- > 0;)
            airplanes[i] = infos.Find((AirplaneSharedInfo item) => (item.Key == this.airplanes[i]));

        return airplanes;
    }

    //Miscellaneous
    public void AddMiscellaneous(string Key)
    {
        this.Miscellaneous.Add(Key);

        if (OnItemAdded != null)
            this.OnItemAdded(AEStoreItemType.Miscellaneous, Key, 1);
    }

    /// <summary>
    /// Unlike airplanes and buildings, removing miscellaneous items never pays out; it only trims
    /// the list and raises OnItemRemoved.
    /// </summary>
    public void RemoveMiscellaneous(string Key, int amount = 1)
    {
        this.RemoveMiscellaneous(AMCore.Instance.store.library.Miscellaneous.Find((AEMiscellaneousItem item) => (item.Storeid == Key)), amount);
    }

    public void RemoveMiscellaneous(AEStoreItem storeItem, int amount = 1)
    {
        if (storeItem == null)
        {
            Log.DoWarning(DebugPriority.Low, "RemoveMiscellaneous Error. Item null!");
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            if (this.Miscellaneous.Contains(storeItem.Storeid))
            {
                this.Miscellaneous.Remove(storeItem.Storeid);
            }
            else  // if something went wrong, update amount
            {
                Log.DoWarning(DebugPriority.Low, "RemoveMiscellaneous Error. trying to remove " + amount + ", only " + i + " available");
                amount = i;
                break;
            }
        }

        // The event fires only when at least one copy was removed; a request for 2 with one copy
        // present reports 1.
        if (amount > 0 && OnItemRemoved != null)
        {
            this.OnItemRemoved(AEStoreItemType.Miscellaneous, storeItem.Storeid, amount);
        }
    }

    #endregion

    #region currency and misc

    /// <summary>
    /// Applies a miscellaneous package, then consumes one matching entry from the miscellaneous
    /// list. Building packs add each listed type amount times, e.g. entries of 3 and 1 add four
    /// buildings with four events. Soft currency packs credit the balance without history. Hard
    /// currency packs count as bought hard currency.
    /// </summary>
    public void HandleMiscellaneous(AEStoreItem item)
    {
        AEMiscellaneousItem misc = item as AEMiscellaneousItem;
        
        switch (misc.PackageType)
        {
            case (PackageType.BuildingPack):
                for (int i = 0; i < misc.BuildingPack_List.Length; i++)
                {
                    for (int j = 0; j < misc.BuildingPack_List[i].amount; j++)
                    {
                        this.AddBuilding(misc.BuildingPack_List[i].type.ToString());
                    }
                }
                break;
            case (PackageType.SoftCurrency):
                this.ChangeSoftCurrency(misc.SoftCurrencyAmount, false);
                break;
            case (PackageType.HardCurrency):
                this.AddHardCurrency(misc.HardCurrencyAmount, true);
                break;
        }


        // Runs for every package type; if no matching entry is held, RemoveMiscellaneous logs a
        // warning and removes nothing.
        this.RemoveMiscellaneous(item);
    }



    /// <summary>
    /// Adds a signed amount to soft currency and returns the new balance. Wraparound is refused
    /// before any change: a balance of 2,147,483,000 plus 1,000 would wrap below zero, so the
    /// unchanged balance is returned with a warning. The negative case mirrors this.
    /// </summary>
    public int ChangeSoftCurrency (int value, bool addToHistory = true, ChangeSoftCurrencyType type = ChangeSoftCurrencyType.generic, int maxHistoryYear = 2014)
	{
        if (value > 0 && this.SoftCurrency > 0 && this.SoftCurrency + value <= 0)
        {
            Log.DoWarning(DebugPriority.Low, "Avoid value + credits overflow");
            return this.softCurrency.GetValue();
        }

        if (value < 0 && this.SoftCurrency < 0 && this.SoftCurrency + value >= 0)
        {
            Log.DoWarning(DebugPriority.Low, "Avoid value + credits underflow");
            return this.softCurrency.GetValue();
        }


        // The balance changes only after both guards pass; the history step and change event below
        // then always follow, even for a value of 0.
        this.softCurrency += new SafeInt(value);

        // Year stays 0 when there is no objective manager or current objective; that counts as
        // below maxHistoryYear, so history is recorded.
        int year = 0;
        // get year
        if (AMCore.Instance.objectiveManager != null)
        {
            var objective = AMCore.Instance.objectiveManager.getCurrentObjective();
            if (objective != null)
                year = objective.year;
        }

        if (addToHistory)
        {
            
            // Below the cut-off year the change is recorded, e.g. year 2013 and value -500 adds
            // 500 to expenses. At or above the cut-off, both histories are emptied instead. A
            // value of 0 goes to expenses as 0.
            if (year < maxHistoryYear)
            {
                if (value > 0)
                {
                    this.globalIncomeHistory.AddValue(value, -1f);
                }
                else
                {
                    this.globalExpenseHistory.AddValue(Mathf.Abs(value), -1f);
                }
            }
            else
            {
                this.globalIncomeHistory.Clear();
                this.globalExpenseHistory.Clear();
            }
        }


		// Listeners get this inventory, the signed change and the change type, after the balance
		// and history are updated.
		if (OnSoftCurrencyChanged != null)
			this.OnSoftCurrencyChanged (this, value, type);

        return this.softCurrency.GetValue();
    }

    
    /// <summary>
    /// Adds hard currency and returns the new balance, refusing an addition that would wrap past
    /// int.MaxValue, as ChangeSoftCurrency does. With isBought, the same value is also added to the
    /// bought total; only the main balance is checked for wrap.
    /// </summary>
    public int AddHardCurrency (int value, bool isBought)
	{
        if (value > 0 && this.HardCurrency > 0 && this.HardCurrency + value <= 0)
        {
            Log.DoWarning(DebugPriority.Low, "Avoid value + credits overflow");
            return this.HardCurrency;
        }

        if (isBought)
        {
            this.boughtHardCurrency += new SafeInt(value);
        }
        this.hardCurrency += new SafeInt(value);

		if (OnHardCurrencyChanged != null)
            this.OnHardCurrencyChanged(value);

		return this.HardCurrency;
    }

	/// <summary>
	/// Subtracts value from hard currency, reports -value to listeners, and returns the balance
	/// read after the subtraction.
	/// </summary>
	public int RemoveHardCurrency (int value)
	{
        if (value < 0 && this.HardCurrency < 0 && this.HardCurrency + value >= 0)
        {
            Log.DoWarning(DebugPriority.Low, "Avoid value + credits underflow");
            return this.HardCurrency;
        }

        this.hardCurrency -= new SafeInt(value);

        if (OnHardCurrencyChanged != null)
            this.OnHardCurrencyChanged(-value);

        return this.HardCurrency;
    }


    /// <summary>
    /// Counts owned copies of a store item by its type and Storeid. Owned airports are counted
    /// across the world list, so several owned airports with one key give more than 1, unlike
    /// GetAmountForKey. Types outside the switch return 0.
    /// </summary>
    public int GetInventoryCount(AEStoreItem item)
    {
        int count = 0;

        switch (item.Itemtype)
        {
            case AEStoreItemType.Airplanes:
                count = this.Airplanes.FindAll((string data) => (data == item.Storeid)).Count;
                break;

            case AEStoreItemType.Airports:
                count = AMCore.Instance.worldData.airports.FindAll((AirportWO data) => (data.Key == item.Storeid && data.Owned)).Count;
                break;

            case AEStoreItemType.Buildings:
                count = this.Buildings.FindAll((string data) => (data == item.Storeid)).Count;
                break;

            case AEStoreItemType.Miscellaneous:
                count = this.Miscellaneous.FindAll((string data) => (data == item.Storeid)).Count;
                break;
        }

        return count;
    }

    #endregion
}


/// <summary>
/// Duplicate-free list of airplanes that caches the sum of their landing points. Add, Remove,
/// RemoveAt and Clear mark the cache dirty, and GetTotalLandingPoints recomputes only when it is
/// dirty.
/// </summary>
public class AirplanesQueue : System.Collections.IEnumerable, IPersistDecodeNotifyable
{
    private int _landingPoints;

    [Savable]
    private List<AirplaneWO> airplanesList = new List<AirplaneWO>();
    
    private bool _isDirty = true;

    public void PreDataSet() {}
    /// <summary>
    /// Called after persisted data is decoded into the list; marking dirty forces the next
    /// landing-point query to sum the loaded airplanes.
    /// </summary>
    public void PostDataSet()
    {
        this._isDirty = true;
    }

    public AirplanesQueue() {}

    /// <summary>
    /// An airplane already in the list is ignored without touching the cache.
    /// </summary>
    public void Add(AirplaneWO airplane)
    {
        if (this.airplanesList.Contains(airplane)) return;

        this.airplanesList.Add(airplane);
        this._isDirty = true;
    }

    public bool Remove(AirplaneWO airplane)
    {
        if (!this.airplanesList.Contains(airplane)) return false;

        this.airplanesList.Remove(airplane);
        this._isDirty = true;
        return true;

    }

    /// <summary>
    /// An index at or above Count returns false and leaves the list unchanged.
    /// </summary>
    public bool RemoveAt(int index)
    {
        if (this.airplanesList.Count <= index) return false;

        this.airplanesList.RemoveAt(index);
        this._isDirty = true;
        return true;
    }

    public void Clear()
    {
        this.airplanesList.Clear();
        this._isDirty = true;
    }

    public bool Contains(AirplaneWO airplane)
    {
        return this.airplanesList.Contains(airplane);
    }

    /// <summary>
    /// Returns the cached total when clean; otherwise it sums LandingPoints from each airplane's
    /// shared info, stores the result and clears the flag. Example: airplanes with 3, 5 and 2
    /// points give 10, and the next call returns 10 without summing.
    /// </summary>
    public int GetTotalLandingPoints()
    {
        if (!this._isDirty) return this._landingPoints;

        this._landingPoints = 0;

        foreach (AirplaneWO airplane in this.airplanesList)
            this._landingPoints += airplane.mySharedInfo.LandingPoints;

        this._isDirty = false;
        return this._landingPoints;
    }

    public int Count
    {
        get
        {
            return this.airplanesList.Count;
        }
    }

    /// <summary>
    /// Groups airplanes by state into a dictionary prefilled with an empty list for every
    /// AirplaneState value, so callers can index any state even when no airplane is in it.
    /// </summary>
    public Dictionary<AirplaneState, List<AirplaneWO>> GetSortedList()
    {
        var sortedList = new Dictionary<AirplaneState, List<AirplaneWO>>();

        foreach (AirplaneState state in System.Enum.GetValues(typeof(AirplaneState)))
            sortedList.Add(state, new List<AirplaneWO>());

        foreach (AirplaneWO airplane in this.airplanesList)
            sortedList[airplane.State].Add(airplane);

        return sortedList;
    }

    public AirplaneWO this[int index]
    {
        get
        {
            return this.airplanesList[index];
        }
        set
        {
            this.airplanesList[index] = value;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.airplanesList.GetEnumerator();
    }

    /// <summary>
    /// Clears the list and sets it to null; a second call does nothing because of the null check.
    /// </summary>
    public void Dispose()
    {
        if (this.airplanesList != null)
        {
            this.airplanesList.Clear();
            this.airplanesList = null;
        }
    }
}


/// <summary>
/// Duplicate-free passenger list with a cached sum of unit sizes. A disposed flag makes the
/// mutators return false or do nothing once Dispose has run.
/// </summary>
[Editable]
public class PassengersQueue : System.IDisposable, System.Collections.IEnumerable, IPersistDecodeNotifyable
{
    private bool isDisposed = false;
    private int _passengerUnits;

    [Savable]
    private List<PassengerWO> passengerList = new List<PassengerWO>();
    private bool _isDirty = true;

    public void PreDataSet() {}

    public void PostDataSet()
    {
        this._isDirty = true;
    }

    public PassengersQueue() {}

    /// <summary>
    /// Returns false after disposal or when the passenger is already listed; true means the
    /// passenger was added and the cached units will be recomputed.
    /// </summary>
    public bool Add(PassengerWO passenger)
    {
        if (this.isDisposed) return false;
        if (this.passengerList.Contains (passenger)) return false;

        this.passengerList.Add (passenger);
        this._isDirty = true;
        return true;
    }

    public bool Remove(PassengerWO passenger)
    {
        if (this.isDisposed) return false;
        if (!this.passengerList.Contains(passenger)) return false;

        this.passengerList.Remove(passenger);
        this._isDirty = true;
        return true;
    }

    public bool RemoveAt(int index)
    {
        if (this.isDisposed) return false;
        if (this.passengerList.Count <= index) return false;

        this.passengerList.RemoveAt(index);
        this._isDirty = true;
        return true;
    }

    /// <summary>
    /// With disposePassengers, each passenger is first handed to the passengers controller for
    /// removal, then the list is emptied; without it, the list is only emptied.
    /// </summary>
    public void Clear(bool disposePassengers)
    {
        if (this.isDisposed) return;
        if (this.passengerList == null) return;

        if(disposePassengers)
        {
            PassengersController controller = AMCore.Instance.controllers.passengers;

            foreach(PassengerWO p in passengerList)
                controller.RemovePassengerWO(p, true, false);
        }

        this.passengerList.Clear();
        this._isDirty = true;
    }

    /// <summary>
    /// Returns the stored list itself, so edits through it change the queue directly; ToArray gives
    /// a copy instead.
    /// </summary>
    public List<PassengerWO> GetList()
    {
        return this.passengerList;
    }

    /// <summary>
    /// Reports 0 after Dispose, when the list is null.
    /// </summary>
    public int Count
    {
        get
        {
            return this.passengerList == null ? 0 : this.passengerList.Count;
        }
    }

    /// <summary>
    /// Recomputes only when dirty, summing UnitSize from the last passenger to the first; e.g.
    /// sizes 1, 2 and 2 give 5, cached until the next change.
    /// </summary>
    public int GetPassengerUnits()
    {
        if (!this._isDirty) return this._passengerUnits;

        this._passengerUnits = 0;
        int i = this.passengerList.Count;
        while (--i > -1) this._passengerUnits += this.passengerList[i].UnitSize;

        this._isDirty = false;
        return this._passengerUnits;
    }


    /// <summary>
    /// Mean happiness over all passengers, each clamped to 0..100 by default. A zero total, which
    /// includes an empty queue, returns -1 without dividing.
    /// </summary>
    public float GetAverageHappiness(bool clamp100 = true)
    {
        float total = 0;

        foreach (PassengerWO p in passengerList)
        {
            if (clamp100) total += Mathf.Clamp(p.Happiness, 0, 100);
            else total += p.Happiness;
        }
        return (total == 0) ? -1 : total / passengerList.Count;
    }

    /// <summary>
    /// Averages a window of passengers. startIndex is clamped to 0..Count and the end to Count,
    /// e.g. 10 passengers, start 8, length 5 average indexes 8 and 9. With clamp100, only values
    /// above 100 are capped. An empty queue returns 0; a zero total, including an empty window,
    /// returns -1, so no division by zero occurs.
    /// </summary>
    public float GetAverageHappiness(int startIndex, int length, bool clamp100 = true)
    {
        if (this.passengerList.Count == 0) return 0;

        startIndex = Mathf.Clamp(startIndex, 0, this.passengerList.Count);

        float total = 0;

        int stopValue = Mathf.Min(this.passengerList.Count, startIndex + length);

        for (var i = startIndex; i < stopValue; i++)
        {
            if (clamp100) total += Mathf.Min(this.passengerList[i].Happiness, 100);
            else total += this.passengerList[i].Happiness;
        }
        
        return (total == 0) ? -1 : total / (stopValue - startIndex);
    }

    public PassengerWO this[int index]
    {
        get
        {
            return this.passengerList[index];
        }
        set
        {
            this.passengerList[index] = value;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.passengerList.GetEnumerator();
    }

    /// <summary>
    /// Copy of the current passengers; changing the array does not change the queue.
    /// </summary>
    public PassengerWO[] ToArray()
    {
        return this.passengerList.ToArray();
    }


    /// <summary>
    /// Clears and drops the list and sets the disposed flag; after that, Count reports 0 and the
    /// mutators do nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.passengerList != null)
        {
            this.passengerList.Clear();
            this.passengerList = null;
        }
        this.isDisposed = true;
    }
}
