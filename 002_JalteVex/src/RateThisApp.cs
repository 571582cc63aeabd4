/*
 * Asks the player for a store rating, with a cool-down counted in launches and stored in
 * PlayerPrefs. Start lowers the stored counter once per component start. ShowPopup runs only when
 * this session has not shown it, the counter read at start was zero, and the never-show key is
 * absent. Showing the popup resets the counter to 6. A rating of 3 or more offers the store page;
 * a lower rating sets the never-show key. The base class destroys any duplicate instance and keeps
 * the survivor across scenes.
 */
using UnityEngine;
using System;

public class RateThisApp : UniqueMonoBehaviour
{
	private const int MIN_SESSIONS_BETWEEN_SHOWING = 6;
	private const int MIN_STARS_FOR_RATING = 3;
	private const int MIN_REQUIRED_YEAR = 1930;

	private BasePopup rateAppPopup;
	private BasePopup followupPopup;

	private string neverShowAgain = "RateThisApp";
	private string sessionsBeforeShowAgain = "SessionsBeforeShow";
	private bool shownThisSession = false;
	private int sessionsBeforeShowAgainAmount;

	void Start(){
		// Example: showing in launch S stores 6. Launches S+1 through S+6 read 6 down to 1 and
		// block the popup, and S+6 writes 0. Launch S+7 reads 0, so the popup can show again.
		sessionsBeforeShowAgainAmount = PlayerPrefs.GetInt(sessionsBeforeShowAgain, 0);
		if (sessionsBeforeShowAgainAmount > 0){
			PlayerPrefs.SetInt(sessionsBeforeShowAgain, sessionsBeforeShowAgainAmount - 1);
		}
	}

	public void UnlockedReward(RewardType type){
		// Only rewards unlocked at objectives of year 1930 or later count, and currency, era and
		// airplane inventory rewards are excluded.
		if (AMCore.Instance.objectiveManager.getCurrentObjective().year >= MIN_REQUIRED_YEAR
		    && type != RewardType.softCurrency
		    && type != RewardType.softCurrencyAdReward
		    && type != RewardType.hardCurrency
		    && type != RewardType.era
		    && type != RewardType.airplaneInventory) {
			ShowPopup();
		}
	}

	public void ForceShow(){
		// Skips every check and does not touch the counter or the session flag.
		rateAppPopup = RateAppPopup.Create(new Action<int>(OnButtonClicked), MIN_STARS_FOR_RATING);
		Popup.Show(rateAppPopup);
	}

	public void ShowPopup(){
		if (shownThisSession || sessionsBeforeShowAgainAmount > 0 || PlayerPrefs.HasKey(neverShowAgain))
			return;

		shownThisSession = true;
		PlayerPrefs.SetInt(sessionsBeforeShowAgain, MIN_SESSIONS_BETWEEN_SHOWING);
		rateAppPopup = RateAppPopup.Create(new Action<int>(OnButtonClicked), MIN_STARS_FOR_RATING);
		Popup.Show(rateAppPopup);
	}

	void OnButtonClicked(int rating)
	{
		rateAppPopup.Close(true);

		// Ratings from 3 upwards get the "rate us" follow-up; lower ratings get a confirm whose
		// buttons both just close it.
		if (rating >= MIN_STARS_FOR_RATING)
		{
			followupPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("RateThisAppPopup_ThanksForRating", true),
		                                              				 DictionaryDeserializer.GetText("RateThisAppPopup_RateUs", true),
		                                             				 new Action(OnFollowupOk),
		                                              				 new Action(OnFollowupCancel));
			Popup.Show(followupPopup);
		}
		else
		{
			// Only the key's presence matters, because ShowPopup checks it with HasKey; the stored
			// 0 is never read.
			PlayerPrefs.SetInt(neverShowAgain, 0);
			followupPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("RateThisAppPopup_ThanksForRating", true),
			                                             				 DictionaryDeserializer.GetText("RateThisAppPopup_Continue", true),
			                                             				 new Action(OnFollowupCancel),
			                                             				 new Action(OnFollowupCancel));
			Popup.Show(followupPopup);
		}
	}

	void OnFollowupOk()
	{
		followupPopup.Close(true);
		// Accepting also sets the never-show key, so the prompt never appears again.
		PlayerPrefs.SetInt(neverShowAgain, 0);
		OpenAppStore();
	}

	void OnFollowupCancel()
	{
		followupPopup.Close(true);
	}

	static void OpenAppStore() {    
		// Android market URI built from the bundle identifier.
		Application.OpenURL ("market://details?id=" + BuildParameters.AndroidBundleIdentifier); 
	}
}
