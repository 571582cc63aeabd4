/*
 * Shows one possible solution to an event, with its localised description and its effects, and
 * reports that solution through the callback given to Setup when the button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventResultButton : MonoBehaviour {
  [SerializeField] private Text eventSolutionDescriptionLabel;
  [SerializeField] private Text eventSolutionEffectLabel;
  [SerializeField] private Button button;
  
  private BaseEventSolution solution;
  private Action<BaseEventSolution> onSolutionChosen;
  
  public void Setup(BaseEventSolution solution, Action<BaseEventSolution> onSolutionChosen) {
    this.onSolutionChosen = onSolutionChosen;
    this.solution = solution;
    eventSolutionDescriptionLabel.text = DictionaryDeserializer.GetText("EventSolution_" + solution.DictionaryKey, true);
		String effectText = string.Empty;
		// Each effect gets a dash prefix, and lines are joined with line breaks but no trailing
		// one, so effects A and B give "- A", a break, then "- B".
		for (int i = 0; i < solution.Effects.Count; ++i) {
			effectText += "- " + solution.Effects[i].Label;
			if (i < solution.Effects.Count - 1) 
				effectText += "\n";
		}
		eventSolutionEffectLabel.text = effectText;
		button.onClick.AddListener(OnButtonClicked);
	}

	private void OnButtonClicked() {
		onSolutionChosen(solution);
	}
}
