/*
 * Shows the inspector panel for one selected airplane. Show(AirplaneWO) stores the airplane, hides
 * the inventory, objective, currency and HUD buttons, fades in a vignette and passes the airplane
 * to the stats, destination and controls subviews. Hide(bool) reverses each of those steps.
 * Deselecting an airplane through the world input manager closes the panel, and the Android back
 * button deselects it unless a tutorial is running, so both paths end in Hide(false). The
 * back-button handler is added in Show and removed in Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AirplaneInspectorView : BaseView
{
    public AirplaneWO AirplaneWO;

    [SerializeField]
    private AirplaneInspectorStatsView statsView;

    [SerializeField]
    private AirplaneInspectorControlsView controlsView;

    [SerializeField]
    private AirplaneInspectorDestinationView destinationView;

    [SerializeField]
    private Button helpButton;

    [SerializeField]
    private Image vignetteImage;

    private void Awake()
    {
        // The panel starts closed. Passing true skips the fades of the subviews and the vignette,
        // and the call also puts the HUD objective, buttons and currency into their shown state.
        Hide(true);

        AMCore.Instance.worldInputManager.OnAirplaneDeselected += OnAirplaneDeselected;
        helpButton.onClick.AddListener(OnHelpButtonClicked);
    }

    private void OnHelpButtonClicked()
    {
        var tutorialManager = AMCore.Instance.tutorialManager;

        // Uses the same three steps as the first-open tutorial, but through ShowTutorial rather
        // than ShowTutorialOnce, so the help button can replay them any number of times. The
        // second argument is passed as null.
        tutorialManager.ShowTutorial(new System.Collections.Generic.List<ITutorialStep>()
            {
                new AirplaneInspectorOpenStep(),
                new AirplaneInspectorControlsStep(),
                new AirplaneInspectorStatsStep()
            }, null);
    }


    private void OnAirplaneDeselected(WorldObject sender)
    {
        Hide(false);
    }

    public void Show(AirplaneWO airplane)
    {
        Show();

        var tutorialManager = AMCore.Instance.tutorialManager;

        tutorialManager.ShowTutorialOnce(new System.Collections.Generic.List<ITutorialStep>()
            {
                new AirplaneInspectorOpenStep(),
                new AirplaneInspectorControlsStep(),
                new AirplaneInspectorStatsStep()
            });
        // Each HUD piece hidden here is shown again in Hide(bool), so the two lists have to stay
        // in step.
        AMCore.Instance.UI.InventoryView.Hide();
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
        AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
        AMCore.Instance.UI.HudView.HideStatsButton();
        AMCore.Instance.UI.HudView.CurrencyView.Hide();
        AirplaneWO = airplane;

        vignetteImage.gameObject.SetActive(true);
        // Kills any running vignette fade first, so a half-finished fade-out from Hide does not
        // keep running against this fade to 0.3 alpha over 0.2 seconds.
        vignetteImage.DOKill();
        vignetteImage.DOFade(0.3f, 0.2f);
        // The controls view is given this inspector itself; the other two subviews get the
        // airplane stored above.
        controlsView.Show(this);
        statsView.Show(AirplaneWO);
        destinationView.Show(AirplaneWO);

        AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackPressed;
    }

    public void Hide(bool instant)
    {
        Hide();
        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
        AMCore.Instance.UI.HudView.ShowStatsButton();
        AMCore.Instance.UI.HudView.CurrencyView.Show();
        controlsView.Hide(instant);
        statsView.Hide(instant);
        destinationView.Hide(instant);

        vignetteImage.DOKill();
        // An instant hide still goes through DOFade, but with zero duration, so the alpha lands at
        // 0 at once.
        if (instant)
        {
            vignetteImage.DOFade(0.0f, 0.0f);
        }
        else
        {
            vignetteImage.DOFade(0.0f, 0.2f);
        }

        // Removing a handler that was never added does nothing for a C# event, so the Hide(true)
        // call in Awake can run this line before any Show.
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackPressed;
    }

    private void OnAndroidBackPressed()
    {
        // While a tutorial is running the back button does nothing here, so the inspector cannot
        // be closed in the middle of a tutorial step.
        if (!AMCore.Instance.tutorialManager.IsInTutorial())
        {
            AMCore.Instance.worldInputManager.DeselectAirplane(true);
        }
    }
}
