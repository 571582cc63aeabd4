/*
 * Renders one airport row in the airplane's route and keeps it current through the airplane's
 * state events. Each state change recolours the row, shows or hides the trip profit breakdown, and
 * grows or shrinks the arrow to the next row. While the arrow is active, Update moves a small
 * airplane icon along it in proportion to flight progress. Airport must be set before Airplane,
 * because the Airplane setter fires the first state update at once and that update reads the
 * airport key.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AirplaneInspectorDestinationItem : MonoBehaviour {
	[SerializeField] private Text destinationText;
	[SerializeField] private RectTransform arrowTransform;
	[SerializeField] private Image contentBackground;

	[SerializeField] private RectTransform localAirplaneImage;
	[SerializeField] private RectTransform overlappingAirplaneImage;

	[SerializeField] private AirplaneInspectorDestionationItemProfitView profitView;

	[SerializeField] private Color selectedAirportColor;
	[SerializeField] private Color deselectedAirportColor;

	[SerializeField] private Text stateText;

	[SerializeField] private Image airplaneIcon;

	private AirportWO airport;
	private AirplaneWO airplane;

	private bool isCurrentlyAtAirport;
	private bool showArrow = false;

	public AirportWO Airport { set { 
			airport = value;
			destinationText.text = DictionaryDeserializer.GetText("AirportFullName_" + airport.Key) + " (" + airport.Key + ")";
		} 
	}
	public AirplaneWO Airplane { set {
			airplane = value;
			airplane.OnStateChanged += OnAirplaneStateChanged;
			// Runs the handler immediately with the current state so the row is correct before any
			// event arrives; the old state passed here is only a placeholder value.
			OnAirplaneStateChanged (airplane, AirplaneState.idle, airplane.State);
		}
	}

	public void HideArrow(){
		arrowTransform.gameObject.SetActive(false);
	}

	void Update(){
		if (showArrow) {
			if (airplane.State == AirplaneState.isFlying) {
				overlappingAirplaneImage.DOScale (1, 1f);

				// The arrow's length is the height of the icon's parent; with 140 and
				// StatePosition 0.25 the icon sits at 35 on a return flight and at 105 going out.
				float distance = localAirplaneImage.parent.GetComponent<RectTransform>().rect.height;

				if (airplane.isFlyingRetour) {
					localAirplaneImage.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
					localAirplaneImage.anchoredPosition = new Vector2 (0, Mathf.Lerp (0, distance, airplane.StatePosition));
				} else {
					// Outbound flights run from the top down, so the icon is turned 180 degrees.
					localAirplaneImage.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));
					localAirplaneImage.anchoredPosition = new Vector2 (0, Mathf.Lerp (distance, 0, airplane.StatePosition));
				}
				
				// Copies the local icon's world position and rotation onto the overlapping icon,
				// which can be drawn above neighbouring rows.
				overlappingAirplaneImage.position = localAirplaneImage.position;
				overlappingAirplaneImage.rotation = localAirplaneImage.rotation;

			} else if (airplane.State == AirplaneState.isDescending) {
				overlappingAirplaneImage.DOScale (0, 1f);
			}
		}
 	}

	/// <summary>
	/// Unsubscribes so the airplane's event does not keep calling into a destroyed row.
	/// </summary>
	private void OnDestroy(){
		if (airplane != null) {
			airplane.OnStateChanged -= OnAirplaneStateChanged;
		}
	}

	private void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState){
		UpdateBackground (targetState);
		UpdateProfitView (targetState);
		UpdateArrow (targetState);
	}

	private void UpdateBackground(AirplaneState state){
		// Highlights the row only while the plane is on the ground at this airport; every airborne
		// or transitional state counts as elsewhere.
		if(airplane.CurrentAirportKey == airport.Key && state != AirplaneState.isFlying && state != AirplaneState.isDescending && state != AirplaneState.isLanding && state != AirplaneState.isDeparting && state != AirplaneState.inAirQueue){
			contentBackground.color = selectedAirportColor;

			stateText.gameObject.SetActive(true);
			stateText.text = DictionaryDeserializer.GetText("AirplaneState_" + airplane.State.ToString()).ToUpper ();
			airplaneIcon.gameObject.SetActive(true);

			return;
		}

		contentBackground.color = deselectedAirportColor;
		stateText.gameObject.SetActive(false);
		airplaneIcon.gameObject.SetActive(false);
	}

	private void UpdateProfitView(AirplaneState state){
		if (state == AirplaneState.isDeparting ||
		    state == AirplaneState.isFlying ||
		    state == AirplaneState.isLanding ||
		    state == AirplaneState.isDescending ||
		    state == AirplaneState.inAirQueue) {
			// The breakdown appears only on the row the plane is leaving, e.g. income 500,
			// maintenance 100 and fuel 150 show +500, -100, -150 and a profit of +250.
			if (airplane.CurrentAirportKey == airport.Key) {
				profitView.Show ();
				profitView.TicketsItem.SetAmount (airplane.CurrentTripIncome);
				profitView.MaintenanceItem.SetAmount (-airplane.CurrentMaintenanceCost);
				profitView.FuelItem.SetAmount (-airplane.CurrentTripExpense);
				profitView.ProfitItem.SetAmount (airplane.CurrentTripIncome - airplane.CurrentMaintenanceCost - airplane.CurrentTripExpense);
				return;
			}
		}

		profitView.Hide ();
	}

	private void UpdateArrow(AirplaneState state){
		if (state == AirplaneState.isFlying || state == AirplaneState.isDescending || state == AirplaneState.isLanding || state == AirplaneState.isDeparting || state == AirplaneState.inAirQueue) {
			// The active arrow starts at this row: on a return trip that is the row matching the
			// current destination key, otherwise the row the plane departed from. It stretches to
			// height 140 and starts the icon in Update, while other rows shrink to 20.
			if (airplane.isFlyingRetour && airplane.CurrentDestinationKey == airport.Key) {
				arrowTransform.GetComponent<LayoutElement>().DOMinSize(new Vector2(0, 140f), 0.5f);
				arrowTransform.GetComponentInChildren<Image>().color = selectedAirportColor;
				showArrow = true;
			} else if (!airplane.isFlyingRetour && airplane.DepartedFromAirportKey == airport.Key) {
				arrowTransform.GetComponent<LayoutElement>().DOMinSize(new Vector2(0, 140f), 0.5f);
				showArrow = true;
				arrowTransform.GetComponentInChildren<Image>().color = selectedAirportColor;
			} else {
				arrowTransform.GetComponent<LayoutElement>().DOMinSize(new Vector2(0, 20f), 0.5f);
				showArrow = false;
				arrowTransform.GetComponentInChildren<Image>().color = deselectedAirportColor;
			}
		} else {
			arrowTransform.GetComponent<LayoutElement>().DOMinSize(new Vector2(0, 20f), 0.5f);
			showArrow = false;
			arrowTransform.GetComponentInChildren<Image>().color = deselectedAirportColor;
		}
	}
}
