/*
 * Shows whether one passenger booster can be bought, checked every frame. While it is available,
 * the buy button is enabled, the icon is fully white and the timer is hidden. Otherwise the button
 * is disabled and the icon is dimmed to the translucent unavailableColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionInspectorGateManagementView : MonoBehaviour
{
	[SerializeField] private PassengerBoosterVisualizer.PassengerBoosterType boosterType;
	[SerializeField] private Image iconImage;
	[SerializeField] private BuyButton buyButton;
	[SerializeField] private Text timerText;

	private Color unavailableColor;

	private void Start()
	{
		unavailableColor = new Color(1f, 1f, 1f, 0.18f);
	}

	private void Update()
	{
		bool available = AMCore.Instance.visualizers.passengerBooster.CheckBoosterAvailability(boosterType);

		if (available)
		{
			buyButton.Button.interactable = true;
			timerText.gameObject.SetActive(false);
			iconImage.color = Color.white;
		}
		else
		{
			float boostProgress01 = AMCore.Instance.visualizers.passengerBooster.GetBoostProgress(boosterType);
			timerText.gameObject.SetActive(true);
			// The remaining time is rounded up, so 3.2 seconds left reads as 4.
			timerText.text = Mathf.Ceil(AMCore.Instance.visualizers.passengerBooster.GetBoostTimeLeft(boosterType)).ToString();
			buyButton.Button.interactable = false;
			iconImage.color = unavailableColor;
		}
	}
}
