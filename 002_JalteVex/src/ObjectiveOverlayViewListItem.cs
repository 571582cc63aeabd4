/*
 * An objective list row with a help button. SetHelpButton looks up a help text for the
 * sub-objective and shows the button only when that text exists; a click then asks the objective
 * overlay to show the text in the advisor help view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveOverlayViewListItem : ObjectiveViewListItem
{
	[SerializeField]
	private Button helpButton;

	[SerializeField]
	private TutorialViewContainer tutorialView;

	private string helpText;

	private bool isHelpAvailable;

	private void Start()
	{
		helpButton.onClick.AddListener(OnHelpClicked);
	}

	private void OnHelpClicked()
	{
		if (isHelpAvailable)
		{
			AMCore.Instance.UI.ObjectiveOverlayView.ShowAdvisorHelpText(helpText, true);
		}
	}

	public void SetObjective(SubObjective subObjective)
	{
	}

	public void SetHelpButton(Objective objective, int index, SubObjective subObjective)
	{
		string str = "Objective" + objective.year.ToString();
		// The key uses a 1-based sub-objective number: for year 1950 and index 0 it is
		// "Objective1950Sub1Description". HasKey returns the text through its out parameter.
		string str2 = str + "Sub" + (index + 1) + "Description";
		helpText = string.Empty;
		if (DictionaryDeserializer.HasKey(str2, out helpText))
		{
			helpButton.gameObject.SetActive(value: true);
			isHelpAvailable = true;
		}
		else
		{
			helpButton.gameObject.SetActive(value: false);
			isHelpAvailable = false;
		}
	}
}
