/*
 * One sub-objective row: the description text, plus a checkmark and text colour that
 * OnSubObjectiveUpdated switches between the done and identity colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveViewListItem : MonoBehaviour
{
	[SerializeField]
	private Text descriptionText;

	[SerializeField]
	private Image checkmark;

	[SerializeField]
	private Color doneColor;

	[SerializeField]
	private Color identityColor;

	public void SetDescription(string description)
	{
		descriptionText.text = description;
	}

	public void OnSubObjectiveUpdated(bool done)
	{
		checkmark.gameObject.SetActive(done);
		descriptionText.color = ((!done) ? identityColor : doneColor);
	}
}
