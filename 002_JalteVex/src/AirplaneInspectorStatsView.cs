/*
 * Shows live statistics for the inspected airplane: profit, passenger load against capacity, state
 * text and three status bars. Show subscribes to the airplane's state events so every change
 * refreshes the values, and Hide or OnDestroy removes that subscription. The panel slides in from
 * the right and back out by its own width.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class AirplaneInspectorStatsView : MonoBehaviour {
	[SerializeField] private RectTransform rectTransform;
	[SerializeField] private Text profitText;
	[SerializeField] private Image profitBackgroundImage;

	[SerializeField] private Text passengerText;
	[SerializeField] private Text statusText;

	[SerializeField] private InventoryStatusBarView happinessStatus;
	[SerializeField] private InventoryStatusBarView icingStatus;
	[SerializeField] private InventoryStatusBarView maintainanceStatus;

	[SerializeField] private Color positiveProfitColor;
	[SerializeField] private Color negativeProfitColor;

	public AirplaneWO airplane;

	public void Show(AirplaneWO airplane){
		this.airplane = airplane;

		rectTransform.DOKill ();
		rectTransform.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutCirc);

		airplane.OnStateChanged += OnAirplaneStateChanged;

		UpdateValues ();
	}

	public void Hide(bool instant){
		rectTransform.DOKill ();

		if (instant) {
			// A zero-length tween moves the panel off screen at once, one panel width to the
			// right.
			rectTransform.DOAnchorPosX (rectTransform.sizeDelta.x, 0);
		} else {
			rectTransform.DOAnchorPosX (rectTransform.sizeDelta.x, 0.25f).SetEase (Ease.OutCirc);
		}

		airplane.OnStateChanged -= OnAirplaneStateChanged;
	}

	private void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState){
		UpdateValues ();
	}

	public void UpdateValues(){
		// First throws when no shared info has this airplane's key, so every airplane key is
		// expected to have an entry.
		AirplaneSharedInfo sharedInfo = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.First (a => a.Key == airplane.Key);

		int profit = StatsHelper.GetAirplaneData (airplane, AEStatsEnum.PROFIT).profit;
		profitText.text = FormatProfit (profit);

		int passengerUnits = 0;
		// A sum of passenger unit sizes, shown against capacity, e.g. "37/50".
		foreach (PassengerWO passenger in airplane.airplanePassengers) {
			passengerUnits += passenger.UnitSize;
		}

		passengerText.text = string.Format ("{0}/{1}", passengerUnits, sharedInfo.Capacity);

		statusText.text = DictionaryDeserializer.GetText ("AirplaneState_" + airplane.State.ToString ()).ToUpper ();

		HappinessClassification happinessClassification = GameStatsHelper.CalcHappinessClassification (airplane.airplanePassengers.GetAverageHappiness (true));

		// Turns the happiness class into a fraction by dividing its enum value by the number of
		// classes; with four classes, the class at value 2 fills half the bar.
		happinessStatus.Value = ((float)(int)happinessClassification / System.Enum.GetNames (typeof(HappinessClassification)).Length);
		// Health is divided by 200, so a health of 150 fills 0.75 of the bar.
		maintainanceStatus.Value = airplane.Health / 200f;
		// The icing bar shows how free of ice the plane is: an ice amount of 0.25 shows 0.75.
		icingStatus.Value = 1 - airplane.AmountOfIce;

		profitBackgroundImage.color = profit >= 0 ? positiveProfitColor : negativeProfitColor;
	}

	private string FormatProfit(int profit){
		if (profit >= 0) {
			return "+" + profit.ToString ();
		}

		return profit.ToString ();
	}

	void OnDestroy(){
		if (airplane != null) {
			if (airplane.OnStateChanged != null) {
				airplane.OnStateChanged -= OnAirplaneStateChanged;
			}
		}
	}
}
