/*
 * Lists the airport templates offered as upgrades for one airport and sends a purchase to the
 * store. Show fades the view in, hides the inspector, currency and objective views, and rebuilds
 * one AirportTemplatePopupItem per matching template from a hidden template item. It also keeps
 * the airport and a close callback, and Hide undoes the HUD changes. A successful buy and the
 * cancel button run that same close callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// View that shows a list with the airport templates that can be bought as an upgrade for the selected airport.
/// </summary>
public class AirportTemplateShopView : BaseView
{
	private const string PREFAB_PATH = "Prefabs/Popups/AirportTemplatePopup";

	[SerializeField]
	private Button cancelButton;	
	[SerializeField]
	private AirportTemplatePopupItem itemTemplate;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private Text warningText;

	private System.Action cancelCallback;
	private List<AirportTemplatePopupItem> items = new List<AirportTemplatePopupItem>();
	private AirportWO airport;
	private ConfirmActionPopup confirmPopup;

	private void Start()
	{
		// Starts hidden with showAirportView false, so no inspector is reopened at startup, and
		// fully transparent so the first Show can fade in.
		Hide(false);
		canvasGroup.alpha = 0;
		cancelButton.onClick.AddListener(OnCancelClicked);
		// Keeps every listed buy button's affordable state in step with the hard currency balance.
		AMCore.Instance.inventoryData.OnHardCurrencyChanged += OnHardCurrencyChanged;	
	}

	private void OnHardCurrencyChanged(int amount)
	{
		foreach (AirportTemplatePopupItem item in items) {
			item.UpdateState();
		}
	}

	public void Show(AirportWO airport, System.Action cancelCallback)
	{
		Show();
		
		canvasGroup.alpha = 0;
		canvasGroup.DOFade(1f, 0.3F);	
		
		AMCore.Instance.UI.AirportInspectorView.Hide(false);
		AMCore.Instance.UI.HudView.CurrencyView.Hide();
		AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);

		TutorialManager tutorialManager = AMCore.Instance.tutorialManager;
		List<ITutorialStep> steps = new List<ITutorialStep>();
		steps.Add(new AirportUpgradeTutorialStep());
		tutorialManager.ShowTutorialOnce(steps);

		gameObject.SetActive(true);
		
		this.cancelCallback = cancelCallback;
		this.airport = airport;
		
		// Destroys the previous items first so repeated Show calls do not stack lists.
		ClearItems();
		
		// Only templates whose Storeid contains "without" are offered.
		foreach (AETemplateItem item in AMCore.Instance.store.library.Templates.FindAll(i => i.Storeid.Contains("without"))) {
										
			AirportTemplatePopupItem popupItem = Instantiate(itemTemplate) as AirportTemplatePopupItem;
			
			// Passing false keeps the clone's local layout values rather than its world position,
			// so it lays out like the template inside the same parent.
			popupItem.transform.SetParent(itemTemplate.transform.parent, false);
			
			popupItem.Setup(item, OnBuyClicked);
			
			popupItem.gameObject.SetActive(true);	
			items.Add(popupItem);
		}
		
		itemTemplate.gameObject.SetActive(false);
		
		// The warning appears only when the airport already has at least one connection.
		warningText.gameObject.SetActive ( airport.Connections.Count > 0 );
	}

	public void Hide(bool showAirportView)
	{
		base.Hide();
		
		canvasGroup.DOFade(0, 0.24F);	
		
		AMCore.Instance.UI.HudView.CurrencyView.Show();
		
		if (showAirportView) {
			// Reopens the inspector for the same airport, passing whether the world layer is the
			// current one.
			AMCore.Instance.UI.AirportInspectorView.Show(airport, AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world);
		}

		if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport) {
			AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
		}

		gameObject.SetActive(false);
	}

	private void OnBuyClicked(AETemplateItem item)
	{
		BuyUpgrade(item);
	}
	
	/// <summary>
	/// Buy a template upgrade for the current airport
	/// </summary>
	private void BuyUpgrade(AETemplateItem item)
	{
		// set the targeted airport
		AMCore.Instance.inventoryData.SetUpgradableAirport(airport.Key);

		// store will buy or shop popup if we don't have enough currency
		AMCore.Instance.store.manager.BuyOrShowPopup(item, OnBoughtSuccesfull);
	}
		
	/// <summary>
	/// If the buy was succesfull also close this item list.
	/// </summary>
	private void OnBoughtSuccesfull()
	{
		cancelCallback.Invoke();
	}

	private void OnCancelClicked()
	{
		cancelCallback.Invoke();
	}
		
	private void ClearItems()
	{
		foreach (AirportTemplatePopupItem item in items) {
			Destroy (item.gameObject);
		}
		
		items.Clear();
	}
}
