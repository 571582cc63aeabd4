/*
 * Fills the objective overlay's reward section and drives its continue button and its ad-funded
 * bonus unlock. DisplayRewards rebuilds one row per reward from an inactive template, but sends
 * the ad-bonus reward to the unlock view instead of a row. SetButton picks the era or plain
 * continue button and wires the caller's click handler to it. The unlock button starts an ad, and
 * both the success and failure callbacks reapply the lock state and restore the continue button's
 * cached interactable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveOverlayRewardPanel : MonoBehaviour
{
	[SerializeField]
	private Button continueButton;

	[SerializeField]
    private Button unlockEraButton;

    [SerializeField]
    private BuyButton investButton;

	[SerializeField]
	private Material continueButtonHighlight;

	[SerializeField]
	private Sprite genericSoftCurrencySprite;

	[SerializeField]
	private Sprite genericHardCurrencySprite;

	[SerializeField]
	private Sprite genericAirplaneSprite;

	[SerializeField]
	private Sprite genericAirportSprite;

	[SerializeField]
	private Sprite genericEraSprite;

	[SerializeField]
	private Transform rewardContainer;

	[SerializeField]
	private ObjectiveOverlayRewardItem rewardTemplate;

	[SerializeField]
	private ObjectiveOverlayRewardUnlockView unlockView;

	[SerializeField]
	private GameObject plusRewardPanelGameObject;

	/// <summary>
	/// Set by SetButton and invoked only after a successful ad, so SetButton must have run before
	/// an ad can complete.
	/// </summary>
	private Action onVideoRewardPlayed;

	/// <summary>
	/// Rows created by CreatePanel for the current objective; destroyed and cleared at the start of
	/// each DisplayRewards.
	/// </summary>
	private List<ObjectiveOverlayRewardItem> rewardPanels = new List<ObjectiveOverlayRewardItem>();

	/// <summary>
	/// Whichever of continueButton or unlockEraButton SetButton last chose; null until then, and
	/// SetContinueButtonInteractable does nothing while it is null.
	/// </summary>
	private Button activeContinueButton;

	/// <summary>
	/// Interactable state of the continue button saved before an ad starts. It is written back
	/// when the ad finishes or fails.
	/// </summary>
	private bool cachedContinueButtonState;

    /// <summary>
    /// Rebuilds the reward rows for objective. An objective whose only rewards are ad bonuses gets
    /// no rows, so the container ends up hidden.
    /// </summary>
    public void DisplayRewards(Objective objective)
	{
		// Old rows go first so rows never pile up across objectives.
		this.RemoveOldRewardPanels();
		if (objective.rewardData != null)
		{
			this.rewardContainer.gameObject.SetActive(true);
			foreach (Reward current in objective.rewardData.rewards)
            {
                switch(current.type)
                {
                    case RewardType.softCurrencyAdReward:
        				this.unlockView.SetBonusAmount(current.identifier);
                        break;
                    default:
                        this.CreatePanel(current);
                        break;
                }

			}
			if (this.rewardPanels.Count == 0)
			{
				this.rewardContainer.gameObject.SetActive(false);
			}
		}
		else
		{
			this.rewardContainer.gameObject.SetActive(false);
		}
		// Lock state is reapplied even with no rewards, which also re-enables the unlock button.
		this.UpdateLockedRewards();
	}

	/// <summary>
	/// Reads objective.rewardData.rewards without a null check, so callers pass only objectives
	/// that have reward data. All three buttons are hidden first and only the chosen one is shown
	/// again; investButton stays hidden.
	/// </summary>
	public void SetButton(Objective objective, UnityEngine.Events.UnityAction OnButtonClicked, Action onVideoRewardPlayed)
	{
		this.onVideoRewardPlayed = onVideoRewardPlayed;
		this.continueButton.gameObject.SetActive(false);
        this.unlockEraButton.gameObject.SetActive(false);
        this.investButton.gameObject.SetActive(false);

		if (this.activeContinueButton != null)
		{
			// RemoveAllListeners clears the runtime listeners, so the previous objective's handler
			// cannot fire once this button is reused.
			this.activeContinueButton.onClick.RemoveAllListeners();
		}
        // Any era reward, e.g. one era among three rewards, selects the era button.
        bool isEra = objective.rewardData.rewards.Count(a => a.type == RewardType.era) > 0;
        if (isEra)
        {
            this.activeContinueButton = this.unlockEraButton;
        }
        else
        {
            this.activeContinueButton = this.continueButton;
        }
        this.activeContinueButton.gameObject.SetActive(true);
		this.activeContinueButton.onClick.AddListener(OnButtonClicked);
	}

	/// <summary>
	/// Returns early when the state is unchanged, so the punch and highlight play only on a change
	/// from false to true, not on repeated enables.
	/// </summary>
	public void SetContinueButtonInteractable(bool interactable)
	{
		if (this.activeContinueButton == null || this.activeContinueButton.interactable == interactable)
		{
			return;
		}
		this.activeContinueButton.interactable = interactable;
		if (interactable)
		{
			this.activeContinueButton.transform.DOPunchScale(new Vector3(0.1f, 0.1f), 0.2f, 10, 1f);
			this.activeContinueButton.image.material = this.continueButtonHighlight;
		}
		else
		{
			// A null material makes the image use the default UI material, which removes the
			// highlight.
			this.activeContinueButton.image.material = null;
		}
	}

	/// <summary>
	/// The unlock area is shown when an ad could play or the bonus is already unlocked; otherwise
	/// both the unlock view and the plus panel are hidden.
	/// </summary>
	public void OnOpenenedObjectiveView()
	{
		this.UpdateLockedRewards();
		if (VideoAdHelper.IsAdAvailable() || AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward)
		{
			this.unlockView.gameObject.SetActive(true);
            this.plusRewardPanelGameObject.SetActive(true);
		}
		else
		{
			this.unlockView.gameObject.SetActive(false);
            this.plusRewardPanelGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Besides syncing the lock mask, this re-enables the unlock button. It is also called after
	/// an ad finishes or fails, to undo OnVideoButtonClicked.
	/// </summary>
	private void UpdateLockedRewards()
	{
		if (AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward)
		{
			this.unlockView.Unlock();
		}
		else
		{
			this.unlockView.Lock();
		}
		this.unlockView.UpdateUnlockButtonState(true);
	}

	private void Awake()
	{
		// The template stays inactive; CreatePanel activates each copy.
		this.rewardTemplate.gameObject.SetActive(false);
		// Added once here rather than per objective, so the unlock button always starts the ad
		// flow.
		this.unlockView.UnlockButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnVideoButtonClicked));
	}

	private void OnVideoButtonClicked()
	{
		// The continue button's state is cached so either ad callback can restore it; while the ad
		// runs the button is disabled.
		if (this.activeContinueButton != null)
		{
			this.cachedContinueButtonState = this.activeContinueButton.interactable;
			this.SetContinueButtonInteractable(false);
		}
		// Makes the unlock button non-interactable and shows its loader while the ad is pending;
		// UpdateLockedRewards undoes this in both callbacks.
		this.unlockView.UpdateUnlockButtonState(false);
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "GenericButton", 1f, false, 0f, 1f, false);
		VideoAdHelper.ShowAd(new Action(this.OnAdWatched), new Action(this.OnFailedAdWatch));
	}

	private void OnAdWatched()
	{
        Analytics.DoAdWatchedEvent(AdvertisementSettings.SmartAdType.smartAd_BonusReward);
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "HappyPeople", 1f, false, 0f, 1f, false);
        this.unlockView.transform.DOPunchScale(Vector3.one * 0.5f, 0.5f, 5, 1f).SetDelay(0.2f);
		// The flag is stored before UpdateLockedRewards reads it, so the mask and unlock button
		// are hidden on this call.
		AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward = true;
		this.UpdateLockedRewards();
		this.SetContinueButtonInteractable(this.cachedContinueButtonState);
		this.onVideoRewardPlayed();
	}

	/// <summary>
	/// The unlock flag is left untouched on failure, so the view stays locked and its button
	/// becomes usable again.
	/// </summary>
	private void OnFailedAdWatch()
	{
		this.UpdateLockedRewards();
		this.SetContinueButtonInteractable(this.cachedContinueButtonState);
	}

	private void CreatePanel(Reward reward)
	{
		ObjectiveOverlayRewardItem objectiveOverlayRewardItem = UnityEngine.Object.Instantiate<ObjectiveOverlayRewardItem>(this.rewardTemplate);
		// Parented beside the template with worldPositionStays false, so the copy keeps the
		// template's local layout values.
		objectiveOverlayRewardItem.transform.SetParent(this.rewardTemplate.transform.parent, false);
		// Copies start inactive like the template, so each one must be activated.
		objectiveOverlayRewardItem.gameObject.SetActive(true);
		this.SetRewardCopy(objectiveOverlayRewardItem, reward);
		this.SetRewardTypeIcon(objectiveOverlayRewardItem, reward.type);
		this.rewardPanels.Add(objectiveOverlayRewardItem);
		// It refreshes after every row, so the lock state is also reapplied as each row
		// is added.
		this.UpdateLockedRewards();
	}

	private void RemoveOldRewardPanels()
	{
		foreach (ObjectiveOverlayRewardItem current in this.rewardPanels)
		{
			// Destroy takes effect at the end of the frame; the list is cleared right away so new
			// rows are tracked on their own.
			UnityEngine.Object.Destroy(current.gameObject);
		}
		this.rewardPanels.Clear();
	}

	/// <summary>
	/// Numeric rewards parse identifier as an int and add group separators, e.g. "12500" becomes
	/// "12,500" in an English culture; a non-numeric identifier throws FormatException. Types with
	/// no case, such as airplaneInventory, keep the template's text.
	/// </summary>
	private void SetRewardCopy(ObjectiveOverlayRewardItem panel, Reward reward)
	{
		Text rewardText = panel.RewardText;
		switch (reward.type)
		{
		case RewardType.softCurrency:
			rewardText.text = string.Format("{0:#,##0}", int.Parse(reward.identifier));
			break;
		case RewardType.softCurrencyAdReward:
			rewardText.text = string.Format("{0:#,##0}", int.Parse(reward.identifier));
			break;
		case RewardType.hardCurrency:
			rewardText.text = string.Format("{0:#,##0}", int.Parse(reward.identifier));
			break;
		case RewardType.airplaneUnlock:
			rewardText.text = DictionaryDeserializer.GetText("Unlocks", true) + " " + reward.identifier;
			break;
        case RewardType.airport:
			// The identifier comes first, e.g. identifier "3" gives "3 airport" when the localized
			// word is Airport.
			rewardText.text = reward.identifier + " " + DictionaryDeserializer.GetText("Airport", true).ToLower();
			break;
		case RewardType.era:
			// The era identifier is appended to the key, e.g. identifier 2 reads
			// Achievement_eras_unlockedTitle2.
			rewardText.text = DictionaryDeserializer.GetText("Achievement_eras_unlockedTitle" + reward.identifier, true);
			break;
		}
	}

	/// <summary>
	/// Both airplane reward types share one sprite, and the ad-bonus type reuses the soft-currency
	/// sprite; unmatched types keep the template's sprite.
	/// </summary>
	private void SetRewardTypeIcon(ObjectiveOverlayRewardItem panel, RewardType type)
	{
		Image rewardImage = panel.RewardImage;
		switch (type)
		{
		case RewardType.softCurrency:
			rewardImage.sprite = this.genericSoftCurrencySprite;
			break;
		case RewardType.hardCurrency:
			rewardImage.sprite = this.genericHardCurrencySprite;
			break;
		case RewardType.airplaneUnlock:
			rewardImage.sprite = this.genericAirplaneSprite;
			break;
		case RewardType.airplaneInventory:
			rewardImage.sprite = this.genericAirplaneSprite;
			break;
		case RewardType.airport:
			rewardImage.sprite = this.genericAirportSprite;
			break;
		case RewardType.era:
			rewardImage.sprite = this.genericEraSprite;
			break;
		case RewardType.softCurrencyAdReward:
			rewardImage.sprite = this.genericSoftCurrencySprite;
			break;
		}
	}
}
