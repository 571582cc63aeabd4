/*
 * Builds the airplane's route as a vertical list of destination rows cloned from a hidden
 * template, rebuilding it on every Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirplaneInspectorDestinationView : MonoBehaviour {
	[SerializeField] private AirplaneInspectorDestinationItem itemTemplate;
	[SerializeField] private RectTransform content;
	[SerializeField] private RectTransform airplaneImage;

	private AirplaneWO airplane;
	private List<AirplaneInspectorDestinationItem> items = new List<AirplaneInspectorDestinationItem>();

	public void Show(AirplaneWO airplaneWO){
		gameObject.SetActive(true);
		airplaneImage.localScale = Vector3.zero;
		airplane = airplaneWO;

		UpdateState ();
	}

	public void Hide(bool instant){
		gameObject.SetActive (false);
	}

	private void UpdateState(){
		// Clears the rows from the previous airplane before cloning new ones.
		DestroyOldItems ();
		
		foreach (string destinationKey in airplane.DestinationKeys) {
			AirportWO airport = AMCore.Instance.worldData.airports.Find (a => a.Key == destinationKey);

			AirplaneInspectorDestinationItem item = Instantiate(itemTemplate);
			// Airport is assigned before Airplane because the Airplane setter triggers the row's
			// first update, which needs the airport.
			item.Airport = airport;
			item.Airplane = airplane;
			item.transform.SetParent(itemTemplate.transform.parent, false);
			item.gameObject.SetActive(true);
			items.Add(item);

			// Compares keys, so any row whose key equals the final destination key loses its
			// arrow, as the last stop has no next leg.
			if(destinationKey == airplane.DestinationKeys[airplane.DestinationKeys.Count - 1]){
				item.HideArrow();
			}
		}

		// The template stays inactive and is used only as the source for clones.
		itemTemplate.gameObject.SetActive (false);
	}

	private void DestroyOldItems(){
		foreach (AirplaneInspectorDestinationItem item in items) {
			Destroy(item.gameObject);
		}

		items.Clear ();
	}
}
