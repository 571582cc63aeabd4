/*
 * Shows a rewarded video ad and reports the result through onSuccess or onFail, with a retry popup
 * when no ad can be shown. A debug flag replaces the real ad with a yes/no popup and also makes
 * IsAdAvailable report true. Game time is paused while the ad is open and resumed when it closes.
 */
using System;
using DeltaDNAAds;
using DeltaDNA;

public static class VideoAdHelper {
	public static bool IsAdAvailable() {
		return DDNASmartAds.Instance.IsRewardedAdAvailable() || DalneRix.Instance.debugMaster.LocalVideoAdTesting;
	}

	public static void ShowAd(Action onSuccess, Action onFail) {
		if (DalneRix.Instance.debugMaster.LocalVideoAdTesting) {
			RunDebugFlow(onSuccess, onFail);
			return;
		}

		if (!IsAdAvailable()) {
			ShowFailedPopup(onSuccess, onFail, DictionaryDeserializer.GetText("Ads_Error"));
			return;
		}

		var rewardedAd = RewardedAd.Create();
		if(rewardedAd == null) {
			ShowFailedPopup(onSuccess, onFail, DictionaryDeserializer.GetText("Ads_Error"));
			return;
		}

		// Time is resumed on every close, and the reward flag alone decides which callback runs.
		rewardedAd.OnRewardedAdClosed += (hasEarnedReward) => {
			GameTime.Resume();
			if (hasEarnedReward) {
				onSuccess();
			} else {
				onFail();
			}
		};
		// Opening failures only log and offer a retry; neither callback runs until the user
		// answers that popup.
		rewardedAd.OnRewardedAdFailedToOpen += (reason) => {
			BRAROZA.Log.Do(BRAROZA.DebugPriority.High, "Failed to open video add: " + reason);
			ShowFailedPopup(onSuccess, onFail, DictionaryDeserializer.GetText("Ads_Error"));
		};
		rewardedAd.OnRewardedAdOpened += () => {
			GameTime.Pause();
		};
		rewardedAd.Show();
	}

	private static void ShowFailedPopup(Action onSuccess, Action onFail, string errorText) {
		// Declared before Create so the button lambdas can capture and close the popup they belong
		// to.
		BasePopup popup = null;

		popup = ConfirmActionPopup.Create(errorText, DictionaryDeserializer.GetText("TryAgain"), () => {
			popup.Close(true);
			// Retrying goes through ShowAd again, so a repeated failure opens another identical
			// popup until the user cancels.
			ShowAd(onSuccess, onFail);
		}, () => {
			popup.Close(true);
			onFail();
		});

		Popup.Show(popup);
	}

	private static void RunDebugFlow(Action onSuccess, Action onFail) {
		BasePopup popup = null;

		// Yes counts as a watched ad and No as a failure, both without showing a real ad.
		popup = ConfirmActionPopup.Create("Did you 'watch' an ad?", "Yes", () => {
			onSuccess();
			popup.Close(true);
		}, () => {
			onFail();
			popup.Close(true);
		});

		Popup.Show(popup);
	}

}
