/*
 * Keeps the logged-in player's pending gifts and requests from other users in step with the game
 * backend, and sends the player's accept or decline answers. Awake hooks Gigya responses and
 * backend registration, then starts a polling coroutine that asks for either the full transaction
 * list or only a count. Results reach listeners through OnTransactionsUpdated or
 * OnTransactionsAmountUpdated. Accept and decline go to the backend with one-shot handlers; on
 * success the entry leaves the local list, the game is saved, and listeners and analytics are
 * told. Two flags keep at most one list request and one count request in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRAROZA;
using TalriNix;
using TalriNix.Aviation;
using UnityEngine;

/// <summary>
/// One pending gift or request as shown to the player, built from a backend TransactionItem in
/// ParseTransactions.
/// </summary>
public class TradeTransaction
{
	public string storeKey;
	/// <summary>
	/// For requests this is the item's IngoingAmount; for gifts it is OutgoingAmount.
	/// </summary>
	public int amount;
	public string fromUserName;
	internal string fromUserID; // used for Analytics
	public int transactionId; // Used for giving confirmation that the transaction has been accepted
	/// <summary>
	/// True when the backend transaction type is 5. Accepting one of these charges soft currency in
	/// OnRequestAcceptedComplete.
	/// </summary>
	public bool isRequest;
}

public class SocialTradingManager : MonoBehaviour
{
	public static string TIMEOUT = "Timeout";
	public static string NO_CONNECTION = "No Connection";
	
	public System.Action OnTransactionsUpdated;
	public System.Action<int> OnTransactionsAmountUpdated;
	/// <summary>
	/// Reports the outcome of a gift answer. It sends (true, transaction) only after an accepted
	/// gift, and (false, null) after a decline or any failure.
	/// </summary>
	public TransactionHandler OnGiftAccepted;
	/// <summary>
	/// Reports true only when an accepted request was found locally and paid for. Declines,
	/// failures and unmatched IDs report false.
	/// </summary>
	public GiftUserHandler OnRequestAccepted;
	
	Gigya gigya;
	
	/// <summary>
	/// Set while a list request or a count request is pending, so polls and login events don't
	/// start a second one. The completion handler and the failure handler both clear it.
	/// </summary>
	bool checkingTransactions;
	bool checkingTransactionAmount;
	
	public void Awake()
	{
		// Reading the property creates the Gigya component if SocialNetworkingManager has not done
		// so yet. The cached reference is used for user IDs and friend names.
		gigya = DalneRix.Instance.socialNetworkingManager.Gigya;
		
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse += OnGigyaResponse;
		
		AMCore.Instance.BackendClient.OnRegisterUserComplete.AddListener(OnRegisterUserComplete);
		AMCore.Instance.BackendClient.OnRegisterUserFailed.AddListener(OnRegisterUserFailed);
		
		StartCoroutine(CheckTransactionsRoutine());
	}
	
	void OnRegisterUserComplete(RegistrationItem registrationItem)
	{
		// New users skip the count at login (see OnGigyaResponse), so it is fetched here once
		// their registration completes.
		CheckBackendForTransactionsAmount();
	}
	
	void OnRegisterUserFailed(ErrorCode errorCode)
	{
		Log.Do(BRAROZA.DebugPriority.HIGH, "[STM] OnRegisterUserFailed");
	}
	
	public void Dispose()
	{
		// Reverses the subscriptions made in Awake; SocialNetworkingManager calls this from its
		// OnDestroy.
		gigya = null;
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse -= OnGigyaResponse;
		AMCore.Instance.BackendClient.OnRegisterUserComplete.RemoveListener(OnRegisterUserComplete);
		AMCore.Instance.BackendClient.OnRegisterUserFailed.RemoveListener(OnRegisterUserFailed);
	}
	
	private List<TradeTransaction> receivedTransactions = new List<TradeTransaction>();
	
	/// <summary>
	/// Returns the internal list itself rather than a copy, so callers see later Clear and Remove
	/// changes, and any edit they make changes this manager's state.
	/// </summary>
	public List<TradeTransaction> Transactions()
	{
		return receivedTransactions;
	}
	
	void OnGigyaResponse(GigyaEventTypes type, string status, object result)
	{
		if (type == GigyaEventTypes.Login || type == GigyaEventTypes.AutoLogin)
		{
			// for debugging
			if (DalneRix.Instance.sceneTransitionManager.currentScene == SceneTransitionManager.GameScene.gameScene)
			{
				Log.Do(BRAROZA.DebugPriority.HIGH, "Gigya login @ SocialTradingManager.");
			}
		}
		
		// Failed responses of any type stop here, so a failed login or logout neither fetches nor
		// clears transactions.
		if (status == Gigya.FAILED_STATUS)
		{
			return;
		}
		
		switch (type)
		{
		case GigyaEventTypes.Login:
		case GigyaEventTypes.AutoLogin:
			// Known users fetch the pending count right away; new users get it from
			// OnRegisterUserComplete instead.
			if (!gigya.IsNewUser(null))
			{
				// get backend for suggestions and gifts
				CheckBackendForTransactionsAmount();
			}
			break;
				
		case GigyaEventTypes.Logout:
			ClearTransactions();
			break;
				
		default:
			break;
		}
	}
	
	private IEnumerator CheckTransactionsRoutine()
	{
		// The first check waits two seconds, and after that one check runs every
		// CHECK_GIFTS_INTERVAL seconds. The loop ends once it finds the GameObject inactive, and
		// nothing here starts it again.
		yield return new WaitForSeconds(2f);
		while (gameObject.activeSelf)
		{
			// The full list is fetched only while the gift tab of the settings view is open;
			// otherwise only the count is fetched.
			if (AMCore.Instance.UI != null && AMCore.Instance.UI.SettingsView.currentTab is GiftSettingsTab)
			{
				CheckBackendForTransactions();
			}
			else
			{
				CheckBackendForTransactionsAmount();
			}
			
			yield return new WaitForSeconds(GameParameters.CHECK_GIFTS_INTERVAL);
		}
	}
	
	
	public void CheckBackendForTransactionsAmount()
	{
		// Does nothing unless the player is logged in or the LocalGiftTesting debug switch is on.
		if (!DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn && !DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			return;
		}
		
		string gid = DalneRix.Instance.socialNetworkingManager.Gigya.GetUserId();
		Log.Do(BRAROZA.DebugPriority.HIGH, "SocialTradingManager - CheckBackendForTransactionsAmount\nGID=" + gid + "\ncheckingTransactionAmount=" + checkingTransactionAmount);
		
		// While a count request is pending, further calls only log. OnCountTransactionsCompleted
		// or OnCountTransactionsFailed clears the flag.
		if (checkingTransactionAmount == false)
		{
			checkingTransactionAmount = true;
			
			// Listeners are added for every request, and each handler removes its own.
			AMCore.Instance.BackendClient.OnCountTransactionsComplete.AddListener(OnCountTransactionsCompleted);
			AMCore.Instance.BackendClient.OnCountTransactionsFailed.AddListener(OnCountTransactionsFailed);
			AMCore.Instance.BackendClient.CountTransactions(gid);
		}
	}
	
	public void CheckBackendForTransactions()
	{
		if (!DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn && !DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			return;
		}
		
		string gid = DalneRix.Instance.socialNetworkingManager.Gigya.GetUserId();
		Log.Do(BRAROZA.DebugPriority.HIGH, "SocialTradingManager - CheckBackendForTransactions\nGID=" + gid + "\ncheckingTransactions=" + checkingTransactions);
		
		// Same single-request guard as the count check; OnCheckTransactionsCompleted or
		// OnCheckTransactionsFailed clears it.
		if (checkingTransactions == false)
		{
			checkingTransactions = true;

			AMCore.Instance.BackendClient.OnCheckTransactionsComplete.AddListener(OnCheckTransactionsCompleted);
			AMCore.Instance.BackendClient.OnCheckTransactionsFailed.AddListener(OnCheckTransactionsFailed);
			AMCore.Instance.BackendClient.CheckTransactions(gid);
		}
	}
	
	void OnCheckTransactionsCompleted(List<TransactionItem> transactions)
	{
		AMCore.Instance.BackendClient.OnCheckTransactionsComplete.RemoveListener(OnCheckTransactionsCompleted);
		// The flag is cleared before parsing, so the next poll can send a new request.
		checkingTransactions = false;
		
		ParseTransactions(transactions);
		
		Log.Do(BRAROZA.DebugPriority.HIGH, "SocialTradingManager - OnCheckTransactionsCompleted Amount = " + transactions.Count);
	}
	
	void OnCountTransactionsCompleted(TransactionAmountItem item)
	{
		AMCore.Instance.BackendClient.OnCountTransactionsComplete.RemoveListener(OnCountTransactionsCompleted);
		checkingTransactionAmount = false;
		
		NotifyTransactionAmount(item.amount);
		
		Log.Do(BRAROZA.DebugPriority.HIGH, "SocialTradingManager - OnCountTransactionsCompleted Amount = " + item.amount);
	}
	
	void OnCheckTransactionsFailed(ErrorCode error)
	{
		AMCore.Instance.BackendClient.OnCheckTransactionsFailed.RemoveListener(OnCheckTransactionsFailed);
		checkingTransactions = false;
		
		Log.Do(BRAROZA.DebugPriority.MED, "SocialTradingManager - OnCheckTransactionsFailed ErrorCode=" + error);
	}
	
	void OnCountTransactionsFailed(ErrorCode error)
	{
		AMCore.Instance.BackendClient.OnCountTransactionsFailed.RemoveListener(OnCountTransactionsFailed);
		checkingTransactionAmount = false;
		
		Log.Do(BRAROZA.DebugPriority.MED, "SocialTradingManager - OnCountTransactionsFailed ErrorCode=" + error);
	}
	
	void NotifyTransactionAmount(int amount = 0)
	{
		if (OnTransactionsAmountUpdated != null)
		{
			OnTransactionsAmountUpdated(amount);
		}
	}
	
	/// <summary>
	/// Replaces the whole list with the backend's answer on each full check. For example, a type 5
	/// item with IngoingAmount 3 becomes a request of amount 3. Any other type with OutgoingAmount
	/// 2 becomes a gift of amount 2.
	/// </summary>
	void ParseTransactions(List<TransactionItem> transactions)
	{
		Log.Do(BRAROZA.DebugPriority.HIGH, "SocialTradingManager - ParseTransactions amount=" + transactions.Count);
		
		receivedTransactions.Clear();
		
		foreach (TransactionItem item in transactions)
		{
			TradeTransaction transaction = new TradeTransaction();
			
			transaction.storeKey = item.SID;
			transaction.amount = (item.TransactionType != 5 ? item.OutgoingAmount : item.IngoingAmount);
			// The sender's name comes from the Gigya friend lookup of SenderID, and the raw ID is
			// kept for analytics.
			transaction.fromUserName = gigya.GetFriendNameFromId(item.SenderID);
			transaction.fromUserID = item.SenderID;
			transaction.transactionId = item.ID;
			transaction.isRequest = (item.TransactionType == 5);
			
			receivedTransactions.Add(transaction);
		}
		
		if (OnTransactionsUpdated != null)
		{
			OnTransactionsUpdated();
		}
	}
	
	/// <summary>
	/// Finds the first entry with the given transaction ID and removes it. Returns null when no
	/// entry matches, for example after ClearTransactions or a newer ParseTransactions dropped it.
	/// Listeners are notified only when something was removed.
	/// </summary>
	TradeTransaction removeTransactionFromList(int id)
	{
		TradeTransaction removed = null;
		
		removed = receivedTransactions.Find(delegate(TradeTransaction item){
			return (item.transactionId == id);
		});
		
		Log.Do(BRAROZA.DebugPriority.HIGH, "removeTransactionFromList: " + (removed != null ? removed.storeKey : "null"));
		
		if (removed != null)
		{			
			receivedTransactions.Remove(removed);
			
			if (OnTransactionsUpdated != null)
			{
				OnTransactionsUpdated();
			}
		}

		return removed;
	}
	
	/// <summary>
	/// Sends the player's answer to a gift with the ID as a string plus the player's user ID; the
	/// result comes back through one-shot handlers.
	/// </summary>
	public void HandleGift(int transactionId, bool accepted)
	{
		if (accepted)
		{
			AMCore.Instance.BackendClient.OnAcceptGiftComplete.AddOnce(OnGiftAcceptedComplete);
			AMCore.Instance.BackendClient.OnAcceptGiftFailed.AddOnce(OnGiftAcceptFailed);
			AMCore.Instance.BackendClient.AcceptGift(transactionId.ToString(), gigya.GetUserId());
		}
		else
		{
			AMCore.Instance.BackendClient.OnDeclineGiftComplete.AddOnce(OnGiftDeclinedComplete);
			AMCore.Instance.BackendClient.OnDeclineGiftFailed.AddOnce(OnGiftDeclinedFailed);
			AMCore.Instance.BackendClient.DeclineGift(transactionId.ToString(), gigya.GetUserId());
		}
	}
	
	/// <summary>
	/// Like HandleGift, but for requests; only the transaction's ID is sent.
	/// </summary>
	public void HandleRequest(TradeTransaction transaction, bool accepted)
	{
		if (accepted)
		{
			AMCore.Instance.BackendClient.OnAcceptRequestComplete.AddOnce(OnRequestAcceptedComplete);
			AMCore.Instance.BackendClient.OnAcceptRequestFailed.AddOnce(OnRequestAcceptFailed);
			AMCore.Instance.BackendClient.AcceptRequest(transaction.transactionId.ToString(), gigya.GetUserId());
		}
		else
		{
			AMCore.Instance.BackendClient.OnDeclineRequestComplete.AddOnce(OnRequestDeclinedComplete);
			AMCore.Instance.BackendClient.OnDeclineRequestFailed.AddOnce(OnRequestDeclinedFailed);
			AMCore.Instance.BackendClient.DeclineRequest(transaction.transactionId.ToString(), gigya.GetUserId());
		}
	}
	
	void OnGiftAcceptedComplete(TransactionItem transaction)
	{
		// The transaction ID the backend returns is used to find the local entry, and the game is
		// saved after that entry is removed.
		TradeTransaction giftTransaction = removeTransactionFromList(transaction.ID);
		SaveChanges();
		
		if (OnGiftAccepted != null)
		{
			// Listeners get true even when no local entry matched, and the transaction passed is
			// then null.
			OnGiftAccepted(true, giftTransaction);
		}
		
		// Analytics
		if (giftTransaction != null)
		{
			AEStoreItem storeItem = AMCore.Instance.store.library[giftTransaction.storeKey];
			Analytics.DoGiftReceived(storeItem, true, giftTransaction.fromUserID, giftTransaction.amount);
		}
		
		Log.Do(BRAROZA.DebugPriority.HIGH, "Accept gift success");
	}
	
	void OnGiftAcceptFailed(ErrorCode error)
	{
		if (OnGiftAccepted != null)
		{
			OnGiftAccepted(false, null);			
		}
		
		Log.Do(BRAROZA.DebugPriority.LOW, "Accept gift failed: "+error);
	}
	
	void OnGiftDeclinedComplete(TransactionItem transaction)
	{
		TradeTransaction giftTransaction = removeTransactionFromList(transaction.ID);
		SaveChanges();
		
		if (OnGiftAccepted != null)
		{
			OnGiftAccepted(false, null);
		}
		
		// Analytics
		if (giftTransaction != null)
		{
			AEStoreItem storeItem = AMCore.Instance.store.library[giftTransaction.storeKey];
			Analytics.DoGiftReceived(storeItem, false, giftTransaction.fromUserID, giftTransaction.amount);
		}
		
		Log.Do(BRAROZA.DebugPriority.HIGH, "Declined gift success");
	}
	
	void OnGiftDeclinedFailed(ErrorCode error)
	{
		if (OnGiftAccepted != null)
		{
			OnGiftAccepted(false, null);
		}
		
		Log.Do(BRAROZA.DebugPriority.LOW, "Decline gift failed: "+error);
	}
	
	void OnRequestAcceptedComplete(TransactionItem transaction)
	{
		TradeTransaction requestTransaction = removeTransactionFromList(transaction.ID);
		SaveChanges();
		
		if (requestTransaction != null)
		{
			// Accepting a request costs soft currency equal to price times amount. For example, a
			// price of 10 and an amount of 3 give ChangeSoftCurrency(-30, true).
			AEStoreItem item = AMCore.Instance.store.library.GetAssetByStoreId(requestTransaction.storeKey);
			AMCore.Instance.inventoryData.ChangeSoftCurrency(-(item.SoftCurrencyPrice * requestTransaction.amount), true);

			if (OnRequestAccepted != null)
			{
				OnRequestAccepted(true);
			}
			
			// Analytics
			Analytics.DoRequestReceived(item, true, requestTransaction.fromUserID, requestTransaction.amount);
			
			Log.Do(BRAROZA.DebugPriority.HIGH, "Accept request success");
		}
		else if (OnRequestAccepted != null)
		{
			OnRequestAccepted(false);
		}
	}
	
	void OnRequestAcceptFailed(ErrorCode error)
	{
		if (OnRequestAccepted != null)
		{
			OnRequestAccepted(false);			
		}
		
		Log.Do(BRAROZA.DebugPriority.LOW, "Accept request failed: "+error);
	}
	
	void OnRequestDeclinedComplete(TransactionItem transaction)
	{
		TradeTransaction requestTransaction = removeTransactionFromList(transaction.ID);
		SaveChanges();
		
		if (OnRequestAccepted != null)
		{
			OnRequestAccepted(false);
		}
		
		// Analytics
		if (requestTransaction != null)
		{
			AEStoreItem item = AMCore.Instance.store.library.GetAssetByStoreId(requestTransaction.storeKey);
			Analytics.DoRequestReceived(item, false, requestTransaction.fromUserID, requestTransaction.amount);
		}
		Log.Do(BRAROZA.DebugPriority.HIGH, "Declined request success");
	}
	
	void OnRequestDeclinedFailed(ErrorCode error)
	{
		if (OnRequestAccepted != null)
		{
			OnRequestAccepted(false);
		}
		
		Log.Do(BRAROZA.DebugPriority.LOW, "Decline request failed: "+error);
	}
	
	/// <summary>
	/// Empties the list and notifies listeners; OnGigyaResponse calls this on logout.
	/// </summary>
	public void ClearTransactions()
	{
		receivedTransactions.Clear();
		
		if (OnTransactionsUpdated != null)
		{
			OnTransactionsUpdated();
		}
	}
	
	/// <summary>
	/// Writes the resume save package; called after each successful gift or request answer once the
	/// entry has been removed.
	/// </summary>
	void SaveChanges()
	{
		DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", true);
	}
}
