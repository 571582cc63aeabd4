/*
 * Full-screen inspector for a passenger bridge between two airports, with one
 * ConnectionInspectorGateView per direction plus shared controls. Show binds the bridge, hides HUD
 * parts, fades in the vignette, slides the gate panel up, orders the two gate views by longitude
 * and subscribes to the Android back button. Hide reverses each of those steps and deactivates the
 * object once the slide-out tween finishes. While a bridge is set, Update shows the unhappiness
 * warning whenever either gate is classified angry.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionInspectorView : BaseView
{
	[SerializeField] private ConnectionInspectorControlsView controls;
	[SerializeField] private ConnectionInspectorGateView leftGateView;
	[SerializeField] private ConnectionInspectorGateView rightGateView;
	[SerializeField] private RectTransform gateViewContainer;
	[SerializeField] private GameObject unhappinessWarning;
	[SerializeField] private Image vignette;

	public PassengerBridge Bridge;

	void Start ()
	{
		// Hiding instantly skips the whoosh sound, but the fade and slide tweens still run, and
		// the object is deactivated when the slide completes.
		Hide(true);
		controls.OnAirplaneClicked += OnAirplaneClicked;
	}

	private void OnAirplaneClicked(AirplaneWO airplane)
	{
		// The bridge is deselected before the camera moves to the clicked airplane.
		AMCore.Instance.visualizers.passengerConnections.DeselectBridge();
		AMCore.Instance.worldInputManager.SelectAndGotoAirplane(airplane, true, true);
	}

	public void Show(PassengerBridge bridge)
	{
		Show();

		Bridge = bridge;

		AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep> { new ConnectionInspectorTicketPricesStep(), new ConnectionInspectorManageStep() });

		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh", 1f, false, 0f, 1f, false);

		AMCore.Instance.UI.InventoryView.Hide();
		AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
		AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
		AMCore.Instance.UI.HudView.HideStatsButton();
		AMCore.Instance.UI.HudView.CurrencyView.Hide();

		gameObject.SetActive(true);

		// The alpha is reset to 0 and DOKill stops any running hide tween. Reopening mid-hide
		// therefore fades from transparent to 0.65 over 0.2 s instead of competing with the old
		// tween.
		vignette.color = new Color(vignette.color.r, vignette.color.g, vignette.color.b, 0f);
		vignette.DOKill();
		vignette.DOFade(0.65f, 0.2f);

		// The panel starts 1300 units below and slides up to 0 over 0.3 s.
		gateViewContainer.anchoredPosition = new Vector2(0f, -1300f);
		gateViewContainer.DOKill();
		gateViewContainer.DOAnchorPosY(0f, 0.3f);

		// Runs before SetConnection so the controls receive the side flag. leftGateView always
		// shows connectionAB's gate, even when it ends up on the right.
		bool playerSwitchedSides = PutGateViewsOnCorrectSideOfScreen(bridge);

		leftGateView.SetGate(bridge.connectionAB.Gate);
		rightGateView.SetGate(bridge.connectionBA.Gate);

		controls.SetConnection(bridge.connectionAB, playerSwitchedSides);

		unhappinessWarning.transform.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutBack);

		// Hide removes this handler, so alternating Show and Hide keeps at most one subscription.
		AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackPressed;
	}

	/// <summary>
	/// Returns true when connectionAB's view is placed on the right. Normally the smaller longitude
	/// goes on the left: A at 10 and B at 50 keep A on the left and return false.
	/// </summary>
	private bool PutGateViewsOnCorrectSideOfScreen(PassengerBridge bridge)
	{
		RectTransform leftRect = leftGateView.GetComponent<RectTransform>();
		RectTransform rightRect = rightGateView.GetComponent<RectTransform>();
		float longitudeGateA = bridge.connectionAB.Gate.ParentAirport.RealLongitude;
		float longitudeGateB = bridge.connectionBA.Gate.ParentAirport.RealLongitude;
		float minLongitude = Mathf.Min(longitudeGateA, longitudeGateB);
		float maxLongitude = Mathf.Max(longitudeGateA, longitudeGateB);
		// True when one airport lies west of -90 and the other east of 90; the order then flips
		// across the 180° meridian. For example, A at 170 and B at -170 put A on the left and B on
		// the right, returning false.
		if (minLongitude - 90f < -180f && maxLongitude + 90f > 180f)
		{
			// weird situation because of earth curvature
			if (longitudeGateA < longitudeGateB)
			{
				PutOnTheRight(leftRect);
				PutOnTheLeft(rightRect);
				return true;
			}
			else
			{
				PutOnTheRight(rightRect);
				PutOnTheLeft(leftRect);
				return false;
			}
		}
		else if (longitudeGateA > longitudeGateB)
		{
			PutOnTheRight(leftRect);
			PutOnTheLeft(rightRect);
			return true;
		}
		else
		{
			PutOnTheRight(rightRect);
			PutOnTheLeft(leftRect);
			return false;
		}
	}

	private void OnAndroidBackPressed()
	{
		bool onlyConnectionView = true;
		// If any other view or any popup is open, the back press is left to them; the bridge is
		// deselected only when this view is alone.
		foreach (BaseView view in AMCore.Instance.UI.OpenedViews)
		{
			if (view.GetType() != typeof(ConnectionInspectorView))
			{
				onlyConnectionView = false;
			}
		}
		if (AMCore.Instance.UI.PopupContainerView.ArePopupsOpen)
		{
			onlyConnectionView = false;
		}

		if (onlyConnectionView)
		{
			AMCore.Instance.visualizers.passengerConnections.DeselectBridge();
		}
	}

	private void PutOnTheLeft(RectTransform rect)
	{
		rect.anchorMin = new Vector2(0f, rect.anchorMin.y);
		rect.anchorMax = new Vector2(0f, rect.anchorMax.y);
		// Mathf.Abs makes the offset point inward from the left edge whatever side the rect was on
		// before, so repeated calls give the same result.
		rect.anchoredPosition = new Vector2(Mathf.Abs(rect.anchoredPosition.x), rect.anchoredPosition.y);
	}

	private void PutOnTheRight(RectTransform rect)
	{
		rect.anchorMin = new Vector2(1f, rect.anchorMin.y);
		rect.anchorMax = new Vector2(1f, rect.anchorMax.y);
		// Mirrors PutOnTheLeft: anchored to the right edge, with the offset forced negative so it
		// points inward.
		rect.anchoredPosition = new Vector2(-Mathf.Abs(rect.anchoredPosition.x), rect.anchoredPosition.y);
	}

	public void Hide(bool instant = false)
	{
		base.Hide();

		if (!instant)
		{
			DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh", 1f, false, 0f, 1f, false);
		}

		AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
		AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
		AMCore.Instance.UI.HudView.ShowStatsButton();
		AMCore.Instance.UI.HudView.CurrencyView.Show();

		vignette.color = new Color(vignette.color.r, vignette.color.g, vignette.color.b, 0.65f);
		vignette.DOKill();
		vignette.DOFade(0f, 0.2f);

		gateViewContainer.anchoredPosition = new Vector2(0f, 0f);
		gateViewContainer.DOKill();
		// The object stays active until the 0.3 s slide-out ends, so the hide animation remains
		// visible.
		gateViewContainer.DOAnchorPosY(-1300f, 0.3f).OnComplete(delegate {
			gameObject.SetActive(false);
		});

		controls.Collapse();

		unhappinessWarning.transform.DOLocalMoveY(300f, 0.2f).SetEase(Ease.InBack);

		// Removing a handler that was never added does nothing in C#, so the Hide(true) call from
		// Start is fine here.
		AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackPressed;
	}

	void Update()
	{
		// With no bound bridge, or with either direction missing, the warning keeps its last
		// state.
		if(Bridge == null)
		{
			return;
		}

		if(Bridge.connectionAB == null || Bridge.connectionBA == null)
		{
			return;
		}

		bool hideWarning = (GameStatsHelper.GetCurrent_GateHappiness(Bridge.connectionAB.Gate) != GateHappinessClassification.angry &&
							GameStatsHelper.GetCurrent_GateHappiness(Bridge.connectionBA.Gate) != GateHappinessClassification.angry);

		unhappinessWarning.gameObject.SetActive(!hideWarning);
	}
}
