/*
 * Shows one airplane in the connection inspector's list: its name, its passenger load against
 * capacity, and its current airport and state. The row is redrawn whenever that airplane changes
 * state. A click plays a sound and passes the airplane to OnAirplaneSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(Button))]
/// <summary>
/// Represents an Item in the airplane list of the the connection inspector view
/// </summary>
public class ConnectionInspectorAirplaneItem : MonoBehaviour
{
	public Action<AirplaneWO> OnAirplaneSelected;

	[SerializeField]
	private Text nameText;	
	[SerializeField]
	private Text passengerText;	
	[SerializeField]
	private Text statusText;	
	private AirplaneWO airplane;

	/// <summary>
	/// Sets and the airplane
	/// </summary>
	/// <value>The airplane.</value>
	public AirplaneWO Airplane
	{
		get { return airplane; }
		set 
		{
			// Unsubscribes from the previous airplane first so the item only reacts to the one it
			// shows. The new value must not be null, as its Key is read right away.
			if (airplane != null) {
				airplane.OnStateChanged -= OnAirplaneStateChanged;
			}

			airplane = value;
			
			nameText.text = DictionaryDeserializer.GetText("AirplaneName_" + airplane.Key);
						
			airplane.OnStateChanged += OnAirplaneStateChanged;

			UpdateValues();
		}
	}

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnItemClicked);
	}

	/// <summary>
	/// Click on this instance
	/// </summary>
	private void OnItemClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");

		if (OnAirplaneSelected != null) {
			OnAirplaneSelected.Invoke(airplane);
		}
	}

	private void UpdateValues()
	{
		// First throws if no shared info has this airplane's Key.
		AirplaneSharedInfo info = 
			AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.First(a => a.Key == airplane.Key);

		int passengerCount = 0;

		// Counts passenger units rather than passengers: sizes 1 and 3 give 4, shown as
		// "4/<capacity>".
		foreach (PassengerWO passenger in airplane.airplanePassengers) {
			passengerCount += passenger.UnitSize;
		}

		passengerText.text = string.Format("{0}/{1}", passengerCount, info.Capacity);
		statusText.text = (DictionaryDeserializer.GetText("AirportFullName_" + airplane.CurrentAirportKey) + 
			" - " + DictionaryDeserializer.GetText("AirplaneState_" + airplane.State.ToString())).ToUpper();
	}

	private void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState)
	{
		UpdateValues();
	}

	private string FormatProfit(int profit)
	{
		if (profit >= 0) {
			return "+" + profit;
		}

		return profit.ToString();
	}

	private void OnDestroy()
	{
		// Drops the subscription so the destroyed item is no longer called when the airplane
		// changes state.
		if (airplane != null && airplane.OnStateChanged != null) {
			airplane.OnStateChanged -= OnAirplaneStateChanged;
		}
	}
}
