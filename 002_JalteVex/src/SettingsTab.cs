/*
 * Defines settings-window tabs built on BaseSettingsTab, whose Open and Close toggle the tab
 * object and its button highlight only when the active state changes. The about tab shows the
 * build version and opens a terms page. The score tab rebuilds a list of high scores plus a total
 * each time it opens. The gift tab lists incoming trade transactions and runs the gift and request
 * flows: choose a friend, then an item, then an amount, then call the backend and react to its
 * completion or failure events. While the gift tab is open, its list is rebuilt whenever the
 * trading manager reports updates, and it is destroyed on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region Base Settings Classes
public class BaseSettingsTab : MonoBehaviour 
{	
	/// <summary>
	/// Open and Close call this button whenever they change the active state, so it has to be
	/// assigned before then.
	/// </summary>
	[HideInInspector]
	public SettingsTabButton Button;
	public bool IsOpen = true;
	
	/// <summary>
	/// Subclasses override this to return their localized label.
	/// </summary>
	public virtual string DisplayName { get { return "unset"; } }

	public virtual void Open()
	{
		// The guard makes repeated Open calls harmless; the button is not selected again.
		if (gameObject.activeSelf == false)
		{
			Button.SetSelected();
			gameObject.SetActive(true);
		}
	}

	public virtual void Close()
	{
		if (gameObject.activeSelf == true)
		{
			Button.SetNormal();
			gameObject.SetActive(false);
		}
	}
}
#endregion

public class AboutSettingsTab : BaseSettingsTab 
{
	[SerializeField]
	private Button termsButton;
	[SerializeField]
	private Text versionText;

	public override string DisplayName { get { return DictionaryDeserializer.GetText("Settings_CreditsLabel"); } }

	void Start()
	{
		termsButton.onClick.AddListener(OnTermsClicked);
		// Joins the bundle version and build number with a dot, e.g. "1.2" and "45" give "1.2.45".
		versionText.text = BuildParameters.BUNDLE_VERSION + "." + BuildParameters.BUILD_NUMBER;
	}

	void OnTermsClicked()
	{
		// Application.OpenURL hands the terms address to the platform's default handler.
		Application.OpenURL("http://www.publisher.example/games/game-terms-and-conditions");
	}
}

public class GameServicesSettingsTab : BaseSettingsTab
{
	[SerializeField]
	GameObject templateListItem;

	/// <summary>
	/// Created on the first ClearList call.
	/// </summary>
	private List<GameObject> listItems;

	public override string DisplayName { get { return DictionaryDeserializer.GetText("Settings_ScoreLabel"); } }

	void Awake()
	{
		// The template stays inactive; clones are activated one by one as rows.
		templateListItem.SetActive(false);
	}

	public override void Open()
	{
		// Rebuilt before base.Open so the tab appears with current scores.
		CreateScoreBreakdown();

		base.Open();
	}

	private void CreateScoreBreakdown()
	{
		ClearList();

		int totalScore =  0;
		// Only entries with a titleOnServer count. Each adds its high score to the total and gets
		// a row, e.g. 1200 and 3400 give a total row of 4,600.
		foreach(KeyValuePair<string, ScoreContentData> entry in ScoreContent.scoresDataTable)
		{
			if(entry.Value.titleOnServer != null)
			{
				var val = ScoreManager.Instance.getHighscoreByType(entry.Value.boundToAction);
				totalScore += val;
				NewScoreBreakListItem(entry.Value.titleOnServer, val);
			}
		}
		
		NewScoreBreakListItem(DictionaryDeserializer.GetText("Settings_Score_TotalScore"), totalScore);
	}

	void NewScoreBreakListItem(string title, int value)
	{
		GameObject listItem = (GameObject)Instantiate(templateListItem);
		listItem.transform.SetParent(templateListItem.transform.parent, false);
		listItem.transform.localScale = Vector3.one;

		// The template must have children named "r_Label" and "r_Value" that carry a Text
		// component.
		listItem.transform.Find("r_Label").GetComponent<Text>().text = title;
		// "#,##0" groups thousands, so 1234567 becomes "1,234,567" with the culture's separator,
		// and 0 becomes "0".
		listItem.transform.Find("r_Value").GetComponent<Text>().text = string.Format("{0:#,##0}", value);

		listItem.SetActive(true);

		listItems.Add(listItem);
	}

	private void ClearList()
	{
		// The first call creates the list; later calls destroy the previous rows. Unity's Destroy
		// finishes at the end of the frame.
		if (listItems != null && listItems.Count > 0)
		{
			foreach (GameObject listItem in listItems)
			{
				Destroy(listItem);
			}
		}
		else
		{
			listItems = new List<GameObject>();
		}

		listItems.Clear();
	}
}

public class GiftSettingsTab : BaseSettingsTab
{
	public override string DisplayName { get { return DictionaryDeserializer.GetText("Settings_GiftLabel"); } }

	[SerializeField]
	private GiftListItem giftItemTemplate;

	[SerializeField]
	private Button giftButton;
	[SerializeField]
	private Button requestButton;

	[SerializeField]
	private GameObject noTransactionsText;

	[SerializeField]
	private ChooseFriendView chooseFriendsView;
	[SerializeField]
	private ChooseGiftView chooseGiftView;
	[SerializeField]
	private ChooseAmountView chooseAmountView;
	[SerializeField]
	private ConfirmRequestView confirmRequestview;

	[SerializeField]
	private Text noGiftsAndRequestsText;

	/// <summary>
	/// Live transaction rows; each destroyed row is also taken out of this list.
	/// </summary>
	private List<GiftListItem> items = new List<GiftListItem>();
	/// <summary>
	/// The chosen friend is shared between the friend callback and the later item and amount
	/// callbacks.
	/// </summary>
	private string chosenFriendID;
	/// <summary>
	/// The last sent gift and request are kept here, because the backend completion handlers take
	/// no arguments.
	/// </summary>
	private StoreGiftInfo currentGiftInfo;
	private StoreGiftInfo currentRequestInfo;
	private TradeResultPopup resultPopup;
	/// <summary>
	/// Stored in a field so the popup's own button lambdas can close it.
	/// </summary>
	private BasePopup warningPopup;

	void Start()
	{
		giftButton.onClick.AddListener(OnGiftButtonClicked);
		requestButton.onClick.AddListener(OnRequestButtonClicked);

		// Added in Start and removed in OnDestroy.
		AMCore.Instance.BackendClient.OnGiftItemComplete.AddListener(OnGiftItemCompleted);
		AMCore.Instance.BackendClient.OnGiftItemFailed.AddListener(OnGiftItemFailed);
		AMCore.Instance.BackendClient.OnRequestItemComplete.AddListener(OnRequestItemCompleted);
		AMCore.Instance.BackendClient.OnRequestItemFailed.AddListener(OnRequestItemFailed);

		DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated += UpdateGiftItems;
	}

	void OnDestroy()
	{
		AMCore.Instance.BackendClient.OnGiftItemComplete.RemoveListener(OnGiftItemCompleted);
		AMCore.Instance.BackendClient.OnGiftItemFailed.RemoveListener(OnGiftItemFailed);
		AMCore.Instance.BackendClient.OnRequestItemComplete.RemoveListener(OnRequestItemCompleted);
		AMCore.Instance.BackendClient.OnRequestItemFailed.RemoveListener(OnRequestItemFailed);

		// Unsubscribes only while the social networking manager still exists.
		if (DalneRix.Instance.socialNetworkingManager != null)
		{
			DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated -= UpdateGiftItems;
		}
	}

	#region OnClick

	void OnRequestButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AudioSourceName.FEEDBACK, SimpleAudioEvent.GenericButton, 1f, false, 0f, 1f, false);
		
		Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		// Three cases. While a login call is running, the click only logs. When logged in or local
		// gift testing is on, the friend picker opens in request mode. Otherwise a popup offers to
		// log in.
		if (gigya.IsActiveCall(GigyaEventTypes.Login))
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Warn, "GiftSettingsTab - OnRequestButtenClicked - Tried to open friends view before login call has finished.");
		}
		else if (gigya.isLoggedIn || DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			chooseFriendsView.Open(true, OnFriendChosenForRequest);
		}
		else
		{
			// Confirm closes the popup and starts a login; cancel only closes it.
			warningPopup = ConfirmActionPopup.Create
				( DictionaryDeserializer.GetText("Settings_Gift_RequestNotLoggedIn"), DictionaryDeserializer.GetText("LoginButton"), 
					() => 
					{
						warningPopup.Close(true); 
						gigya.sendGigyaEvent(GigyaEventTypes.Login, new string[]{Gigya.PROVIDERS, DictionaryDeserializer.GetText("SocialLoginTitle")});
					},
					() => { warningPopup.Close(true); }
				);

			Popup.Show(warningPopup);
		}
		
	}

	void OnGiftButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AudioSourceName.FEEDBACK, SimpleAudioEvent.GenericButton, 1f, false, 0f, 1f, false);
		
		Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;


		if (gigya.IsActiveCall(GigyaEventTypes.Login))
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Warn, "GiftSettingsTab - OnGiftButtonClicked - Tried to open friends view before login call has finished.");
		}
		else if (gigya.isLoggedIn || DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			// The false flag and the gifting callback set the picker to gift mode.
			chooseFriendsView.Open(false, OnFriendChosenForGifting);
		}
		else
		{
			warningPopup = ConfirmActionPopup.Create
				( DictionaryDeserializer.GetText("Settings_Gift_GiftNotLoggedIn"), DictionaryDeserializer.GetText("LoginButton"), 
					() => 
					{ 
						warningPopup.Close(true); 
						gigya.sendGigyaEvent(GigyaEventTypes.Login, new string[]{Gigya.PROVIDERS, DictionaryDeserializer.GetText("SocialLoginTitle")});
					},
					() => { warningPopup.Close(true); }
				);

			Popup.Show(warningPopup);
		}
	}

	#endregion

	#region Gifting

	void OnFriendChosenForGifting(Hashtable friendData)
	{
		var gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		// Without a UID, or with local gift testing on, the recipient becomes the player's own id.
		if (friendData.Contains("UID") && !DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			chosenFriendID = friendData["UID"].ToString();
		}
		else
		{
			chosenFriendID = gigya.GetUserId();
		}

		chooseGiftView.Open(chosenFriendID, OnGiftChosenForGifting, false);
	}

	void OnGiftChosenForGifting(AEStoreItem item, string texturePath)
	{
		// Counts copies of this store id among owned airplanes or buildings; any other item type
		// passes 0 to the amount view.
		int numInInventory = 0;
		if (item.Itemtype == AEStoreItemType.Airplanes)
		{
			numInInventory = AMCore.Instance.inventoryData.Airplanes.Count(i => i == item.Storeid);
		}
		else if (item.Itemtype == AEStoreItemType.Buildings)
		{
			numInInventory = AMCore.Instance.inventoryData.Buildings.Count(i => i == item.Storeid);
		}

		chooseAmountView.AmountChosenCallback = OnAmountChosenForGifting;
		chooseAmountView.Open(false, item, chosenFriendID, texturePath, numInInventory);
	}

	void OnAmountChosenForGifting(StoreGiftInfo giftInfo)
	{
		// One-shot: the callback is removed before the views close.
		chooseAmountView.AmountChosenCallback -= OnAmountChosenForGifting;
		chooseAmountView.Close();
		chooseGiftView.Close();
		chooseFriendsView.Close();

		currentGiftInfo = giftInfo;

		// The result popup shows right after sending, before the backend reports back.
		resultPopup = TradeResultPopup.Create(TradeResultPopup.TransactionType.Gift, TradeResultPopup.TransactionDirection.Sent, () => { resultPopup.Close(true); });

		Popup.Show(resultPopup);

		var gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Send to friend: " + giftInfo.friendID);
		// The amount goes as a string, and the last argument is the string "false".
		AMCore.Instance.BackendClient.GiftItem(gigya.GetUserId(), giftInfo.friendID, giftInfo.itemKey, giftInfo.amount.ToString(), "false");
	}

	void OnGiftItemCompleted ()
	{
		// If no gift is pending, the chooser closes and the inventory is left unchanged.
		if (currentGiftInfo == null)
		{
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "currentGiftInfo == null, cannot complete gift in Gift Tab");
			chooseGiftView.Close();
			return;
		}

		AEStoreItem item = AMCore.Instance.store.library.GetAssetByStoreId(currentGiftInfo.itemKey);
		Analytics.DoGiftSent(item, currentGiftInfo.friendID, currentGiftInfo.amount);

		// Inventory drops the sent amount only after backend completion, and only for airplanes
		// and buildings.
		if (item.Itemtype == AEStoreItemType.Airplanes)
		{
			AMCore.Instance.inventoryData.RemoveAirplane(currentGiftInfo.itemKey, false, currentGiftInfo.amount);
		}
		else if (item.Itemtype == AEStoreItemType.Buildings)
		{
			AMCore.Instance.inventoryData.RemoveBuilding(currentGiftInfo.itemKey, false, currentGiftInfo.amount);
		}
	}
	#endregion

	#region Requesting

	void OnFriendChosenForRequest(Hashtable friendData)
	{
		var gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		if (friendData.Contains("UID") && !DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			chosenFriendID = friendData["UID"].ToString();
		}
		else
		{
			chosenFriendID = gigya.GetUserId();
		}

		// Request from everyone, even if you don't own the item
		chooseGiftView.Open(chosenFriendID, OnGiftChosenForRequesting, true);
	}

	void OnGiftChosenForRequesting(AEStoreItem item, string texturePath)
	{
		chooseAmountView.AmountChosenCallback = OnAmountChosenForRequesting;
		// The amount view gets 10 where the gift path passes the owned count.
		chooseAmountView.Open(true, item, chosenFriendID, texturePath, 10);
	}

	void OnAmountChosenForRequesting(StoreGiftInfo giftInfo)
	{
		chooseAmountView.AmountChosenCallback -= OnAmountChosenForRequesting;
		chooseAmountView.Close();
		chooseGiftView.Close();
		chooseFriendsView.Close();

		currentRequestInfo = giftInfo;

		resultPopup = TradeResultPopup.Create(TradeResultPopup.TransactionType.Request, TradeResultPopup.TransactionDirection.Sent, () => { resultPopup.Close(true); } );

		Popup.Show(resultPopup);

		var gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		// The recipient id comes from friendName through GetIdFromName, not from friendID.
		AMCore.Instance.BackendClient.RequestItem(gigya.GetUserId(), gigya.GetIdFromName(giftInfo.friendName), giftInfo.itemKey, giftInfo.amount.ToString());
	}

	void OnRequestItemCompleted()
	{
		// Looks the item up with the library indexer rather than GetAssetByStoreId.
		AEStoreItem item = AMCore.Instance.store.library[currentRequestInfo.itemKey];
		Analytics.DoRequestSent(item, currentRequestInfo.friendID, currentRequestInfo.amount);

		chooseGiftView.Close();
	}

	void OnGiftItemFailed(TalriNix.ErrorCode obj)
	{ 
		chooseGiftView.Close();
	}
	void OnRequestItemFailed(TalriNix.ErrorCode obj)
	{ 
		chooseGiftView.Close();
	}
	#endregion

	public override void Open()
	{
		base.Open();

		HideDefaultItems();

		DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated += UpdateGiftItems;

		// The list fills in later, when OnTransactionsUpdated fires and runs UpdateGiftItems.
		DalneRix.Instance.socialNetworkingManager.socialTradingManager.CheckBackendForTransactions();

		OpenTutorial();
	}

	private void OpenTutorial()
	{
		Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;
		// The tutorial is offered only when logged in or when local gift testing is on.
		if ( !gigya.isLoggedIn && !DalneRix.Instance.debugMaster.LocalGiftTesting )
		{
			return;
		}

		List<ITutorialStep> steps = new List<ITutorialStep> ();

		steps.Add (new GiftingTabViewStep ());

		AMCore.Instance.tutorialManager.ShowTutorialOnce (steps);

	}

	public override void Close ()
	{
		base.Close();

		// Stops updates from rebuilding rows while the tab is closed.
		DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated -= UpdateGiftItems;

		DestroyAllItems();
	}

	private void HideDefaultItems()
	{
		giftItemTemplate.gameObject.SetActive(false);

		// Clears stale rows so nothing old shows while the backend check is pending.
		DestroyAllItems();
	}

	private void UpdateGiftItems()
	{
		DestroyAllItems();

		CreateGiftItems(DalneRix.Instance.socialNetworkingManager.socialTradingManager.Transactions());

		// This label depends on the row count; CreateGiftItems separately sets noTransactionsText
		// from the transaction count.
		noGiftsAndRequestsText.gameObject.SetActive(items.Count == 0);
	}

	private void CreateGiftItems(List<TradeTransaction> gifts)
	{
		foreach (TradeTransaction gift in gifts)
		{
			GiftListItem item = (GiftListItem)Instantiate(giftItemTemplate);
			item.transform.SetParent(giftItemTemplate.transform.parent, false);
			item.transform.localScale = Vector3.one;
			// Each row keeps its transaction; DestroyItemWithTransaction finds the row again by
			// comparing Gift with ==.
			item.Gift = gift;

			item.gameObject.SetActive(true);
			item.OnConfirmTransaction += OnConfirmTransaction;
			item.OnCancelTransaction += OnCancelTransaction;

			items.Add(item);
		}

		noTransactionsText.gameObject.SetActive(gifts.Count == 0);

		giftItemTemplate.gameObject.SetActive(false);

	}

	void OnCancelTransaction(TradeTransaction transaction)
	{
		// Declining calls the manager with false and removes the row at once, without waiting for
		// a reply.
		if(transaction.isRequest)
		{
			DalneRix.Instance.socialNetworkingManager.socialTradingManager.HandleRequest(transaction, false);
		}
		else
		{
			DalneRix.Instance.socialNetworkingManager.socialTradingManager.HandleGift(transaction.transactionId, false);
		}
		DestroyItemWithTransaction(transaction);
	}

	void OnConfirmTransaction(TradeTransaction transaction)
	{
		if(transaction.isRequest)
		{
			// Accepting a request opens the confirm view, and the row goes only when that view
			// reports acceptance.
			confirmRequestview.OnRequestAccepted += OnRequestAccepted;
			confirmRequestview.Open(transaction);
		}
		else
		{
			// Accepting a gift tells the manager, shows the received popup, then waits for
			// OnGiftAccepted.
			DalneRix.Instance.socialNetworkingManager.socialTradingManager.HandleGift(transaction.transactionId, true);

			resultPopup = TradeResultPopup.Create(TradeResultPopup.TransactionType.Gift, TradeResultPopup.TransactionDirection.Received, () => { resultPopup.Close(true); });

			Popup.Show(resultPopup);

			DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnGiftAccepted += OnGiftAccepted;
		}
	}

	void OnRequestAccepted(TradeTransaction transaction)
	{
		// One-shot: the handler removes itself on its first call.
		confirmRequestview.OnRequestAccepted -= OnRequestAccepted;

		DestroyItemWithTransaction(transaction);
	}

	void OnGiftAccepted(bool succesfull, TradeTransaction transaction)
	{
		DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnGiftAccepted -= OnGiftAccepted;

		// On failure, the row stays and nothing is added.
		if (succesfull)
		{
			AddTransactionToInventory(transaction);

			DestroyItemWithTransaction(transaction);
		}
	}

	void DestroyItemWithTransaction(TradeTransaction transaction)
	{
		// Find returns null if the row is already gone, and then nothing happens.
		var item = items.Find(i => i.Gift == transaction);
		if(item != null)
		{
			Destroy(item.gameObject);
			items.Remove(item);
		}
	}

	private void DestroyAllItems()
	{
		foreach (GiftListItem item in items)
		{
			Destroy(item.gameObject);
		}

		items.Clear();
	}

	private void AddTransactionToInventory(TradeTransaction transaction)
	{
		AEStoreItem item = AMCore.Instance.libraries.storeLibrary[transaction.storeKey];
		// Adds one copy per unit, e.g. amount 3 of an airplane calls AddAirplane three times.
		// Other item types, or an amount of 0 or less, add nothing.
		for(var i = 0; i < transaction.amount; i++)
		{
			if (item.Itemtype == AEStoreItemType.Airplanes)
			{
				AMCore.Instance.inventoryData.AddAirplane(item.Storeid);
			}
			else if (item.Itemtype == AEStoreItemType.Airports)
			{
				AMCore.Instance.inventoryData.AddAirport(item.Storeid);
			}
			else if (item.Itemtype == AEStoreItemType.Buildings)
			{
				AMCore.Instance.inventoryData.AddBuilding(item.Storeid);
			}
			else if (item.Itemtype == AEStoreItemType.Miscellaneous)
			{
				AMCore.Instance.inventoryData.AddMiscellaneous(item.Storeid);
			}
		}
	}
}
