/*
 * Presents a world event as a popup. SetCurrentEvent loads the event's title, description, poster
 * and one button per solution. Show moves the camera to the event, hides parts of the HUD and
 * fades the layers in. Choosing a solution resolves it, invokes the completion callback and hides
 * the popup. Hide's fade completion clears the event and restores the HUD, so SetCurrentEvent must
 * run before each Show.
 */
using BRAROZA;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//This class handls the Event Popup, you gets this when an event appears
public class EventPopupView : BaseView
{
    [SerializeField]
    private Image vignetteImage;

    [SerializeField]
    private Image advisorImage;

    [SerializeField]
    private CanvasGroup eventPopupContainer;

    [SerializeField]
    private Text eventTitleLabel;

    [SerializeField]
    private Text eventDescriptionLabel;

    [SerializeField]
    private Image eventPoster;

    [SerializeField]
    private Sprite HurricanePoster;

    [SerializeField]
    private Sprite AirshowPoster;

    [SerializeField]
    private Sprite StrandedPoster;

    [SerializeField]
    private Sprite BigEventPoster;

    [SerializeField]
    private EventResultButton templateSolutionButton;

    private List<EventResultButton> solutionButtons = new List<EventResultButton>();

    private IWorldEvent currentEvent;

    private bool isOpen;

    private System.Action onEventCompleted;

    public void SetCurrentEvent(IWorldEvent worldEvent, System.Action OnEventCompleted)
    {
        // Destroys the buttons from any earlier event before the new ones are created.
        ResetView();

        currentEvent = worldEvent;
        onEventCompleted = OnEventCompleted;

        //setup visuals
        eventTitleLabel.text = worldEvent.Title;
        eventDescriptionLabel.text = worldEvent.Description;

        SetEventPoster(worldEvent.Type);

        //Add the solution buttons
        foreach (BaseEventSolution solution in currentEvent.Solutions)
        {
            CreateSolutionButton(solution);
        }
    }

    //Sets the poster depending on wich type of event it is
    private void SetEventPoster(WorldEventType type)
    {
        // A type not matched below leaves the poster sprite null.
        Sprite poster = null;

        switch (type)
        {
            case WorldEventType.Hurricane:
                poster = HurricanePoster;
                break;
            case WorldEventType.BigEvent:
                poster = BigEventPoster;
                break;
            case WorldEventType.Airshow:
                poster = AirshowPoster;
                break;
            case WorldEventType.Stranded:
                poster = StrandedPoster;
                break;
        }

        eventPoster.sprite = poster;
    }

    //Controller for the show function
    public override void Show()
    {
        base.Show();

        // When no event is set, this early return happens after base.Show has already run.
        if (currentEvent == null)
        {
            Log.Do(DebugPriority.Low, "EventPopupView - Open - currentEvent == null, returning.");
            return;
        }

        AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
        AMCore.Instance.UI.HudView.HideStatsButton();
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);

        // Killing the running fades first stops a pending Hide completion from resetting and
        // deactivating the view while it is being shown.
        KillDotweens();

        AMCore.Instance.controllers.worldCamera.MoveTo(currentEvent.WorldPosition);

        gameObject.SetActive(true);
        // The fade-in is staggered: the vignette reaches 65% opacity over 0 to 0.75 s, the advisor
        // fades in over 0.25 to 0.75 s, and the popup over 0.75 to 1.0 s.
        vignetteImage.DOFade(0.65f, 0.75f);

        advisorImage.DOFade(1, 0.5f).SetDelay(0.25f);
        eventPopupContainer.DOFade(1, 0.25f).SetDelay(0.75f);
    }

    //Controller for the hide function
    public override void Hide()
    {
        base.Hide();
        KillDotweens();

        // Fades out in reverse: the popup over 0 to 0.25 s, the vignette over 0.25 to 1.0 s and
        // the advisor over 0.5 to 1.0 s. The vignette's completion runs the cleanup.
        eventPopupContainer.DOFade(0, 0.25f);

        advisorImage.DOFade(0, 0.5f).SetDelay(0.5f);
        vignetteImage.DOFade(0, 0.75f).SetDelay(0.25f).OnComplete(() =>
        {
            // Resetting clears currentEvent, so a later Show without a new SetCurrentEvent returns
            // early.
            ResetView();
            gameObject.SetActive(false);

            AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
            AMCore.Instance.UI.HudView.ShowStatsButton();
            AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        });
    }

    //Resets the event view
    private void ResetView()
    {
        foreach (EventResultButton button in solutionButtons)
        {
            Destroy(button.gameObject);
        }

        solutionButtons.Clear();

        currentEvent = null;
    }

    //Stop all animations
    private void KillDotweens()
    {
        vignetteImage.DOKill();
        advisorImage.DOKill();
        eventPopupContainer.DOKill();
    }

    private void Awake()
    {
        isOpen = false;

        templateSolutionButton.gameObject.SetActive(false);

        eventPopupContainer.alpha = 0;
        // Zero-duration fades set both images' alpha to 0 at once, so the first Show starts from
        // transparent.
        advisorImage.DOFade(0, 0);
        vignetteImage.DOFade(0, 0);

        // The view starts inactive until Show enables it.
        gameObject.SetActive(false);
    }

    //Called when you want to carry out a specific event solution
    private void CreateSolutionButton(BaseEventSolution result)
    {
        EventResultButton button = Instantiate(templateSolutionButton);
        button.Setup(result, OnSolutionChosen);

        button.transform.SetParent(templateSolutionButton.transform.parent, false);
        // Each new button is placed last among its siblings, so the buttons appear in the order of
        // currentEvent.Solutions.
        button.transform.SetAsLastSibling();
        button.transform.localScale = Vector3.one;
        button.gameObject.SetActive(true);

        solutionButtons.Add(button);
    }

    //Contoller that also resolve the event
    private void OnSolutionChosen(BaseEventSolution solution)
    {
        // The solution is resolved before the completion callback runs, and the popup is hidden
        // last.
        solution.Resolve();

        if (onEventCompleted != null)
        {
            onEventCompleted();
        }

        Hide();
    }
}
