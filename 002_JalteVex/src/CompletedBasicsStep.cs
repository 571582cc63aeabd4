/*
 * Closing tutorial step: its setup undoes restrictions set by earlier steps, marks the tutorial as
 * finished and shows the objective panel and world notifications again; it never completes by
 * itself, and OnComplete hides the inventory.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class CompletedBasicsStep : ITutorialStep 
{
    public string DictionaryKey
    {
        get { return "CompletedBasics"; }  
    }

    public void Initialize()
    {
        // Clears the highlights left by CloseAirplaneShopStep and OpenInventoryStep.
        AMCore.Instance.UI.InventoryView.DisableUseButtonHighLight();

        AMCore.Instance.UI.HudView.DisableInventoryButtonHighlight();

        // Re-enables the profile icon, the stats button, the sell buttons and route-wizard cancel,
        // undoing CurrencyGivenStep, OpenInventoryStep, CloseAirplaneShopStep and UseAirplaneStep.
        AMCore.Instance.UI.HudView.CurrencyView.EnableProfileIcon();

        AMCore.Instance.UI.HudView.EnableStatsButton();

        AMCore.Instance.UI.InventoryView.EnableSellButtons();

        AMCore.Instance.UI.RouteWizardView.EnableCancelButton();

        // The finished flag is set during setup, before the player dismisses this step.
        AMCore.Instance.inventoryData.HasFinishedTutorial = true;

        // Reverses IntroStep, which blocked opening the objective view.
        AMCore.Instance.UI.HudView.ObjectiveView.AllowOpeningObjectiveView = true;

        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);

        AMCore.Instance.visualizers.worldActivityNotifier.ShowNotifications();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted()
    {
        return false;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
        AMCore.Instance.UI.InventoryView.Hide();
    }
}
