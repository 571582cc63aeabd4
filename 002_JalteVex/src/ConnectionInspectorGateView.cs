/*
 * Drives the inspector panel for one gate of a connection. SetGate binds a GateWO and fills the
 * labels, then Update refreshes the queue count, average happiness, booster prices and button
 * states each frame while a gate is bound. The ticket price slider writes its whole-number value
 * back into the connection's price indicator, sends an analytic when it changes and raises
 * OnTicketPriceChanged. Each booster button plays a click, looks up the booster price and goes
 * through BuyOrShowPopup. That runs the booster at once if soft currency covers the price, or else
 * opens a restock popup that can trade hard currency for the shortfall.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class ConnectionInspectorGateView : MonoBehaviour
{
	/// <summary>
	/// Raised after the slider has written the new indicator into the connection and refreshed the
	/// label. It stays null until something subscribes, hence the null check before the call.
	/// </summary>
	public Action OnTicketPriceChanged;

	[SerializeField] private Text titleText;
	[SerializeField] private InventoryStatusBarView popularityBar;
	[SerializeField] private Text inQueueText;
	[SerializeField] private Text happinessText;
	[SerializeField] private Text ticketPriceText;
	[SerializeField] private Slider ticketPriceSlider;
	[SerializeField] private BuyButton increaseHappinessButton;
	[SerializeField] private BuyButton increaseOccupancyButton;
	[SerializeField] private BuyButton decreaseOccupancyButton;
	[SerializeField] private Image happinessBackgroundImage;
	[SerializeField] private Color happinessBackgroundColorPositive;
	[SerializeField] private Color happinessBackgroundColorNegative;
	/// <summary>
	/// Null until SetGate runs, and Update skips all work until then. The slider and button
	/// handlers read it without a check, so SetGate must come first.
	/// </summary>
	private GateWO gate;
	/// <summary>
	/// The restock flow's delegates read this field when they run, not when they are created, so
	/// each Close acts on whichever popup was stored last.
	/// </summary>
	private BasePopup popup;

	private void Start()
	{
		ticketPriceSlider.onValueChanged.AddListener(OnTicketSlideValueChanged);
		increaseHappinessButton.OnClick.AddListener(IncreaseHappinessClicked);
		increaseOccupancyButton.OnClick.AddListener(IncreaseOccupancyClicked);
		decreaseOccupancyButton.OnClick.AddListener(DecreaseOccupancyClicked);
	}

	private void Update()
	{
		if (gate != null)
		{
			inQueueText.text = gate.gatePassengers.GetPassengerUnits().ToString();

			int happiness = (int)gate.gatePassengers.GetAverageHappiness(true);
			// A negative average is shown as a dash instead of a percentage.
			if (happiness < 0)
			{
				happinessText.text = "-";
			}
			else
			{
				happinessText.text = happiness + "%";
			}

			// Prices are recomputed every frame because GetPriceOfBoostForGate depends on the
			// gate, and the button states are derived from those prices.
			UpdatePrices();
			UpdateHappinessWarning();
		}
	}

	private void UpdateHappinessWarning()
	{
		// Only the angry classification switches to the negative background; every other
		// classification uses the positive color.
		bool warn = GameStatsHelper.GetCurrent_GateHappiness(gate) == GateHappinessClassification.angry;
		this.happinessBackgroundImage.color = warn ? happinessBackgroundColorNegative : happinessBackgroundColorPositive;
	}

	public void SetGate(GateWO gate)
	{
		this.gate = gate;

		// The title is the localized full airport name followed by the airport key in parentheses.
		titleText.text = DictionaryDeserializer.GetText("AirportFullName_" + gate.ParentAirportKey, true) + " (" + gate.ParentAirportKey + ")";
		popularityBar.Index = (int)GameStatsHelper.GetCurrent_AirportPopularitySlots(gate.ParentAirport);
		inQueueText.text = gate.gatePassengers.GetPassengerUnits().ToString();
		happinessText.text = ((int)gate.gatePassengers.GetAverageHappiness(true)) + "%";
		// The slider value is the enum's integer. Assigning a new value raises onValueChanged,
		// which reruns OnTicketSlideValueChanged. Because the slider then matches the current
		// indicator, no analytic is sent.
		ticketPriceSlider.value = (float)(int)(gate.Connection.priceIndicator);
		ticketPriceText.text = DictionaryDeserializer.GetText("TicketPrice", true) + ": " + DictionaryDeserializer.GetText("Tickets_" + StringHelper.ToUpperFirstLetter(gate.Connection.priceIndicator.ToString()), true);

		// Initial prices; UpdatePrices repeats these three lookups every frame.
		increaseHappinessButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.present);
		increaseOccupancyButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.fastForward);
		decreaseOccupancyButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.sleep);
	}

	private void OnTicketSlideValueChanged(float value)
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton", 1f, false, 0f, 1f, false);

		// The (int) cast truncates, so a fractional slider value of 2.6 maps to indicator 2.
		TicketPriceIndicator newPriceIndicator = (TicketPriceIndicator)(int)ticketPriceSlider.value;

		// The analytic is sent only on a real change, with no compensation (null, cost 0) and the
		// old and new indicator names. It must run before the assignment below so the old value
		// can still be read.
		if (gate.Connection.priceIndicator != newPriceIndicator)
		{
			SendConnectionAnalytic(null, 0, gate.Connection.priceIndicator.ToString(), newPriceIndicator.ToString());
		}

		gate.Connection.priceIndicator = (TicketPriceIndicator)(int)ticketPriceSlider.value;

		// The label joins the localized TicketPrice text with the entry keyed by the indicator
		// name, with its first letter capitalized.
		ticketPriceText.text = DictionaryDeserializer.GetText("TicketPrice", true) + ": " + DictionaryDeserializer.GetText("Tickets_" + StringHelper.ToUpperFirstLetter(gate.Connection.priceIndicator.ToString()), true);

		if (OnTicketPriceChanged != null)
		{
			OnTicketPriceChanged();
		}
	}

	private void UpdateButtonStates()
	{
	}

	private void UpdatePrices()
	{
		increaseHappinessButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.present);
		increaseOccupancyButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.fastForward);
		decreaseOccupancyButton.SoftCurrencyPrice = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.sleep);

		// The happiness and sleep buttons need a nonzero price and an available booster. The
		// fast-forward button only needs availability, so a price of 0 leaves it clickable.
		increaseHappinessButton.Button.interactable = increaseHappinessButton.SoftCurrencyPrice != 0 &&
			AMCore.Instance.visualizers.passengerBooster.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.present);
		decreaseOccupancyButton.Button.interactable = decreaseOccupancyButton.SoftCurrencyPrice != 0 &&
			AMCore.Instance.visualizers.passengerBooster.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.sleep);
		increaseOccupancyButton.Button.interactable =
			AMCore.Instance.visualizers.passengerBooster.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.fastForward);
	}

	private void IncreaseOccupancyClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton", 1f, false, 0f, 1f, false);

		int price = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.fastForward);

		// The booster runs only inside the callback, either at once or after a successful restock.
		// The analytic is sent just before the booster executes.
		BuyOrShowPopup(price, delegate
		{
			SendConnectionAnalytic("promote flight", price);

			AMCore.Instance.visualizers.passengerBooster.ExecuteBooster_FastForward(gate);
		});
	}

	private void IncreaseHappinessClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton", 1f, false, 0f, 1f, false);

		int price = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.present);

		BuyOrShowPopup(price, delegate
		{
			SendConnectionAnalytic("free drinks", price);
			AMCore.Instance.visualizers.passengerBooster.ExecuteBooster_GivePresents(gate);
		});
	}

	private void DecreaseOccupancyClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton", 1f, false, 0f, 1f, false);

		int price = AMCore.Instance.visualizers.passengerBooster.GetPriceOfBoostForGate(gate, PassengerBoosterVisualizer.PassengerBoosterType.sleep);

		BuyOrShowPopup(price, delegate
		{
			SendConnectionAnalytic("arrange hotel", price);
			AMCore.Instance.visualizers.passengerBooster.ExecuteBooster_GotoSleep(gate);
		});
	}

	/// <summary>
	/// Captures the gate's queue size and average happiness at the moment of the action and reports
	/// them with the route's airport keys. The currency type is always reported as soft.
	/// </summary>
	private void SendConnectionAnalytic(string compensation,int compensationCost, string oldTicketpriceIndicator = null, string newTicketPriceIndicator = null)
	{
		int passengerUnits = gate.gatePassengers.GetPassengerUnits();
		int averageHappiness = (int)gate.gatePassengers.GetAverageHappiness(true);

		Analytics.DoConnectionSetting(gate.ParentAirportKey, gate.DestinationKey, passengerUnits, averageHappiness, oldTicketpriceIndicator, newTicketPriceIndicator, false, compensation, compensationCost, "soft");
	}

	/// <summary>
	/// An equal balance counts as affordable: a price of 500 against a balance of 500 runs the
	/// callback. This method deducts nothing itself; it only gates the callback on the balance.
	/// </summary>
	public void BuyOrShowPopup(int softCurrencyPrice, Action succesfullyBoughtCallback)
	{
		if (softCurrencyPrice <= AMCore.Instance.inventoryData.SoftCurrency)
		{
			succesfullyBoughtCallback();
		}
		else
		{
			ShowRestockCurrencyPopup(softCurrencyPrice, succesfullyBoughtCallback);
		}
	}

	private void ShowRestockCurrencyPopup(int softCurrencyPrice, Action succesfullyBoughtCallback)
	{
		// Reached only when the price exceeds the balance, so this is the shortfall: a balance of
		// 300 and a price of 500 give 200.
		int softCurrencyNeeded = Math.Abs(AMCore.Instance.inventoryData.SoftCurrency - softCurrencyPrice);
		// The hard currency cost is derived from the shortfall and the SoftForHardCurrencyRatio
		// setting.
		int hardCurrencyNeeded = (int)Math.Ceiling((double)(softCurrencyNeeded / AMCore.Instance.settings.financial.SoftForHardCurrencyRatio));

		// On confirm with enough hard currency, it is spent, the shortfall is credited as soft
		// currency, the popup closes and the purchase callback runs. Without enough, the restock
		// popup is replaced by a go-to-shop popup, and the purchase callback never runs on that
		// path.
		popup = RestockPopup.Create(softCurrencyNeeded, hardCurrencyNeeded, delegate {

			if (hardCurrencyNeeded <= AMCore.Instance.inventoryData.HardCurrency)
			{
				AMCore.Instance.inventoryData.RemoveHardCurrency(hardCurrencyNeeded);
				AMCore.Instance.inventoryData.ChangeSoftCurrency(softCurrencyNeeded, true, ChangeSoftCurrencyType.generic, 2014);
				popup.Close(true);
				succesfullyBoughtCallback();
			}
			else
			{
				popup.Close(true);
				// The new popup is stored in the same field, so both of its delegates close the
				// shop popup rather than the restock popup.
				popup = GoToShopPopup.Create(delegate {
					AMCore.Instance.UI.SpecialShopView.Show();
					popup.Close(true);
				}, delegate {
					popup.Close(true);
				});
				Popup.Show(popup);
			}
		}, delegate {
			popup.Close(true);
		});
		Popup.Show(popup);
	}
}
