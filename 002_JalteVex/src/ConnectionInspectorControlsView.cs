/*
 * Controls panel for one connection. It shows the route title and plane count, lists the
 * connection's airplanes as ConnectionInspectorAirplaneItem entries, and slides that list in and
 * out. SetConnection fills the panel and rebuilds the list, and clicks on list items are passed on
 * through OnAirplaneClicked. The remove button asks for confirmation before removing the
 * connection and recording it in analytics. The help button shows a two-step tutorial on every
 * press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConnectionInspectorControlsView : BaseInventoryListView<ConnectionInspectorAirplaneItem, AirplaneWO>
{
	public Action<AirplaneWO> OnAirplaneClicked;

	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private RectTransform airplaneListRectTransform;
	[SerializeField]
	private Image airplaneListBackground;
	[SerializeField]
	private Text airplaneListHeaderText;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text totalPlanesText;
	[SerializeField]
	private Button showAirplanesButton;
	[SerializeField]
	private Button removeConnectionButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Button helpButton;
	
	private bool isExpanded;
	private ConnectionData connection;
	
	/// <summary>
	/// Kept in a field because the confirm and cancel callbacks close the popup through it after
	/// Create has returned.
	/// </summary>
	private ConfirmActionPopup confirmRemovalPopup;

	private void Start()
	{
		showAirplanesButton.onClick.AddListener(OnShowAirplanesClicked);
		removeConnectionButton.onClick.AddListener(OnRemoveConnectionClicked);
		closeButton.onClick.AddListener(OnCloseClicked);
		airplaneListBackground.gameObject.SetActive(false);
		helpButton.onClick.AddListener(OnHelpButtonClicked);

		// Places the list one full list height below its anchor, out of view, as the collapsed
		// starting state.
		airplaneListRectTransform.anchoredPosition = new Vector2(0 , -airplaneListRectTransform.rect.height);
	}

	private void OnHelpButtonClicked()
	{
		TutorialManager tutorialManager = AMCore.Instance.tutorialManager;
		List<ITutorialStep> steps = new List<ITutorialStep>();
		steps.Add(new ConnectionInspectorTicketPricesStep());
		steps.Add(new ConnectionInspectorManageStep());
		
		tutorialManager.ShowTutorial(steps);
	}

	private void OnRemoveConnectionClicked()
	{
		confirmRemovalPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("RemoveConnectionConfirmation"),
		                                              DictionaryDeserializer.GetText("ButtonRemoveConnection"),
			                                          () => {
			// Closes the popup first, then hides the inspector and removes the connection; the
			// keys are still read from the connection field afterwards for analytics.
			confirmRemovalPopup.Close(true);

			// Hide the inspector
			AMCore.Instance.UI.ConnectionInspectorView.Hide(false);

			// Remove connection ( also hides the ticket inspector )
			AMCore.Instance.controllers.airports.RemoveConnections(
				connection.StartKey, 
				connection.DestinationKey, 
				true);
			
			// track it
			Analytics.DoConnectionSetting(connection.StartKey,connection.DestinationKey,-1,-1, null,null,true,null, 0, "soft");
		}, () => {
			confirmRemovalPopup.Close(true);
		});
		
		Popup.Show(confirmRemovalPopup);
	}

	private void OnShowAirplanesClicked()
	{
		if (isExpanded) {
			Collapse();
		}
		else {
			Expand();
		}
	}

	/// <summary>
	/// Expand the view so the airplane list floats out
	/// </summary>
	public void Expand()
	{
		// Makes repeated Expand calls do nothing, so the sound and tween play only on a real
		// change of state.
		if (isExpanded) {
			return;
		}

		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh");

		// Stops any running move on the panel so the new tween does not fight an unfinished one.
		rectTransform.DOKill();
		// Lifts the panel by exactly the list's height while the list rises to its anchor, e.g. a
		// 300-unit list moves the panel to y 300 and the list from -300 to 0.
		rectTransform.DOAnchorPosY(airplaneListRectTransform.rect.height, 0.25f).SetEase(Ease.OutCubic);
		airplaneListRectTransform.DOAnchorPosY(0, 0.25f).SetEase(Ease.OutCubic);
		airplaneListBackground.gameObject.SetActive(true);
		isExpanded = true;
	}

	/// <summary>
	/// Collapse the view so the airplane list is hidden
	/// </summary>
	public void Collapse()
	{
		if (!isExpanded) {
			return;
		}

		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "FastWhoosh");

		rectTransform.DOKill();	
		
		// Returns both to their Start positions, a little faster than Expand and with default
		// easing.
		rectTransform.DOAnchorPosY(0, 0.23f);
		airplaneListRectTransform.DOAnchorPosY(-airplaneListRectTransform.rect.height, 0.23f);
		airplaneListBackground.gameObject.SetActive(false);

		isExpanded = false;
	}

	public void SetConnection (ConnectionData connection, bool switchAirportNames)
	{
		this.connection = connection;

		// Swaps the key order in the title, e.g. start A and destination B show "B - A" instead of
		// "A - B".
		if (switchAirportNames) {
			titleText.text = string.Format("{0} - {1}", connection.DestinationAirport.Key, connection.StartAirport.Key);
		} else {
			titleText.text = string.Format("{0} - {1}", connection.StartAirport.Key, connection.DestinationAirport.Key);
		}
		
		// all airplanes that are on this connection with a passenger
		AirplaneWO[] airplanes = GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(connection);
		totalPlanesText.text = airplanes.Length.ToString();
		UpdateList(airplanes);
	}

	public override void UpdateList (IEnumerable<AirplaneWO> items)
	{
		// Old items lose their click handler first, so no item is left calling back into this view
		// after a rebuild.
		DestroyOldItems();
		
		int count = 0; 
		
		foreach (AirplaneWO item in items) {
			
			ConnectionInspectorAirplaneItem itemInstance = GetItem();
			
			itemInstance.Airplane = item;
			
			// Each new item passes its airplane clicks on to OnAirplaneClicked through this view.
			itemInstance.OnAirplaneSelected += OnAirplaneInItemClicked;
			
			count ++;
		}
		
		airplaneListHeaderText.text = DictionaryDeserializer.GetText("Airplanes") + " (" + count + ")";	
	}
	
	protected override void DestroyOldItems()
	{
		foreach (ConnectionInspectorAirplaneItem item in Items) {
			item.OnAirplaneSelected -= OnAirplaneInItemClicked;
		}
		
		base.DestroyOldItems();
	}
	
	private void OnAirplaneInItemClicked(AirplaneWO airplane)
	{
		if (OnAirplaneClicked != null) {
			OnAirplaneClicked.Invoke(airplane);
		}
	}

	private void OnCloseClicked()
	{
		Collapse();
	}
}
