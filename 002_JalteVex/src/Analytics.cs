using UnityEngine;
using System.Collections.Generic;
using System;
using DeltaDNA;
using Facebook.Unity;
using DeltaDNAAds;
using Fabric.Answers;
using Fabric.Crashlytics;

/// <summary>
/// Core Class For all Analytic Calls in the game.
/// </summary>
public static class Analytics 
{	
	private const string SOFT_CURRENCY_NAME = "Credits";
	private const string HARD_CURRENCY_NAME = "Diamonds";

	/// <summary>
	/// Picks the dev or live DeltaDNA key from the build flag, so a build that sends to the wrong
	/// environment only needs BuildParameters changed.
	/// </summary>
	private static string DELTADNA_ENVIRONMENT_KEY 
	{
		get
		{			
			string devKey = "YOUR_DELTADNA_DEV_ENVIRONMENT_KEY";
			string prodKey = "YOUR_DELTADNA_LIVE_ENVIRONMENT_KEY"; 
			return BuildParameters.UseDeltaDNADevEnvironment ? devKey : prodKey;			
		}
	}
  	private const string DELTADNA_COLLECT_URL = "http://collect-placeholder.deltadna.net/collect/api";
  	private const string DELTADNA_ENGAGE_URL = "http://engage-placeholder.deltadna.net";

	private static AnalyticsHelper analyticsHelper;

	/// <summary>
	/// Initialize the analytics classes and frameworks.
	/// </summary>
	public static void Initialize ()
	{
		// When analytics are blocked, no SDK is started and no helper is created. Later events are
		// then rejected by RecordGameEvent, and SessionStartResultParameters returns null.
		if(BlockAnalytics)
			return;

		// Debug mode and the logging level must be set before StartSDK so that they apply from the
		// first event.
		Singleton<DDNA>.Instance.Settings.DebugMode = BuildParameters.DebugBuild;	
		Singleton<DDNA>.Instance.SetLoggingLevel(BuildParameters.DebugBuild ? DeltaDNA.Logger.Level.DEBUG : DeltaDNA.Logger.Level.ERROR);
		Singleton<DDNA>.Instance.ClientVersion = "1.0.1";
		Singleton<DDNA>.Instance.StartSDK(DELTADNA_ENVIRONMENT_KEY, DELTADNA_COLLECT_URL, DELTADNA_ENGAGE_URL);

		// The helper has to exist before the SessionStart engagement request below, because the
		// result callback writes into it.
		analyticsHelper = AnalyticsHelper.Create();

		Singleton<DDNASmartAds>.Instance.OnDidRegisterForInterstitialAds += delegate 
		{
			Debug.Log("Registered for interstitial ads.");
		};

		Singleton<DDNASmartAds>.Instance.OnDidFailToRegisterForInterstitialAds += delegate (string reason) 
		{
			Debug.Log("Failed to register for interstitial ads, " + reason);
		};

		Singleton<DDNASmartAds>.Instance.OnDidRegisterForRewardedAds += delegate 
		{
			Debug.Log("Registered for rewarded ads.");
		};

		Singleton<DDNASmartAds>.Instance.OnDidFailToRegisterForRewardedAds += delegate(string reason) 
		{
			Debug.Log("Failed to register for rewarded ads, " + reason);
		};

		Singleton<DDNASmartAds>.Instance.OnInterstitialAdFailedToOpen += delegate(string reason) 
		{
			Debug.Log("Failed to open inerstitatal ad, " + reason);
		};
		
		Singleton<DDNASmartAds>.Instance.OnRewardedAdFailedToOpen += delegate(string reason) 
		{
			Debug.Log("Failed to open rewarded ad, " + reason);
		};
		        
		// The handlers above are attached before registering so that success or failure of
		// registration is seen.
		Singleton<DDNASmartAds>.Instance.RegisterForAds();

		// ActivateApp needs an initialized Facebook SDK. When it is not ready yet, activation is
		// deferred to the Init callback.
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			//Initializing Facebook analytics
			FB.Init(delegate()
			        {
				FB.ActivateApp();
			});		
		}

		Crashlytics.SetDebugMode(BuildParameters.DebugBuild);
		// Asks DeltaDNA for SessionStart parameters. The answer arrives asynchronously in
		// OnEngagementRequestResult.
		DeltaDNA.Engagement engagement = new DeltaDNA.Engagement("SessionStart"); 
		Singleton<DDNA>.Instance.RequestEngagement(engagement, OnEngagementRequestResult); 

		AppsFlyer.setAppsFlyerKey(BuildParameters.AppsFlyerKey);
		AppsFlyer.setIsDebug(BuildParameters.DebugBuild);
		AppsFlyer.setAppID(BuildParameters.AndroidBundleIdentifier);
	}

	/// <summary>
	/// Stores only the "parameters" entry of the engagement result, which must be a dictionary or
	/// the cast throws. A null result is logged and leaves any earlier value in place.
	/// </summary>
	private static void OnEngagementRequestResult(Dictionary<string,object> result)
	{
		if(result != null)
		{
			foreach(KeyValuePair<string,object> parm in result)
			{								
				if(parm.Key == "parameters")
				{
					BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "Analytics - Engagement result parameters for " + DecisionPoints.SESSION_START + " has returned.");
					analyticsHelper.SessionStartResultParameters = (Dictionary<string, object>)parm.Value;
				}	
			}	
		}
		else
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "Analytics - Engagement result is null.");
		}
	}

	/// <summary>
	/// Null until analytics are initialized and the SessionStart engagement has answered with
	/// parameters.
	/// </summary>
	public static Dictionary<string, object> SessionStartResultParameters
	{
		get
		{
			if(analyticsHelper == null)
				return null;

			return analyticsHelper.SessionStartResultParameters;
		}
	}

	/// <summary>
	/// Stops the DeltaDNA SDK. RecordGameEvent then drops events because HasStarted is false.
	/// </summary>
	public static void DisableAnalytics ()
	{
		Singleton<DDNA>.Instance.StopSDK ();
	}


	/// <summary>
	/// Do the event for a real money transaction.
	/// </summary>
	/// <param name="data">Real money buyed Store item.</param>
	public static void DoRealMoneyTransaction(StoreItem storeItem, AEMiscellaneousItem miscItem, StoreTransactionData data)
	{
		// Returns without recording when the IAP catalogue has no item with the same localId, or
		// when the price is zero.
		if(storeItem == null)
			return;

		IAPObject iapItem = AMCore.Instance.store.manager.IAPitems.Find(delegate(IAPObject iap) { return iap.localId == storeItem.localId; });

		if(iapItem == null || storeItem == null || iapItem.priceAmountMicros == 0f)
			return;

		// Facebook and Fabric receive the purchase before the DeltaDNA event is built, and they
		// receive it even when RecordGameEvent later blocks the event.
		FB.LogPurchase(iapItem.priceAmountMicros, iapItem.currencyCode);

		Answers.LogPurchase(
			(decimal)iapItem.priceAmountMicros,
			iapItem.currencyCode,
			null, null, null, null, null);
		// The price is scaled by 100 into an integer in minor units, so a price of 4.99 is sent as
		// 499.
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("transaction")
			.AddParam("transactionName", "IAP - " + storeItem.displayName)
			.AddParam("productID", data.productId)
			.AddParam("transactionServer", data.provider.ToString().ToUpper())
			.AddParam("transactionReceipt", string.Empty)
			.AddParam("transactionType", TRANSACTION_TYPE.PURCHASE.ToString())
			.AddParam("productsReceived", new Product()
			    .AddVirtualCurrency(HARD_CURRENCY_NAME, CURRENCY_TYPE.PREMIUM.ToString(), miscItem.HardCurrencyAmount))                  
			.AddParam("productsSpent", new Product()
			    .SetRealCurrency(iapItem.currencyCode, Convert.ToInt32(iapItem.priceAmountMicros*100)));
		

		// The empty transactionReceipt above is overwritten only for Apple and Google providers.
		// Other providers keep the empty value.
		if(data.provider == StoreProvider.Apple)
		{
			gameEvent.AddParam("transactionReceipt", data.appleReceipt);
			gameEvent.AddParam("transactionID", data.appleTransactionId);
		}
		else if(data.provider == StoreProvider.Google)
		{
			gameEvent.AddParam("transactionReceipt", data.googleReceipt);
			gameEvent.AddParam("transactionReceiptSignature", data.googleSignature);
		}

		RecordGameEvent(gameEvent);
	}	
	

	/// <summary>
	/// Does the event for a soft currency purchase.
	/// </summary>
	/// <param name="storeItem">Store item.</param>
	public static void DoSoftCurrencyPurchase(AEStoreItem storeItem)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("transaction")
			.AddParam("transactionName", "SOFT CURRENCY " + TRANSACTION_TYPE.PURCHASE + " - " +  storeItem.Title)
			.AddParam("productID", storeItem.Storeid)
			.AddParam("transactionType", TRANSACTION_TYPE.PURCHASE.ToString())
			.AddParam("productsReceived", new Product()
			    .AddItem(storeItem.Title, storeItem.Itemtype.ToString(), 1))                  
			.AddParam("productsSpent", new Product()
			    .AddVirtualCurrency(SOFT_CURRENCY_NAME, CURRENCY_TYPE.GRIND.ToString(), storeItem.SoftCurrencyPrice));		
		
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the event for a soft currency sale.
	/// </summary>
	/// <param name="storeItem">Store item.</param>
	public static void DoSoftCurrencySale (AEStoreItem storeItem)
	{
		// The amount received is the sell price from PriceHelper, not the stored purchase price.
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("transaction")
			.AddParam("transactionName", "SOFT CURRENCY " + TRANSACTION_TYPE.SALE + " - " +  storeItem.Title)
			.AddParam("productID", storeItem.Storeid)
			.AddParam("transactionType", TRANSACTION_TYPE.SALE.ToString())
			.AddParam("productsReceived", new Product()
			    .AddVirtualCurrency(SOFT_CURRENCY_NAME, CURRENCY_TYPE.GRIND.ToString(), PriceHelper.GetSellPrice(storeItem.Itemtype, storeItem.SoftCurrencyPrice, 1)))
			.AddParam("productsSpent", new Product()
			    .AddItem(storeItem.Title, storeItem.Itemtype.ToString(), 1));		
		
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Do the event for a hard currency Transaction.
	/// </summary>
	/// <param name="storeItem">store item.</param>
	public static void DoHardCurrencyTransaction (AEStoreItem storeItem)
	{		
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("transaction")
			.AddParam("transactionName", "HARD CURRENCY - " +  storeItem.Title)
			.AddParam("productID", storeItem.Storeid)
			.AddParam("transactionType", TRANSACTION_TYPE.PURCHASE.ToString())
			.AddParam("productsReceived", new Product()
			    .AddItem(storeItem.Title, storeItem.Itemtype.ToString(), 1))                  
			.AddParam("productsSpent", new Product()
			    .AddVirtualCurrency(HARD_CURRENCY_NAME, CURRENCY_TYPE.PREMIUM.ToString(), storeItem.HardCurrencyPrice));		
		
		RecordGameEvent(gameEvent);
	}	

	/// <summary>
	/// Both currencies go into one productsSpent entry, so a mixed payment is recorded as a single
	/// transaction.
	/// </summary>
	public static void DoCombinedCurrencyTransaction (int softCurrency, int hardCurrency, AEStoreItem storeItem)
	{		
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("transaction")
			.AddParam("transactionName", "COMBINED CURRENCY - " +  storeItem.Title)
			.AddParam("productID", storeItem.Storeid)
			.AddParam("transactionType", TRANSACTION_TYPE.PURCHASE.ToString())
			.AddParam("productsReceived", new Product()
			    .AddItem(storeItem.Title, storeItem.Itemtype.ToString(), 1))
			.AddParam("productsSpent", new Product()
			    .AddVirtualCurrency(SOFT_CURRENCY_NAME, CURRENCY_TYPE.GRIND.ToString(), softCurrency)
			    .AddVirtualCurrency(HARD_CURRENCY_NAME, CURRENCY_TYPE.PREMIUM.ToString(), hardCurrency));		
		
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the game event when a gift has been sent.
	/// </summary>
	/// <param name="storeItem">Gifted item.</param>
	/// <param name="recipientID">Receiver facebook id.</param>
	public static void DoGiftSent (AEStoreItem storeItem, string recipientID, int amount)
	{
		// The gift is nested as a "gift" object holding a name and a product list, and the product
		// list carries the given amount.
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("giftSent")
			.AddParam("recipientID", recipientID);
		Product secondaryParam = new Product();
		secondaryParam.AddParam("giftName", "gift");
		secondaryParam.AddParam("giftProducts", new Product()
			.AddItem(storeItem.Title, storeItem.Itemtype.ToString(), amount));
		
		gameEvent.AddParam("gift", secondaryParam);
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the game event when a gift has been received and accepted.
	/// </summary>
	/// <param name="accepted">Accepted the gift.</param>
	/// <param name="senderID">Sender facebook id.</param>
	public static void DoGiftReceived (AEStoreItem storeItem, bool accepted, string senderID, int amount)
	{

		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("giftReceived")
			.AddParam("giftAccepted", accepted)
			.AddParam("senderID", senderID);
		Product secondaryParam = new Product();
		secondaryParam.AddParam("giftName", "gift");
		// A received gift always records a quantity of 1, whatever amount is passed in.
		secondaryParam.AddParam("giftProducts", new Product()
			.AddItem(storeItem.Title, storeItem.Itemtype.ToString(), 1));
		
		gameEvent.AddParam("gift", secondaryParam);
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the game event when a request has been sent.
	/// </summary>
	/// <param name="storeItem">Requested item.</param>
	/// <param name="recipientID">Receiver facebook id.</param>
	public static void DoRequestSent (AEStoreItem storeItem, string recipientID, int amount)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("requestSent")		          	
			.AddParam("recipientID", recipientID)
				.AddParam("itemAmount", amount)
					.AddParam("itemName", storeItem.Title)
						.AddParam("itemType", storeItem.Itemtype.ToString());
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the game event when a request has been received and accepted.
	/// </summary>
	/// <param name="accepted">Accepted the request.</param>
	/// <param name="senderID">Sender facebook id.</param>
	public static void DoRequestReceived (AEStoreItem storeItem, bool accepted, string senderID, int amount)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("requestReceived")
			.AddParam("requestAccepted", accepted)
				.AddParam("senderID", senderID)
					.AddParam("itemAmount", amount)
						.AddParam("itemName", storeItem.Title)
							.AddParam("itemType", storeItem.Itemtype.ToString());
		RecordGameEvent(gameEvent);
	}
	/// <summary>
	/// Does the event when the player unlocks a new store item.
	/// </summary>
	/// <param name="itemName">item name.</param>
	/// <param name="itemType">item type.</param>
	public static void DoItemUnlockedEvent(string itemName, string itemType)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("itemUnlocked")			
			.AddParam("itemName", itemName)				
				.AddParam("itemType", itemType);
		RecordGameEvent(gameEvent);
	}
	
	/// <summary>
	/// Does the event when the player assigns a plane to his airport.
	/// </summary>
	/// <param name="itemName">item name.</param>
	/// <param name="itemType">item type.</param>
	public static void DoItemAssignedEvent(string itemName, string itemType)
	{		
		// Needs an airport manager with airport data. Unlike DoItemDeletedEvent, this method has
		// no null guard.
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("itemAssigned")
				.AddParam("itemName", itemName)
				.AddParam("itemType", itemType)		
				.AddParam("airportName", DictionaryDeserializer.GetText("AirportCityName_" + AMCore.Instance.airportManager.AirportData.Key));
		RecordGameEvent(gameEvent);
	}
	
	/// <summary>
	/// Does the event when the player destroyes an item.
	/// </summary>
	/// <param name="itemName">Sold or destroyed item name</param>
	/// <param name="itemType">Sold or destroyed item type</param>
	/// <param name="cost">Cost of sold or destroyed item</param>
	public static void DoItemDeletedEvent(string itemName, string itemType, int cost)
	{
		if(AMCore.Instance.airportManager == null)
			return;
		
		if(AMCore.Instance.airportManager.AirportData == null)
			return;
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("itemDeleted")
			.AddParam("itemName", itemName)				
				.AddParam("itemType", itemType)
					.AddParam("airportName", DictionaryDeserializer.GetText("AirportCityName_" + AMCore.Instance.airportManager.AirportData.Key))				
						.AddParam("virtualCurrencyName", SOFT_CURRENCY_NAME)
							.AddParam("virtualCurrencyAmount", cost * -1);
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the event when the user starts a new mission.
	/// </summary>
	/// <param name="id">Mission id.</param>
	public static void DoMissionStartedEvent(Objective objective)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("missionStarted")
			.AddParam("missionName", objective.title)
				.AddParam("missionType", "objective")				
					.AddParam("missionID", objective.ID.ToString())
						.AddParam("rewardCoinsAvailable", AnalyticsHelper.GetRewardAmountFromObjective(objective, RewardType.softCurrency))						
							.AddParam("rewardDiamondsAvailable", AnalyticsHelper.GetRewardAmountFromObjective(objective, RewardType.hardCurrency));												
		RecordGameEvent(gameEvent);
	}
	
	/// <summary>
	/// Does the event when the user completes an objective.
	/// </summary>
	/// <param name="objective">Completed objective.</param>
	public static void DoMissionCompletedEvent(Objective objective)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("missionCompleted")
			.AddParam("missionName", DictionaryDeserializer.GetText(objective.titleDictionaryKey))
				.AddParam("missionType", "objective")
					.AddParam("missionID", objective.ID.ToString());
	
		if(objective.rewardData != null)
		{
			Product rewardProducts = new Product();
			// Only airport and currency rewards go into the product list. The other reward types
			// add nothing. Currency amounts come from parsing reward.identifier as an integer.
			foreach(Reward reward in objective.rewardData.rewards)
			{
				switch(reward.type)
				{
				case RewardType.none:				
					break;
				case RewardType.airplaneUnlock:
				case RewardType.airplaneInventory:				
					break;			
				case RewardType.airport:					
					rewardProducts.AddItem(DictionaryDeserializer.GetText("AirportCityName_" + reward.identifier), AEStoreItemType.Airports.ToString(), 1);
					break;
				case RewardType.era:				
					break;
				case RewardType.softCurrency:
					rewardProducts.AddVirtualCurrency(SOFT_CURRENCY_NAME, CURRENCY_TYPE.GRIND.ToString(), int.Parse(reward.identifier));										
					break;
				case RewardType.hardCurrency:
					rewardProducts.AddVirtualCurrency(HARD_CURRENCY_NAME, CURRENCY_TYPE.PREMIUM.ToString(), int.Parse(reward.identifier));										
					break;
				}
			}
			Product secondaryParam = new Product();
			secondaryParam.AddParam("rewardName", "objectiveReward");
			secondaryParam.AddParam("rewardProducts", rewardProducts);
			gameEvent.AddParam("reward", secondaryParam);			
		}		
		RecordGameEvent(gameEvent);
	}	

	/// <summary>
	/// Does the game event when the user connects with a social network.
	/// </summary>
	/// <param name="platform">Social Network type</param>
	/// <param name="alias">Username on that social network</param>
	/// <param name="userID">User ID on that social network</param>
	public static void DoSocialConnectEvent (string platform, string alias, string userID)
	{
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, string.Format("Analytics - DoSocialConnectEvent ({0}, {1}, {2}",
		                                                       platform, alias, userID));
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("socialConnect")					
			.AddParam("socialPlatform", platform)
				.AddParam("socialAlias", alias)
					.AddParam("connectedUserID", userID);
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Does the game event when the user shares an social network.
	/// </summary>
	/// <param name="platform">Platform type</param>
	/// <param name="userID">User ID</param>	
	public static void DoSocialShareEvent (loginPlatform platform, string userID)
	{
		string tempPlat = "Unknown";

		// Platforms other than Facebook and Twitter are reported as "Unknown".
		switch(platform)
		{
		case loginPlatform.Facebook:
			tempPlat = "FACEBOOK" ;
			break;
		case loginPlatform.Twitter:
			tempPlat = "TWITTER";
			break;
		}

		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, string.Format("Analytics - DoSocialShareEvent ({0}, {1}", 
		                                                       tempPlat, userID));
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("socialShare")					
			.AddParam("socialPlatform", tempPlat)				
			.AddParam("connectedUserID", userID);
					
		RecordGameEvent(gameEvent);
	}
	/// <summary>
	/// Does the game event when the user changes the flight settings.
	/// </summary>
	/// <param name="planeID">Plane identifier.</param>
	/// <param name="airportDepartID">Departure airport identifier.</param>
	/// <param name="airportArriveID">Arrival airport identifier.</param>
	/// <param name="isRemoved">If set to <c>true</c>, is canceled for this plane.</param>
	/// <param name="isSpeedy">If set to <c>true</c> is speeding planes.</param>
	public static void DoFlightSettingEvent(string planeID, string airportDepartID, string airportArriveID , bool isRemoved=false, bool isSpeedy=true)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("flightSetting")					
			.AddParam("itemName", planeID)
				.AddParam("departureAirport", airportDepartID)
					.AddParam("arrivalAirport", airportArriveID)
						.AddParam("isSpeedy", isSpeedy)
							.AddParam("isRemoved", isRemoved);
		RecordGameEvent(gameEvent);
	}
	/// <summary>
	/// Does the game event when the player changes the connection settings.
	/// </summary>
	/// <param name="airportDepartID">Departure airport identifier.</param>
	/// <param name="airportArriveID">Arrival airport identifier.</param>
	/// <param name="inQueue">If set to <c>true</c>, this on queue.</param>
	/// <param name="happiness">number with the increase or decrease in happiness on the connection.</param>
	/// <param name="oldTicketPriceIndicator">Old ticket price indicator.</param>
	/// <param name="newTicketPriceIndicator">New ticket price indicator.</param>
	/// <param name="isRemoved">If set to <c>true</c> is removed the connection.</param>
	/// <param name="compensation">Compensation of cash in connection.</param>
	/// <param name="virtualCurrencyAmount">Virtual currency amount of the compensation.</param>
	/// <param name="virtualCurrencyName">Virtual currency name.</param>
	public static void DoConnectionSetting(string airportDepartID, string airportArriveID , int inQueue, int happiness,string oldTicketPriceIndicator=null, string newTicketPriceIndicator=null, bool isRemoved=false, string compensation=null, int virtualCurrencyAmount=0, string virtualCurrencyName="soft")
	{		
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("connectionSetting")					
			.AddParam("departureAirport", airportDepartID)
				.AddParam("arrivalAirport", airportArriveID)
					.AddParam("inQueue", inQueue)
						.AddParam("happiness", happiness);
		// isRemoved is only sent when true, so a missing value means the connection was not
		// removed.
		if(isRemoved)
					gameEvent.AddParam("isRemoved", isRemoved);

		// Ticket prices are sent only when they changed. Two nulls count as unchanged.
		if(oldTicketPriceIndicator != newTicketPriceIndicator)
		{			
			gameEvent.AddParam("oldTicketPrice", oldTicketPriceIndicator)
					.AddParam("newTicketPrice", newTicketPriceIndicator);						
		}

		// The currency fields are attached only when a compensation is named.
		if(!string.IsNullOrEmpty(compensation))
		{
			gameEvent.AddParam("compensationUsed", compensation)
				.AddParam("virtualCurrencyAmount", virtualCurrencyAmount)
					.AddParam("virtualCurrencyName", virtualCurrencyName);
		}

		RecordGameEvent(gameEvent);
	}
	/// <summary>
	/// Does the game event when the player lost the application focus (APP OFF).
	/// </summary>
	/// <param name="currentView">Current view that has the application focus.</param>
	public static void DoGameLostFocusEvent(string currentView)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("gameLostFocus")
			.AddParam("currentView", currentView);
		RecordGameEvent(gameEvent);
	}
	public static void DoAdWatchedEvent (AdvertisementSettings.SmartAdType type)
	{
		GameEvent gameEvent = AnalyticsHelper.GenerateEventWithDefaultParameters("rewardedAdWatched")
			.AddParam("rewardedAdType", type.ToString());
		RecordGameEvent(gameEvent);
	}

	/// <summary>
	/// Records the game event.
	/// </summary>
	/// <param name="gameEvent">Game event to record.</param>
	private static void RecordGameEvent(GameEvent gameEvent)
	{	
		// The block check runs for every event, so turning analytics off in settings stops
		// recording at once, even after the SDK has started.
		if(BlockAnalytics)
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[Analytics] - RecordGameEvent - Blocked Event = " + gameEvent.Name);
			return;
		}
		
      	if (Singleton<DDNA>.Instance.HasStarted) 
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[Analytics] - RecordGameEvent - " + gameEvent.Name);
			Singleton<DDNA>.Instance.RecordEvent(gameEvent);
      	}
		else
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[Analytics] - RecordGameEvent - Couldn't send event because DDNA HasStart = false - " + gameEvent.Name);
		}
	}
	/// <summary>
	/// Evaluated on every access. The cheater check is skipped while inventory data is still null.
	/// </summary>
	private  static bool BlockAnalytics
	{
		get
		{
			//Can't track analytics data if:
			bool blockAnalytics = false;
			//1. Cheater
			if(AMCore.Instance.inventoryData != null && AMCore.Instance.inventoryData.IsCheater)
				blockAnalytics = true;
			//2. Analytics are turned off in the settings
			if(!Settings.GetValue<bool>(Settings.AnalyticsKey))
				blockAnalytics = true;			
			return blockAnalytics;
		}
	}
	/// <summary>
	/// Must be called once the inventory, tutorial and objective managers are ready. Until then,
	/// events lack the default balance and progress fields.
	/// </summary>
	public static void ReadyToGenerateDefaultParameters()
	{
		if(analyticsHelper != null)
			analyticsHelper.SetReadyToGenerateDefaultParms();
	}
	private struct DecisionPoints
	{
		public const string SESSION_START = "SessionStart";
	} 

	private enum TRANSACTION_TYPE
	{
		PURCHASE,
		SALE,
		TRADE
	}

	private enum CURRENCY_TYPE
	{
		GRIND,
		PREMIUM,
		PREMIUM_GRIND
	}
}
