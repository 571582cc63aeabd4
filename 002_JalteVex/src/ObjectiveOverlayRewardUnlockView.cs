/*
 * Shows the bonus amount behind a mask that stays until unlocked. Lock and Unlock toggle the mask
 * and unlock button together, and UpdateUnlockButtonState swaps the button's label and icon for a
 * loader while a request is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveOverlayRewardUnlockView : MonoBehaviour
{
	[SerializeField]
	private Image maskImage;

	[SerializeField]
	public Button UnlockButton;

	[SerializeField]
	private Text bonusAmountText;

	[SerializeField]
	private CanvasGroup text;

	[SerializeField]
	private CanvasGroup icon;

	[SerializeField]
	private GameObject loaderIcon;

	/// <summary>
	/// amount must parse as an int; "5000" becomes "5,000 " with a trailing space.
	/// </summary>
	public void SetBonusAmount(string amount)
	{
		this.bonusAmountText.text = string.Format("{0:#,##0}", int.Parse(amount)) + " ";
	}

	public void Lock()
	{
		this.maskImage.gameObject.SetActive(true);
		this.UnlockButton.gameObject.SetActive(true);
	}

	public void Unlock()
	{
		this.maskImage.gameObject.SetActive(false);
		this.UnlockButton.gameObject.SetActive(false);
	}

	public void UpdateUnlockButtonState(bool interactable)
	{
		this.UnlockButton.interactable = interactable;
		this.loaderIcon.SetActive(!interactable);
		float alpha = (!interactable) ? 0f : 1f;
		this.text.alpha = alpha;
		this.icon.alpha = alpha;
	}
}
