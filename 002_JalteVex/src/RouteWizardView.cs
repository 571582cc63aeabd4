/*
 * Runs a six-slot panel for building an airplane's route. Show(airplane) starts the route wizard,
 * hides parts of the HUD, subscribes to the wizard's airport events and empties every slot. Hide
 * undoes all of this. Each added airport fills the first empty slot and each removal empties the
 * last filled one, so the filled slots stay a run at the front of the list. After each change, the
 * remove buttons, connectors, first-empty label and confirm button are worked out again from the
 * slots' locked states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RouteWizardView : BaseView
{
	[SerializeField]
	private Button cancelButton;
	[SerializeField]
	private Button confirmButton;
	[SerializeField]
	private RouteWizardItem templateItem;
	[SerializeField]
	private Text airplaneText;
	[SerializeField]
	private Text airportText;
	[SerializeField]
	private RouteWizardNotifications notifications;

	/// <summary>
	/// Slot clones in screen order; the index order is the route order.
	/// </summary>
	List<RouteWizardItem> items;

	void Start() 
	{
		// Hide runs once at startup, so the wizard is cancelled, the HUD is restored and handlers
		// are unsubscribed before any Show.
		Hide ();

		cancelButton.onClick.AddListener (OnCancelButtonClicked);
		confirmButton.onClick.AddListener (OnConfirmButtonClicked);

		items = new List<RouteWizardItem> ();
		// Each clone gets the template's parent so it lays out as a sibling; the template is
		// deactivated afterwards so only the clones show.
		for (int i = 0; i < 6; i++) 
		{
			RouteWizardItem item = Instantiate (templateItem) as RouteWizardItem;	
			item.Lock ();
			item.transform.SetParent (templateItem.transform.parent, false);
			item.OnRemoveButtonClicked += OnRemoveButtonClickedOnItem;
			items.Add (item);
		}

		templateItem.gameObject.SetActive (false);
	}

	public void Show (AirplaneSharedInfo airplane)
	{
		Show ();

		// Stops other airplanes being selected while the route is built; Hide turns it back on.
		AMCore.Instance.worldInputManager.SelectAirplaneAllowed = false;

		AMCore.Instance.routeWizard.StartWizard (airplane);

		// hide unnecessary UI
		AMCore.Instance.UI.HudView.CurrencyView.Hide ();
		AMCore.Instance.UI.HudView.ObjectiveView.Hide (false);
		AMCore.Instance.UI.HudView.HideButtons ();
		AMCore.Instance.visualizers.worldActivityNotifier.HideNotifications ();

		// add event listeners to wizard events
		AMCore.Instance.routeWizard.OnAirportTapped += OnAirportTapped;
		// These subscriptions are paired with the removals in Hide, so opening the panel again
		// does not add handlers twice.
		AMCore.Instance.routeWizard.OnAirportAdded += OnAirportAdded;
		AMCore.Instance.routeWizard.OnAirportRemoved += OnAirportRemoved;

		airplaneText.text = airplane.FullName;

		foreach (RouteWizardItem item in items) 
		{
			// Clears airports left over from an earlier session.
			item.Lock ();
		}

		confirmButton.interactable = false;

		UpdateLockedSlotsLabels ();

		gameObject.SetActive (true);
	}

	public override void Hide ()
	{
		base.Hide ();

		AMCore.Instance.worldInputManager.SelectAirplaneAllowed = true;

		AMCore.Instance.routeWizard.CancelWizard ();

		// show stuff
		AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
		AMCore.Instance.UI.HudView.ShowButtons();
		AMCore.Instance.visualizers.worldActivityNotifier.ShowNotifications();

		// remove event listeners
		AMCore.Instance.routeWizard.OnAirportTapped -= OnAirportTapped;
		AMCore.Instance.routeWizard.OnAirportAdded -= OnAirportAdded;
		AMCore.Instance.routeWizard.OnAirportRemoved -= OnAirportRemoved;

		gameObject.SetActive (false);
	}

	public void EnableCancelButton()
	{
		cancelButton.interactable = true;
	}

	public void DisableCancelButton()
	{
		cancelButton.interactable = false;
	}

	void OnAirportTapped( RouteWizard.LegitAirport airport )
	{
		ShowFeedback ( DictionaryDeserializer.GetText ("AirportFullName_" + airport.airport.Key) + " (" + airport.airport.Key + ")", airport.negativeFeedback, airport.positiveFeedback );

	}

	void OnAirportAdded( AirportWO airport )
	{
		// Fills the first empty slot; with all six filled, First throws InvalidOperationException.
		RouteWizardItem slot = items.First (i => i.IsLocked);
		slot.Unlock (airport);

		UpdateRemoveButtonsOnItems ();

		UpdateConnectorsBetweenItems ();

		UpdateLockedSlotsLabels ();

		// Two or more filled slots enable confirm: with two, it is enabled; with one, it is
		// disabled.
		confirmButton.interactable = items.Count ( i => !i.IsLocked ) >= 2;
	}

	void OnAirportRemoved( AirportWO airport )
	{
		// The slot is chosen by position, not by the airport argument: the last filled slot holds
		// the most recent airport.
		RouteWizardItem slot = items.Last (i => !i.IsLocked);
		slot.Lock ();

		UpdateRemoveButtonsOnItems ();

		UpdateConnectorsBetweenItems ();

		UpdateLockedSlotsLabels ();

		confirmButton.interactable = items.Count ( i => !i.IsLocked ) >= 2;
	}

	void OnRemoveButtonClickedOnItem( AirportWO airport )
	{
		// Slots are not changed here; the wizard removes its last airport and then raises
		// OnAirportRemoved, which empties the slot.
		AMCore.Instance.routeWizard.RemoveLastAirport ();
	}

	void ShowFeedback( string airportName, List<RouteWizard.ErrorType> errors, List<RouteWizard.OkayType> oks )
	{
		airportText.text = airportName;

		notifications.SpawnNotifications(errors, oks);
	}

	void UpdateRemoveButtonsOnItems()
	{
		// hide button on all item
		foreach (RouteWizardItem item in items) 
		{
			item.DisableRemoveButton ();
		}

		// only allow removing last item in line
		if (items.Count(i => !i.IsLocked) > 0) 
		{
			items.Last (i => !i.IsLocked).EnableRemoveButton ();
		}
	}

	void UpdateConnectorsBetweenItems()
	{
		// show connectors only between unlocked items
		for (int i = 0; i < items.Count; i++) 
		{
			if (i < items.Count - 1) 
			{
				// Slot i's connector links it to slot i+1. With slots 0–2 filled, connectors show
				// on 0 and 1 only.
				if (!items [i].IsLocked && !items [i+1].IsLocked) 
				{
					items [i].SetConnectorVisibility (true);
				} 
				else 
				{
					items [i].SetConnectorVisibility (false);
				}
			} 
			else 
			{
				// last item, hide connector
				if (!items [i].IsLocked) items [i].EnableRemoveButton ();
				// The final slot has no neighbour, so its connector stays hidden.
				items [i].SetConnectorVisibility (false);
			}
		}
	}

	void UpdateLockedSlotsLabels()
	{
		for (int i = 0; i < items.Count; i++) 
		{
			if (i > 0) 
			{
				// Marks only the first empty slot. With airports in slots 0–2, only slot 3 is
				// true; with none, slot 0 is true through the else branch.
				items [i].IsFirstInLine = items [i].IsLocked && !items [i-1].IsLocked;
			} 
			else 
			{
				items [i].IsFirstInLine = items[i].IsLocked;
			}
		}
	}

	void OnConfirmButtonClicked()
	{
		// play sound
		DalneRix.Instance.simpleAudioManager.Play (AudioSourceName.FEEDBACK, SimpleAudioEvent.GenericButton, 1f, false, 0f, 1f, false);

		// The route is handed to the wizard before Hide runs. Both confirm and cancel reopen the
		// inventory view.
		AMCore.Instance.routeWizard.ConfirmWizard ();

		// show inventory view
		AMCore.Instance.UI.InventoryView.Show ();

		Hide ();
	}

	void OnCancelButtonClicked()
	{
		// play sound
		DalneRix.Instance.simpleAudioManager.Play (AudioSourceName.FEEDBACK, SimpleAudioEvent.GenericButton, 1f, false, 0f, 1f, false);

		AMCore.Instance.UI.InventoryView.Show ();

		Hide ();
	}


}
