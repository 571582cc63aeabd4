/*
 * Shows the current objective's year, title and progress in the HUD, and opens the objective
 * overlay when tapped. It subscribes to the objective manager's new and completed events in Start
 * and removes them in OnDestroy. For a new objective it clears the old rows, then uses one of two
 * lists. Free-to-play mode uses the investor list with a credits text, which Update refreshes when
 * the spent credits change. Story mode uses the story list, with one row per sub-objective bound
 * to that sub-objective's update event. A notify icon and a green image signal completion.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ObjectiveView : MonoBehaviour
{
	[SerializeField]
	private ObjectiveViewListItem listItemTemplate;

	[SerializeField]
	private Text currentYearText;

	[SerializeField]
	public Button objectiveInfoButton;

	[SerializeField]
	private Button backgroundButton;

	[SerializeField]
	private GameObject objectiveInfoButtonNotify;

	[SerializeField]
	private Text objectiveTitleText;

	[SerializeField]
	private RectTransform background;

	[SerializeField]
	private Image greenImage;

	[SerializeField]
	private CanvasGroup ownCanvasGroup;

	[SerializeField]
	private RectTransform investorModeObjectiveList;

	[SerializeField]
	private RectTransform storyModeObjectiveList;

	[SerializeField]
	private Text investorModeSubobjectiveText;

	/// <summary>
	/// Row i belongs to sub-objective i of currentObjective; clearing and completed mode both rely
	/// on this index match.
	/// </summary>
	private List<ObjectiveViewListItem> subObjectives = new List<ObjectiveViewListItem>();

	public bool AllowOpeningObjectiveView = true;

	private Objective currentObjective;

	/// <summary>
	/// Points at the list that new rows are parented to and that visibility toggles. It starts as
	/// the story list and is replaced by SetObjectiveList.
	/// </summary>
	private Transform currentObjectiveList;

	/// <summary>
	/// Starts at 0, so Update writes the investor text on the first frame in which the spent
	/// credits are nonzero.
	/// </summary>
	private int cachedInvestedCredits;

	private void Start()
	{
		currentObjectiveList = storyModeObjectiveList;
		objectiveInfoButton.onClick.AddListener(OnObjectiveInfoButtonTapped);
		backgroundButton.onClick.AddListener(OnBackgroundTapped);
		AMCore.Instance.objectiveManager.OnObjectiveNew = (UnityAction<Objective>)Delegate.Combine(AMCore.Instance.objectiveManager.OnObjectiveNew, new UnityAction<Objective>(SetObjective));
		AMCore.Instance.objectiveManager.OnObjectiveCompleted = (UnityAction<Objective>)Delegate.Combine(AMCore.Instance.objectiveManager.OnObjectiveCompleted, new UnityAction<Objective>(OnObjectiveCompleted));
		SetNotifyIconVisibility(visible: false, instant: true);
	}

	public void SetObjectiveListVisibility(bool visible)
	{
		currentObjectiveList.gameObject.SetActive(visible);
		// The background is mirrored on x while the list is shown: x scale -1 when visible, 1 when
		// hidden.
		Vector3 localScale = new Vector3((!visible) ? 1 : (-1), 1f, 1f);
		background.localScale = localScale;
		objectiveInfoButton.gameObject.SetActive(visible);
	}

	public void SetObjectiveList(Transform container)
	{
		// Both known lists are hidden first, so only the given container ends up active.
		investorModeObjectiveList.gameObject.SetActive(value: false);
		storyModeObjectiveList.gameObject.SetActive(value: false);
		currentObjectiveList = container;
		SetObjectiveListVisibility(visible: true);
	}

	private void OnDestroy()
	{
		// Removal works with new delegate instances because delegates compare equal by target and
		// method.
		AMCore.Instance.objectiveManager.OnObjectiveNew = (UnityAction<Objective>)Delegate.Remove(AMCore.Instance.objectiveManager.OnObjectiveNew, new UnityAction<Objective>(SetObjective));
		AMCore.Instance.objectiveManager.OnObjectiveCompleted = (UnityAction<Objective>)Delegate.Remove(AMCore.Instance.objectiveManager.OnObjectiveCompleted, new UnityAction<Objective>(OnObjectiveCompleted));
	}

	private void Update()
	{
		// Compares against the cached value so the text is rebuilt only when the spent credits
		// change, not on every frame.
		if (cachedInvestedCredits != AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend)
		{
			cachedInvestedCredits = AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend;
			if (AMCore.Instance.objectiveManager.freeToPlay)
			{
				Objective objective = AMCore.Instance.objectiveManager.getCurrentObjective();
				investorModeSubobjectiveText.text = string.Format(DictionaryDeserializer.GetText("Objectiveoverlay_InvestModeSubtaskDescription"), $"{objective.CreditsSpend:#,##0}", $"{objective.priceForThisObjective:#,##0}");
			}
		}
	}

	private void OnObjectiveInfoButtonTapped()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "GenericButton");
		AMCore.Instance.UI.ObjectiveOverlayView.Show();
	}

	private void OnBackgroundTapped()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "GenericButton");
		AMCore.Instance.UI.ObjectiveOverlayView.Show();
	}

	public void SetObjective(Objective objective)
	{
		if (currentObjective != null)
		{
			ClearCurrentObjective();
		}
		currentObjective = objective;
		currentYearText.text = currentObjective.year.ToString();
		objectiveTitleText.text = DictionaryDeserializer.GetText(objective.titleDictionaryKey);
		// One specific objective ID queues the help tutorial; ShowTutorialOnce is the call
		// responsible for showing it only once.
		if (currentObjective.ID == 19200)
		{
			AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep>
			{
				new HelpStep()
			});
		}
		if (AMCore.Instance.objectiveManager.freeToPlay)
		{
			SetObjectiveList(investorModeObjectiveList);
			investorModeSubobjectiveText.text = string.Format(DictionaryDeserializer.GetText("Objectiveoverlay_InvestModeSubtaskDescription"), $"{objective.CreditsSpend:#,##0}", $"{objective.priceForThisObjective:#,##0}");
		}
		else
		{
			SetObjectiveList(storyModeObjectiveList);
			SetSubObjectives(objective);
		}
		// The last objective switches to completed mode, which removes the rows just built and
		// hides the list again.
		if (!objective.HasNextObjective())
		{
			SetToGameCompletedMode();
		}
		// Shown instantly, without animation, so a completed objective shows the icon as soon as
		// it is set.
		SetNotifyIconVisibility(objective.completed, instant: true);
	}

	public void OnObjectiveCompleted(Objective objective)
	{
		SetNotifyIconVisibility(visible: true);
	}

	public void Show(bool doScaleAnimation)
	{
		if (AllowOpeningObjectiveView)
		{
			if (doScaleAnimation)
			{
				// Killing the running tweens lets Show interrupt a Hide. The killed fade's
				// OnComplete does not run, so the object is not deactivated after reappearing.
				base.transform.DOKill();
				base.transform.DOScale(1f, 0.2f);
			}
			base.gameObject.SetActive(value: true);
			GetComponent<CanvasGroup>().DOKill();
			GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
		}
	}

	public void Hide(bool doScaleAnimation)
	{
		if (doScaleAnimation)
		{
			base.transform.DOKill();
			base.transform.DOScale(1.5f, 0.3f);
		}
		GetComponent<CanvasGroup>().DOKill();
		// The object is deactivated only after the fade finishes, so it stays visible while fading
		// out.
		GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(delegate
		{
			base.gameObject.SetActive(value: false);
		});
	}

	public void SetToGameCompletedMode()
	{
		// Unsubscribes each row from its sub-objective and destroys it. The subObjectives list
		// itself is not emptied here.
		for (int i = 0; i < currentObjective.subobjectives.Count; i++)
		{
			if (subObjectives != null && subObjectives.Count > 0 && subObjectives[i] != null)
			{
				currentObjective.subobjectives[i].OnSubObjectiveUpdated -= subObjectives[i].OnSubObjectiveUpdated;
				UnityEngine.Object.Destroy(subObjectives[i].gameObject);
			}
		}
		SetObjectiveListVisibility(visible: false);
	}

	private void SetSubObjectives(Objective objective)
	{
		for (int i = 0; i < objective.subobjectives.Count; i++)
		{
			ObjectiveViewListItem objectiveViewListItem = CreateNewListItem();
			string str = "Objective" + objective.year.ToString();
			// Titles use a 1-based key, e.g. year 1950, i = 1 gives "Objective1950Sub2Title".
			string str2 = str + "Sub" + (i + 1) + "Title";
			objectiveViewListItem.SetDescription(DictionaryDeserializer.GetText(str2));
			// The row is set to the current done state before subscribing, so it is correct even
			// if no update event arrives later.
			objectiveViewListItem.OnSubObjectiveUpdated(objective.subobjectives[i].done);
			objective.subobjectives[i].OnSubObjectiveUpdated += objectiveViewListItem.OnSubObjectiveUpdated;
			objectiveViewListItem.gameObject.SetActive(value: true);
			subObjectives.Add(objectiveViewListItem);
		}
	}

	private void ClearCurrentObjective()
	{
		SetNotifyIconVisibility(visible: false);
		objectiveTitleText.text = string.Empty;
		for (int i = 0; i < currentObjective.subobjectives.Count; i++)
		{
			// Rows are unsubscribed before they are destroyed, so later sub-objective updates do
			// not reach destroyed rows. A fresh list then replaces the old one, so
			// SetSubObjectives starts from index 0 again.
			if (currentObjective.subobjectives[i].OnSubObjectiveUpdated != null)
			{
				currentObjective.subobjectives[i].OnSubObjectiveUpdated -= subObjectives[i].OnSubObjectiveUpdated;
			}
			if (subObjectives != null && subObjectives.Count > 0 && subObjectives[i] != null)
			{
				UnityEngine.Object.Destroy(subObjectives[i].gameObject);
			}
		}
		subObjectives = new List<ObjectiveViewListItem>();
	}

	private ObjectiveViewListItem CreateNewListItem()
	{
		ObjectiveViewListItem objectiveViewListItem = UnityEngine.Object.Instantiate(listItemTemplate);
		objectiveViewListItem.transform.SetParent(currentObjectiveList);
		objectiveViewListItem.transform.SetAsLastSibling();
		// Resets the scale to 1, which parenting under a scaled container could otherwise change.
		objectiveViewListItem.transform.localScale = Vector3.one;
		return objectiveViewListItem;
	}

	private void SetNotifyIconVisibility(bool visible, bool instant = false)
	{
		objectiveInfoButtonNotify.transform.DOKill();
		// Visible means scale 1 with a bounce in; hidden means scale 0 with a back-ease out. The
		// green image toggles at once, whatever the animation.
		float num = ((!visible) ? 0f : 1f);
		Ease ease = ((!visible) ? Ease.InBack : Ease.OutBounce);
		if (instant)
		{
			objectiveInfoButtonNotify.transform.localScale = Vector3.one * num;
		}
		else
		{
			objectiveInfoButtonNotify.transform.DOScale(num, 0.5f).SetEase(ease);
		}
		greenImage.gameObject.SetActive(visible);
	}
}
