/*
 * Groups the four amount rows of a trip's profit breakdown so the destination row can fill them
 * and show or hide them together.
 */
using UnityEngine;

public class AirplaneInspectorDestionationItemProfitView : MonoBehaviour {
	[SerializeField] public AirplaneInspectorDestinationItemProfitItem TicketsItem;
	[SerializeField] public AirplaneInspectorDestinationItemProfitItem MaintenanceItem;
	[SerializeField] public AirplaneInspectorDestinationItemProfitItem FuelItem;
	[SerializeField] public AirplaneInspectorDestinationItemProfitItem ProfitItem;

	public void Hide(){
		gameObject.SetActive (false);
	}

	public void Show(){
		gameObject.SetActive (true);
	}
}
