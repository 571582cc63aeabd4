/*
 * Shows the current objective as a modal overlay with its poster, title, sub-objective rows or
 * invest-mode text, an animated progress slider and the reward panel. Show loads the objective,
 * subscribes to objective, currency and back-button events, and animates in; Hide unsubscribes and
 * animates out before deactivating. Progress changes call UpdateValues, which tweens the slider
 * and enables the continue button once it reaches 100. Continuing completes the objective and may
 * open the era unlock view. An advisor bubble shows the help text of the first unfinished
 * sub-objective that has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveOverlayView : BaseView
{
	[SerializeField]
	private CanvasGroup ownCanvasGroup;

	[SerializeField]
	private RectTransform window;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Text yearText;

	[SerializeField]
	private Image objectiveImage;

	[SerializeField]
	private Button objectiveImageContainer;

	[SerializeField]
	private Text objectiveTitleText;

	[SerializeField]
	private Text objectiveDescriptionText;

	[SerializeField]
	private ObjectiveOverlayRewardPanel rewardPanel;

	[SerializeField]
	private ObjectiveOverlayViewListItem listItemTemplate;

	[SerializeField]
	private Transform listItemContainer;

	[SerializeField]
	private Text investText;

	/// <summary>
	/// The running slider tween; UpdateValues checks it so a fill in progress is not restarted.
	/// </summary>
	private Tweener percentageSliderTween;

	[SerializeField]
	private Slider percentageSlider;

	[SerializeField]
	private Text percentageText;

	[SerializeField]
	private ObjectiveOverlayPhotoView photoView;

	[SerializeField]
	private Transform investModeLabel;

	/// <summary>
	/// Rows built for currentObjective in sub-objective order; ClearCurrentObjective relies on row
	/// i matching subobjectives[i].
	/// </summary>
	private List<ObjectiveViewListItem> subObjectives = new List<ObjectiveViewListItem>();

	/// <summary>
	/// Compared by reference in SetNewObjective, which skips rebuilding the same objective.
	/// </summary>
	private Objective currentObjective;

	[SerializeField]
	private TutorialViewContainer advisorHelpText;

	/// <summary>
	/// Text of the first unfinished sub-objective that has a description key. CheckHelpAvailability
	/// sets it, and it is shown when the advisor bubble is toggled.
	/// </summary>
	private string helpText;

	private void Start()
	{
		// The view starts inactive; Show activates it.
		base.gameObject.SetActive(false);
		this.listItemTemplate.gameObject.SetActive(false);
		// Collapses the advisor bubble to scale zero with no sound.
		this.HideAdvisorHelpText(false);
		this.closeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnCloseButtonClicked));
		this.objectiveImageContainer.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnObjectiveImageClicked));
	}

	private void OnDestroy()
	{
		this.RemoveListeners();
	}

	/// <summary>
	/// Currency changes matter only in invest mode, where progress comes from credits spent.
	/// </summary>
	private void OnSoftCurrencyChanged(InventoryData inventory, int amount, ChangeSoftCurrencyType type)
	{
		if (AMCore.Instance.objectiveManager.freeToPlay)
		{
			this.UpdateValues();
		}
	}

	private void OnFinishedObjective(Objective objective)
	{
		if (base.IsShowing)
		{
			this.UpdateValues();
		}
	}

	/// <summary>
	/// Subscribed to each sub-objective's OnSubObjectiveUpdated. The done flag is ignored; the
	/// bubble is hidden and the help text is recomputed.
	/// </summary>
	public void SubObjectiveUpdated(bool done)
	{
		if (!base.IsShowing)
		{
			return;
		}
		this.HideAdvisorHelpText(true);
		this.CheckHelpAvailability();
	}

	private void OnSetNewObjective(Objective objective)
	{
		this.SetNewObjective(objective);
	}

	public override void Show()
	{
		base.Show();
		// The objective is set before listeners are added and before activation, so UpdateValues
		// below already sees it.
		this.SetNewObjective(AMCore.Instance.objectiveManager.getCurrentObjective());
		this.SetListeners();
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "FastWhoosh", 1f, false, 0f, 1f, false);
		AMCore.Instance.UI.InventoryView.Hide();
		AMCore.Instance.UI.HudView.ObjectiveView.Hide(true);
		AMCore.Instance.UI.HudView.CurrencyView.Hide();
		AMCore.Instance.UI.BuildingInventoryView.Hide();
		base.gameObject.SetActive(true);
		this.UpdateValues();
		this.ownCanvasGroup.alpha = 0f;
		this.window.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		// Killing without completing stops a pending Hide tween, so its OnComplete cannot
		// deactivate a view that has been reopened.
		this.ownCanvasGroup.DOKill(false);
		this.ownCanvasGroup.DOFade(1f, 0.35f);
		this.window.DOKill(false);
		this.window.DOScale(Vector3.one, 0.35f);
		this.investModeLabel.gameObject.SetActive(AMCore.Instance.objectiveManager.freeToPlay);
		this.rewardPanel.OnOpenenedObjectiveView();
		// The slider holds a float, hence Mathf.Approximately; the debug skip flag enables the
		// button whatever the progress. If the slider is still below 100 here, the fill tween's
		// OnComplete enables the button later.
		this.rewardPanel.SetContinueButtonInteractable(Mathf.Approximately(this.percentageSlider.value, 100f) || DalneRix.Instance.debugMaster.EnableObjectiveSkipping);
		this.HideAdvisorHelpText(false);
		this.CheckHelpAvailability();
	}

	public override void Hide()
	{
		// Listeners are removed at once, while deactivation waits for the 0.45 s scale-down, so
		// events stop reaching the closing view.
		base.Hide();
		this.RemoveListeners();
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "FastWhoosh", 1f, false, 0f, 1f, false);
		// Only the HUD objective and currency views are shown again; the inventory views that Show
		// hid are not.
		AMCore.Instance.UI.HudView.ObjectiveView.Show(true);
		AMCore.Instance.UI.HudView.CurrencyView.Show();
		this.ownCanvasGroup.DOKill(false);
		this.ownCanvasGroup.DOFade(0f, 0.2f);
		this.window.DOKill(false);
		this.window.DOScale(0.2f, 0.45f).OnComplete(delegate
		{
			base.gameObject.SetActive(false);
		});
	}

	private void OnCloseButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "GenericButton", 1f, false, 0f, 1f, false);
		this.Hide();
	}

	private void OnVideoRewardPlayed()
	{
	}
	private void OnContinueButtonClicked()
	{

		// Read before completeAndGotoNext so the era check and lookup use the objective whose
		// button was pressed.
		Objective objective = AMCore.Instance.objectiveManager.getCurrentObjective();
        bool isEra = objective.rewardData.rewards.Count(a => a.type == RewardType.era) > 0;


		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "GenericButton", 1f, false, 0f, 1f, false);
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "ObjectiveCompleted", 1f, false, 0f, 1f, false);

        // Passes true when objective skipping is enabled or in invest mode.
        AMCore.Instance.objectiveManager.completeAndGotoNext(DalneRix.Instance.debugMaster.EnableObjectiveSkipping || AMCore.Instance.objectiveManager.freeToPlay);

        rewardPanel.SetContinueButtonInteractable(false);


		this.Hide();
		// Reset to zero so the next objective's progress fills from the start rather than snapping
		// down in UpdateValues.
		this.percentageSlider.value = 0f;


        if (isEra)
        {
            // FirstOrDefault cannot return null here because isEra proved an era reward exists.
            // The era title key ends with its identifier, and the year is read after completion.
            Reward reward = objective.rewardData.rewards.FirstOrDefault(r => r.type == RewardType.era);
            AMCore.Instance.UI.UnlockEraView.Show(AMCore.Instance.objectiveManager.CurrentYear, DictionaryDeserializer.GetText("UnlockEraScreen_Era" + reward.identifier, true), 0.2f, 0.4f);
        }
	}

	private void OnObjectiveImageClicked()
	{
		this.photoView.Open(this.objectiveImage, this.currentObjective);
		DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "GenericButton", 1f, false, 0f, 1f, false);
	}

	/// <summary>
	/// Three cases: a slider below the target tweens up, one above snaps down, and an equal one
	/// only refreshes the text. E.g. slider 40 and percentageDone 75 tween from 40 to 75 over 1.3
	/// s.
	/// </summary>
	private void UpdateValues()
	{
		this.UpdatePercentageText();
		if (this.percentageSlider.value < (float)this.currentObjective.percentageDone)
		{
			// A running tween is left alone, so a higher target that arrives meanwhile is picked
			// up only by a later call.
			if (this.percentageSliderTween != null && this.percentageSliderTween.IsPlaying())
			{
				return;
			}
			if (!AMCore.Instance.objectiveManager.freeToPlay)
			{
				DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "FillUpSound", 1f, false, 0f, 1f, false);
			}
			this.percentageSliderTween = this.percentageSlider.DOValue((float)this.currentObjective.percentageDone, 1.3f, false).SetEase(Ease.InOutCubic).OnComplete(delegate
			{
				// Only this tween path enables the button; the snap-down branch never enables it.
				if (this.currentObjective.percentageDone == 100)
				{
					DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "TimelineNormalUnlocked", 1f, false, 0f, 1f, false);
					this.rewardPanel.SetContinueButtonInteractable(true);
				}
			}).OnUpdate(delegate
			{
				this.UpdatePercentageText();
			});
		}
		else if (this.percentageSlider.value > (float)this.currentObjective.percentageDone)
		{
			// Snaps without animation; continue is disabled unless the objective is at 100.
			this.percentageSlider.value = (float)this.currentObjective.percentageDone;
			this.UpdatePercentageText();
			if (this.currentObjective.percentageDone < 100)
			{
				this.rewardPanel.SetContinueButtonInteractable(false);
			}
		}
	}

	/// <summary>
	/// Invest mode shows credits spent against the price, e.g. 1500 and 10000 give "1,500 /
	/// 10,000". Otherwise the slider value is rounded to a whole percent, e.g. 62.6 gives "63%".
	/// </summary>
	private void UpdatePercentageText()
	{
		if (AMCore.Instance.objectiveManager.freeToPlay)
		{
			if (this.currentObjective != null)
			{
				this.percentageText.text = string.Format("{0:#,##0} / {1:#,##0}", this.currentObjective.CreditsSpend, this.currentObjective.priceForThisObjective);
			}
			else
			{
				this.percentageText.text = string.Format("{0:0}%", this.percentageSlider.value);
			}
		}
		else
		{
			this.percentageText.text = string.Format("{0:0}%", this.percentageSlider.value);
		}
	}

	/// <summary>
	/// Returns early for the same objective, so reopening keeps its rows and slider. Invest mode
	/// swaps the sub-objective list for the invest text and uses fixed title and description keys.
	/// </summary>
	private void SetNewObjective(Objective objective)
	{
		if (this.currentObjective == objective)
		{
			return;
		}
		this.ClearCurrentObjective();
		this.currentObjective = objective;
		if (AMCore.Instance.objectiveManager.freeToPlay)
		{
			this.investText.gameObject.SetActive(true);
			this.listItemContainer.gameObject.SetActive(false);
			this.investText.text = DictionaryDeserializer.GetDynamicText("ObjectiveOverlay_InvestInfo", new DictionaryTextVariable[]
			{
				new DictionaryTextVariable("Amount", string.Format("{0:#,##0}", objective.priceForThisObjective))
			});
		}
		else
		{
			this.listItemContainer.gameObject.SetActive(true);
			this.investText.gameObject.SetActive(false);
			this.SetSubObjectives(objective);
		}
		// A poster key containing missing_photo hides both the image and its click target.
		bool flag = !objective.techtreeDecorationData.posterKey.Contains("missing_photo");
		if (flag)
		{
			this.objectiveImageContainer.gameObject.SetActive(true);
			Texture2D texture2D = DalneRix.Instance.textureLoader[objective.techtreeDecorationData.posterKey];
			// If the texture is not loaded, the image keeps its previous sprite.
			if (texture2D != null)
			{
				this.objectiveImage.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f));
				// The fitter gets width over height, e.g. 1024 by 512 gives 2.
				this.objectiveImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)texture2D.width / (float)texture2D.height;
			}
		}
		else
		{
			this.objectiveImageContainer.gameObject.SetActive(false);
		}
		this.yearText.text = objective.year.ToString();
		if (AMCore.Instance.objectiveManager.freeToPlay)
		{
			this.objectiveTitleText.text = DictionaryDeserializer.GetText("Objectiveoverlay_InvestModeTitle", true);
			this.objectiveDescriptionText.text = DictionaryDeserializer.GetText("Objectiveoverlay_InvestModeDescription", true);
		}
		else
		{
			this.objectiveTitleText.text = DictionaryDeserializer.GetText(objective.titleDictionaryKey, true);
			// The description key is built from the year, e.g. year 1950 gives
			// Objective1950Description.
			this.objectiveDescriptionText.text = DictionaryDeserializer.GetText("Objective" + objective.year.ToString() + "Description", true);
		}
		// Without reward data the panel is deactivated and SetButton is skipped, because SetButton
		// reads the rewards list.
		if (objective.rewardData != null)
		{
			this.rewardPanel.DisplayRewards(objective);
			this.rewardPanel.SetButton(objective, new UnityEngine.Events.UnityAction(this.OnContinueButtonClicked), new Action(this.OnVideoRewardPlayed));
		}
		else
		{
			this.rewardPanel.gameObject.SetActive(false);
		}
		// While hidden, Show calls UpdateValues itself after activation.
		if (base.IsShowing)
		{
			this.UpdateValues();
		}
	}

	/// <summary>
	/// Each row's title key uses the 1-based index, e.g. year 1950 and i 0 give
	/// Objective1950Sub1Title. A row gets the current done state before it subscribes, so it is
	/// correct before any event fires.
	/// </summary>
	private void SetSubObjectives(Objective objective)
	{
		for (int i = 0; i < objective.subobjectives.Count; i++)
		{
			ObjectiveOverlayViewListItem objectiveOverlayViewListItem = this.CreateNewListItem();
			string text = "Objective" + objective.year.ToString();
			string key = text + "Sub" + (i + 1) + "Title";
			objectiveOverlayViewListItem.SetDescription(DictionaryDeserializer.GetText(key, true));
			objectiveOverlayViewListItem.SetObjective(objective.subobjectives[i]);
			objectiveOverlayViewListItem.SetHelpButton(objective, i, objective.subobjectives[i]);
			objectiveOverlayViewListItem.OnSubObjectiveUpdated(objective.subobjectives[i].done);
			objective.subobjectives[i].OnSubObjectiveUpdated += new Action<bool>(objectiveOverlayViewListItem.OnSubObjectiveUpdated);
			// The view listens too, so the advisor help is refreshed whenever any sub-objective
			// changes.
			objective.subobjectives[i].OnSubObjectiveUpdated += new Action<bool>(this.SubObjectiveUpdated);
			objectiveOverlayViewListItem.gameObject.SetActive(true);
			this.subObjectives.Add(objectiveOverlayViewListItem);
		}
	}

	/// <summary>
	/// Removing a freshly created delegate works because delegates compare equal by target and
	/// method. Rows are destroyed only up to the number built, and the list is replaced.
	/// </summary>
	private void ClearCurrentObjective()
	{
		if (this.currentObjective == null)
		{
			return;
		}
		this.objectiveTitleText.text = string.Empty;
		for (int i = 0; i < this.currentObjective.subobjectives.Count; i++)
		{
			this.currentObjective.subobjectives[i].OnSubObjectiveUpdated -= new Action<bool>(this.SubObjectiveUpdated);
			if (this.subObjectives != null && i < this.subObjectives.Count)
			{
				this.currentObjective.subobjectives[i].OnSubObjectiveUpdated -= new Action<bool>(this.subObjectives[i].OnSubObjectiveUpdated);
				UnityEngine.Object.Destroy(this.subObjectives[i].gameObject);
			}
		}
		this.subObjectives = new List<ObjectiveViewListItem>();
	}

	private ObjectiveOverlayViewListItem CreateNewListItem()
	{
		ObjectiveOverlayViewListItem objectiveOverlayViewListItem = UnityEngine.Object.Instantiate<ObjectiveOverlayViewListItem>(this.listItemTemplate);
		// SetParent keeps world scale, so local scale is reset to one to undo any scaling of the
		// container, such as the window's scale-in tween.
		objectiveOverlayViewListItem.transform.SetParent(this.listItemContainer);
		objectiveOverlayViewListItem.transform.SetAsLastSibling();
		objectiveOverlayViewListItem.transform.localScale = Vector3.one;
		return objectiveOverlayViewListItem;
	}

	/// <summary>
	/// Called from Show and undone by RemoveListeners in Hide and OnDestroy; each Combine here
	/// needs a matching Remove with the same target and method.
	/// </summary>
	private void SetListeners()
	{
        UI ui = AMCore.Instance.UI;
		// The Android back button closes the overlay while it is shown.
		ui.OnAndroidBackButtonPressed = (Action)Delegate.Combine(ui.OnAndroidBackButtonPressed, new Action(this.Hide));
		TutorialViewContainer tutorialViewContainer = this.advisorHelpText;
		tutorialViewContainer.BackgroundClicked = (Action)Delegate.Combine(tutorialViewContainer.BackgroundClicked, new Action(this.OnAdvisorHelpButtonClicked));
        ObjectiveManager om = AMCore.Instance.objectiveManager;
		om.OnObjectiveNew = (UnityEngine.Events.UnityAction<Objective>)Delegate.Combine(om.OnObjectiveNew, new UnityEngine.Events.UnityAction<Objective>(this.OnSetNewObjective));
		ObjectiveManager om2 = AMCore.Instance.objectiveManager;
		om2.OnObjectiveCompleted = (UnityEngine.Events.UnityAction<Objective>)Delegate.Combine(om2.OnObjectiveCompleted, new UnityEngine.Events.UnityAction<Objective>(this.OnFinishedObjective));
		InventoryData in2 = AMCore.Instance.inventoryData;
		in2.OnSoftCurrencyChanged = (InventoryEvent)Delegate.Combine(in2.OnSoftCurrencyChanged, new InventoryEvent(this.OnSoftCurrencyChanged));
	}

	private void RemoveListeners()
	{

        UI ui = AMCore.Instance.UI;
		ui.OnAndroidBackButtonPressed = (Action)Delegate.Remove(ui.OnAndroidBackButtonPressed, new Action(this.Hide));
		TutorialViewContainer tutorialViewContainer = this.advisorHelpText;
		tutorialViewContainer.BackgroundClicked = (Action)Delegate.Remove(tutorialViewContainer.BackgroundClicked, new Action(this.OnAdvisorHelpButtonClicked));

		ObjectiveManager om = AMCore.Instance.objectiveManager;
		om.OnObjectiveNew = (UnityEngine.Events.UnityAction<Objective>)Delegate.Remove(om.OnObjectiveNew, new UnityEngine.Events.UnityAction<Objective>(this.OnSetNewObjective));
		ObjectiveManager om2 = AMCore.Instance.objectiveManager;
		om2.OnObjectiveCompleted = (UnityEngine.Events.UnityAction<Objective>)Delegate.Remove(om2.OnObjectiveCompleted, new UnityEngine.Events.UnityAction<Objective>(this.OnFinishedObjective));
		InventoryData in2 = AMCore.Instance.inventoryData;
		in2.OnSoftCurrencyChanged = (InventoryEvent)Delegate.Remove(in2.OnSoftCurrencyChanged, new InventoryEvent(this.OnSoftCurrencyChanged));
	}

	/// <summary>
	/// Tapping the bubble background toggles it; showing uses the last helpText found.
	/// </summary>
	private void OnAdvisorHelpButtonClicked()
	{
		if (this.advisorHelpText.Showing)
		{
			this.HideAdvisorHelpText(true);
		}
		else
		{
			this.ShowAdvisorHelpText(this.helpText, true);
		}
	}

	/// <summary>
	/// Scans sub-objectives in order and stops at the first unfinished one whose Description key
	/// exists; helpText is overwritten only when such a key is found.
	/// </summary>
	private void CheckHelpAvailability()
	{
		bool flag = false;
		if (this.currentObjective != null && this.currentObjective.subobjectives != null && this.currentObjective.subobjectives.Count > 0)
		{
			string text = "Objective" + this.currentObjective.year.ToString();
			for (int i = 0; i < this.currentObjective.subobjectives.Count; i++)
			{
				if (!this.currentObjective.subobjectives[i].done)
				{
					string key = text + "Sub" + (i + 1) + "Description";
					string text2 = string.Empty;
					if (DictionaryDeserializer.HasKey(key, out text2))
					{
						flag = true;
						this.helpText = text2;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty text leaves the bubble hidden. Running scale tweens are killed first so a hide in
	/// progress cannot override the show.
	/// </summary>
	public void ShowAdvisorHelpText(string text, bool transition)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		this.advisorHelpText.Setup(text, DictionaryDeserializer.GetText("Tutorial_TapToContinue", true), true);
		this.advisorHelpText.Showing = true;
		if (transition)
		{
            this.advisorHelpText.RectTransform.DOKill(false);
			this.advisorHelpText.RectTransform.DOScale(1f, 0.25f).SetEase(Ease.OutExpo);
			DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "FastWhoosh", 1f, false, 0f, 1f, false);
		}
		else
		{
			this.advisorHelpText.RectTransform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Showing is cleared at once, even while the scale-down is still animating.
	/// </summary>
	private void HideAdvisorHelpText(bool transition)
	{
		this.advisorHelpText.Showing = false;
		if (transition)
		{
			DalneRix.Instance.simpleAudioManager.Play(AudioCategory.Fx, "FastWhoosh", 1f, false, 0f, 1f, false);
            this.advisorHelpText.RectTransform.DOKill(false);
			this.advisorHelpText.RectTransform.DOScale(0f, 0.25f).SetEase(Ease.InExpo);
		}
		else
		{
			this.advisorHelpText.RectTransform.localScale = Vector3.zero;
		}
	}
}
