/*
 * Asks the player to confirm buying an airport. Create rounds the price, enables the buy button
 * only when the player's soft currency covers it, and picks the matching prompt. Start wires both
 * buttons, and each one plays the button sound and then calls the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyAirportPopup : BasePopup
{
	private const string PREFAB_PATH = "Prefabs/Popups/BuyAirportPopup";

	[SerializeField]
	private Button buyButton;

	[SerializeField]
	private Button cancelButton;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text priceText;

	private Action sellButtonClickedCallback;

	private Action cancelButtonClickedCallback;

	public static BuyAirportPopup Create(AirportWO airport, Action sellButtonClickedCallback, Action cancelButtonClickedCallback)
	{
		BuyAirportPopup buyAirportPopup = UnityEngine.Object.Instantiate(Resources.Load<BuyAirportPopup>("Prefabs/Popups/BuyAirportPopup"));
		buyAirportPopup.sellButtonClickedCallback = sellButtonClickedCallback;
		buyAirportPopup.cancelButtonClickedCallback = cancelButtonClickedCallback;
		int num = Mathf.RoundToInt(airport.Price);
		// Affordability is judged on the rounded price. For example, a price of 1234.6 becomes
		// 1235, so a balance of 1234 disables the button and selects the not-enough-money prompt.
		bool interactable = num <= AMCore.Instance.inventoryData.SoftCurrency;
		buyAirportPopup.buyButton.interactable = interactable;
		string key = ((!interactable) ? "NotEnoughMoneyToBuyAirport" : "BuyConfirmAirport");
		buyAirportPopup.nameText.text = DictionaryDeserializer.GetDynamicText(key, new DictionaryTextVariable("airport", airport.FullName));
		// The displayed price is the same rounded value, formatted with thousands grouping.
		buyAirportPopup.priceText.text = $"{num:#,##0}";
		return buyAirportPopup;
	}

	private void Start()
	{
		buyButton.onClick.AddListener(OnSellButtonClicked);
		cancelButton.onClick.AddListener(OnCancelButtonClicked);
	}

	private void OnCancelButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		cancelButtonClickedCallback();
	}

	/// <summary>
	/// Bound to the buy button in Start; it runs the callback passed in as
	/// sellButtonClickedCallback.
	/// </summary>
	private void OnSellButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		sellButtonClickedCallback();
	}
}
