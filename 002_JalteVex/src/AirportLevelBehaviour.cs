/*
 * Handles the inspector's controls while the airport layer is open. Back returns to the world
 * layer, upgrade opens the airport template shop, and next/previous cycle through owned airports.
 * The next/previous listeners and the Android back handler are added in OnEnable and removed in
 * OnDisable, so they act only while this behaviour is the inspector's current one. Back and
 * upgrade are wired once in Start. Each enable refreshes the view and the set of visible buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AirportLevelBehaviour : BaseAirportInspectorBehaviour
{
	private void Start()
	{
		this.View.BackButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBackClicked));
		this.View.AirportLayerUpgradeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnUpgradeClicked));
	}

	private void OnEnable()
	{
		AMCore.Instance.UI.OnAndroidBackButtonPressed += this.OnAndroidBackButtonPressed;
		this.View.NextButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnNextClicked));
		this.View.PreviousButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnPreviousClicked));

		this.UpdateValues();
	}

	private void OnDisable()
	{
		this.View.NextButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnNextClicked));
		this.View.PreviousButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnPreviousClicked));

		AMCore.Instance.UI.OnAndroidBackButtonPressed -= this.OnAndroidBackButtonPressed;
	}

	private void OnAndroidBackButtonPressed() {
		int openedViewsCount = AMCore.Instance.UI.OpenedViews.Count;
		// Leaves the airport layer only when the inspector is the sole open view and the airport
		// entity view is closed; otherwise the key does nothing here.
		if (openedViewsCount == 1 && AMCore.Instance.UI.OpenedViews[0].GetType() == typeof(AirportInspectorView) && !AMCore.Instance.UI.AirportEntityView.IsOpen) {
			AMCore.Instance.gameLayerManager.GotoWorldLayer();
		}
	}

	private void UpdateValues()
	{
		this.View.UpdateValues();
		// Owned airports show only the back button and the airport-layer upgrade button; unowned
		// ones hide all six buttons.
		if (this.View.AirportWO.Owned)
		{
			this.View.SellButton.gameObject.SetActive(false);
			this.View.ZoomButton.gameObject.SetActive(false);
			this.View.BuyButton.gameObject.SetActive(false);
			this.View.BackButton.gameObject.SetActive(true);
			this.View.WorldLayerUpgradeButton.gameObject.SetActive(false);
			this.View.AirportLayerUpgradeButton.gameObject.SetActive(true);
		}
		else
		{
			this.View.SellButton.gameObject.SetActive(false);
			this.View.ZoomButton.gameObject.SetActive(false);
			this.View.BuyButton.gameObject.SetActive(false);
			this.View.BackButton.gameObject.SetActive(false);
			this.View.WorldLayerUpgradeButton.gameObject.SetActive(false);
			this.View.AirportLayerUpgradeButton.gameObject.SetActive(false);
		}
	}

	private void OnBackClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "GenericButton", 1f, false, 0f, 1f, false);
		AMCore.Instance.gameLayerManager.GotoWorldLayer();
	}

	private void OnUpgradeClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "GenericButton", 1f, false, 0f, 1f, false);
		AMCore.Instance.UI.AirportTemplateShopView.Show(View.AirportWO, OnUpgradeDone);
	}

	private void OnUpgradeDone()
	{
		AMCore.Instance.UI.AirportTemplateShopView.Hide(true);
	}

	private void OnNextClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "GenericButton", 1f, false, 0f, 1f, false);
		// Owned airports are sorted by GameLongitude to give the cycle order. Next wraps from the
		// last to the first: with 3 owned airports and the current one at index 2, num becomes 3
		// and wraps to 0. An airport missing from the list gives -1 + 1 = 0, the first.
		List<AirportWO> list = AMCore.Instance.worldData.airports.FindAll((AirportWO a) => a.Owned == true);
		list.Sort((AirportWO x, AirportWO y) => x.GameLongitude.CompareTo(y.GameLongitude));

		int num = list.IndexOf(View.AirportWO) + 1;
		if (num >= list.Count)
		{
			num = 0;
		}
		AirportWO airportWO = list[num];
		// AirportWO changes at once, but the view is refreshed only in OnTransitionComplete; the
		// screen stays faded out until then.
		View.AirportWO = airportWO;
		
		AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
		AMCore.Instance.gameLayerManager.GotoNextAirport(airportWO, 1, new AMEvent(OnTransitionComplete));
	}

	private void OnPreviousClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(DalneRix.SIMPLE_AUDIO_CHANNEL.SFX, "GenericButton", 1f, false, 0f, 1f, false);
		List<AirportWO> list = AMCore.Instance.worldData.airports.FindAll((AirportWO a) => a.Owned == true);
		list.Sort((AirportWO x, AirportWO y) => x.GameLongitude.CompareTo(y.GameLongitude));

		// Previous wraps from the first to the last: index 0 gives -1, which becomes Count - 1. An
		// airport missing from the list gives -2 and also jumps to the last.
		int num = list.IndexOf(View.AirportWO) - 1;
		if (num < 0)
		{
			num = list.Count - 1;
		}
		
		AirportWO airportWO = list[num];
		View.AirportWO = airportWO;

		AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
		// The direction argument is -1 here and 1 in OnNextClicked.
		AMCore.Instance.gameLayerManager.GotoNextAirport(airportWO, -1, new AMEvent(OnTransitionComplete));
	}

	private void OnTransitionComplete(object sender)
	{
		// Refreshes the view for the new airport, then fades the screen back in.
		UpdateValues();
		AMCore.Instance.UI.Fade(UI.FadeDirection.In);
	}
}
