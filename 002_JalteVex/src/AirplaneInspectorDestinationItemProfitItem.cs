/*
 * Shows one signed amount in the profit breakdown and colours its background by sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirplaneInspectorDestinationItemProfitItem : MonoBehaviour {
	[SerializeField] private Text amountText;
	[SerializeField] private Color positiveColor;
	[SerializeField] private Color negativeColor;
	[SerializeField] private Color neutralColor;
	[SerializeField] private Image backgroundImage;

	public void SetAmount(int amount){
		// Zero and positive amounts get a plus, so 0 reads "+0" on the neutral colour, 12 reads
		// "+12" and -5 reads "-5".
		amountText.text = ((amount < 0) ? string.Empty : "+") + amount.ToString ();

		if (amount > 0) {
			backgroundImage.color = positiveColor;
		} else if (amount < 0) {
			backgroundImage.color = negativeColor;
		} else {
			backgroundImage.color = neutralColor;
		}
	}
}
