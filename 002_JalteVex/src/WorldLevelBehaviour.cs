/*
 * Drives the airport inspector while the world map is shown. It wires the view's buttons to buy,
 * sell, zoom, upgrade and step to the next or previous airport. It listens to selection,
 * inventory, connection and back button events only while enabled. UpdateValues picks the visible
 * buttons by ownership and sets the buy price; it runs on enable, on selection and after events
 * that may affect the shown airport. Upgrading opens the template shop with a callback that closes
 * the shop and reopens the inspector.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
public class WorldLevelBehaviour : BaseAirportInspectorBehaviour
{
	private BasePopup popup;

	private void Start()
	{
		// These listeners are added once here, while OnEnable and OnDisable add and remove theirs
		// as a pair, so each enable leaves a single subscription.
		View.ZoomButton.onClick.AddListener(OnZoomClicked);
		View.SellButton.onClick.AddListener(OnSellClicked);
		View.BuyButton.OnClick.AddListener(OnBuyClicked);
		View.WorldLayerUpgradeButton.onClick.AddListener(OnUpgradeClicked);
	}

	private void OnEnable()
	{
		View.NextButton.onClick.AddListener(OnNextClicked);
		View.PreviousButton.onClick.AddListener(OnPreviousClicked);
		AMCore.Instance.worldInputManager.OnAirportSelect += OnAirportSelect;
		AMCore.Instance.worldInputManager.OnAirportDeselect += OnAirportDeselect;
		AMCore.Instance.inventoryData.OnItemAdded += OnItemAddedToInventory;
		AMCore.Instance.controllers.airports.OnConnectionsCreated += OnConnectionsCreated;
		AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackPressed;
		UpdateValues();
	}

	private void OnDisable()
	{
		View.NextButton.onClick.RemoveListener(OnNextClicked);
		View.PreviousButton.onClick.RemoveListener(OnPreviousClicked);
		AMCore.Instance.worldInputManager.OnAirportSelect -= OnAirportSelect;
		AMCore.Instance.worldInputManager.OnAirportDeselect -= OnAirportDeselect;
		AMCore.Instance.inventoryData.OnItemAdded -= OnItemAddedToInventory;
		AMCore.Instance.controllers.airports.OnConnectionsCreated -= OnConnectionsCreated;
		AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackPressed;
	}

	public override void OnShow()
	{
		base.OnShow();
		AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
		AMCore.Instance.UI.HudView.HideBuildingInventoryButton();
		AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
		AMCore.Instance.UI.HudView.HideStatsButton();
		AMCore.Instance.UI.InventoryView.Hide();
	}

	private void OnAndroidBackPressed()
	{
		// Back deselects the airport only when every open view is an AirportInspectorView and no
		// popup is open; e.g. with the template shop also open, this handler does nothing.
		bool onlyInspectorOpen = true;

		foreach (BaseView view in AMCore.Instance.UI.OpenedViews) {
			if (view.GetType() != typeof(AirportInspectorView)) {
				onlyInspectorOpen = false;
			}
		}

		if (AMCore.Instance.UI.PopupContainerView.ArePopupsOpen) {
			onlyInspectorOpen = false;
		}

		if (onlyInspectorOpen) {
			AMCore.Instance.worldInputManager.DeselectAirport();
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
		AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
		AMCore.Instance.UI.HudView.ShowStatsButton();
	}

	private void OnAirportSelect(WorldObject sender)
	{
		AirportWO airport = sender as AirportWO;
		View.Show(airport, true);
		UpdateValues();
	}

	private void OnAirportDeselect(WorldObject sender)
	{
		View.Hide(false);
	}

	private void OnConnectionsCreated(ConnectionData connForward, ConnectionData connBackwards)
	{
		if (View.AirportWO == null) {
			return;
		}

		// Refreshes only when either new connection ends at the shown airport.
		if (connForward.DestinationKey == View.AirportWO.Key || connBackwards.DestinationKey == View.AirportWO.Key) {
			UpdateValues();
		}
	}

	private void OnItemAddedToInventory(AEStoreItemType type, string key, int amount)
	{
		if (View.AirportWO == null) {
			return;
		}

		// Only airport items trigger a refresh.
		if (type == AEStoreItemType.Airports) {
			UpdateValues();
		}
	}

	private void OnPreviousClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");

		List<AirportWO> airports = AMCore.Instance.worldData.airports;
		// Sorts the shared world list in place by ascending GameLongitude, so stepping follows
		// longitude order.
		airports.Sort((x, y) => x.GameLongitude.CompareTo(y.GameLongitude));

		// Wraps to the last airport when stepping back from the first. An airport missing from the
		// list gives IndexOf -1, then index -2, so the last airport is picked.
		int index = airports.IndexOf(View.AirportWO) - 1;
		if (index < 0) {
			index = AMCore.Instance.worldData.airports.Count - 1;
		}

		AirportWO target = airports[index];
		AMCore.Instance.worldInputManager.SelectAirport(target, true);
		AMCore.Instance.controllers.worldCamera.MoveTo(target.WorldPosition);
	}

	private void OnNextClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");

		List<AirportWO> airports = AMCore.Instance.worldData.airports;
		airports.Sort((x, y) => x.GameLongitude.CompareTo(y.GameLongitude));

		// Wraps to the first airport after the last; an airport missing from the list gives -1 + 1
		// = 0, the first.
		int index = airports.IndexOf(View.AirportWO) + 1;
		if (index >= airports.Count) {
			index = 0;
		}

		AirportWO target = airports[index];
		AMCore.Instance.worldInputManager.SelectAirport(target, true);
		AMCore.Instance.controllers.worldCamera.MoveTo(target.WorldPosition);
	}

	private void OnUpgradeClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		// OnUpgradeDone becomes the shop's close callback, run on cancel and after a successful
		// buy.
		AMCore.Instance.UI.AirportTemplateShopView.Show(View.AirportWO, OnUpgradeDone);
	}

	private void OnUpgradeDone()
	{
		AMCore.Instance.UI.AirportTemplateShopView.Hide(true);
	}

	private void OnSellClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		popup = SellConfirmPopup.Create("SellConfirmAirport",
		                                View.AirportWO.FullName,
		                                PriceHelper.GetSellPrice(AEStoreItemType.Airports, View.AirportWO.Price, 1),
		                                OnSellPopupSellButtonClicked,
		                                OnPopupCancelButtonClicked);
		Popup.Show(popup);
	}

	private void OnSellPopupSellButtonClicked()
	{
		// Closes the popup, sells one unit of this airport, then refreshes so the buttons follow
		// the new ownership state.
		popup.Close(true);
		AMCore.Instance.store.manager.Sell(View.AirportWO.Key, 1);
		UpdateValues();
	}

	private void OnPopupCancelButtonClicked()
	{
		popup.Close(true);
	}

	private void OnBuyClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");

		AEStoreItem airportStoreItem = AMCore.Instance.store.library.GetAssetByStoreId(View.AirportWO.Key);
		// On success, the airport's soft currency price is added to the current objective's
		// CreditsSpend.
		AMCore.Instance.store.manager.BuyOrShowPopup(airportStoreItem, () => {
			AMCore.Instance.UI.ShopNotificationView.ShowNotification(airportStoreItem);
			AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend += airportStoreItem.SoftCurrencyPrice;
		});
	}

	private void OnZoomClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");

		// Zooming in is only allowed for an owned airport.
		if (View.AirportWO.Owned) {
			AMCore.Instance.worldInputManager.ZoomInOnAirport(View.AirportWO);
		}
	}

						public void UpdateValues()
		{
			// return if we are hiding
			if (!View.IsShowing) {
				return;
			}	
			
			// ============ IS IT OWNED ? ===============
			View.UpdateValues();
			
			// Owned airports show sell, zoom and world-layer upgrade, while unowned ones show only
			// buy; back and airport-layer upgrade stay hidden in both cases.
			if (View.AirportWO.Owned) {
				
				// ============ AIRPORT BUTTONS ===============
				View.SellButton.gameObject.SetActive(true);
				View.ZoomButton.gameObject.SetActive(true);
				View.BuyButton.gameObject.SetActive(false);
				View.BackButton.gameObject.SetActive(false);
				View.WorldLayerUpgradeButton.gameObject.SetActive(true);
				View.AirportLayerUpgradeButton.gameObject.SetActive(false);
				
			} else {
				
				// ============ AIRPORT BUTTONS ===============
				View.SellButton.gameObject.SetActive(false);
				View.ZoomButton.gameObject.SetActive(false);		
				View.BuyButton.gameObject.SetActive(true);	
				View.BackButton.gameObject.SetActive(false);	
				View.WorldLayerUpgradeButton.gameObject.SetActive(false);	
				View.AirportLayerUpgradeButton.gameObject.SetActive(false);		
			}
			
			// ============ BUY BUTTON COST ===============
			AEStoreItem item = AMCore.Instance.store.library.Airports.Find(a => a.Storeid == View.AirportWO.Key);
			// The price is set even when the buy button is hidden, and the setter re-checks it
			// against the soft currency balance. A store entry whose Storeid equals the airport
			// key must exist, or item is null here.
			View.BuyButton.SoftCurrencyPrice = item.SoftCurrencyPrice;
		}
}
