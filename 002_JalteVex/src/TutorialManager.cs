/*
 * Runs step-by-step tutorials by stepping through a list of ITutorialStep objects one at a time.
 * Update polls the current step each frame, and a coroutine advances to the next step once the
 * step reports completion or the player taps the background on a skippable step. The introduction
 * starts once the world is populated, unless inventory records it as finished, and waits for the
 * era unlock screen to close first. currentStep doubles as the active-tutorial flag, and
 * inBetweenTutorial blocks a second advance while one is under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TutorialManager : MonoBehaviour {

    private List<ITutorialStep> steps;
    private ITutorialStep currentStep;
    private bool inBetweenTutorial;

    private System.Action tutorialCompletedCallback;

    /// <summary>
    /// Position in steps of the step that was last completed, read by CompletionPercentage.
    /// </summary>
    private int completedStepIndex;

    public ITutorialStep CurrentStep {
        get {
            return currentStep;
        }
    }

    public float CompletionPercentage() {
        if (steps != null && steps.Count > 0 ) {
            // Divides by the last index, so completing index 6 of the 13-step introduction gives 6
            // / 12 = 0.5, and completing the final step gives 1.
            return (float) completedStepIndex / (float)(steps.Count - 1);
        }
        // Without a step list the introduction is either finished or not begun yet.
        return AMCore.Instance.inventoryData.HasFinishedTutorial ? 1.0f : 0f;
        
    }

    void Start() {
        // Covers both orders: if population already finished, the handler runs at once; otherwise
        // it waits for the event.
        if(AMCore.Instance.worldPopulator.IsComplete) {
            OnWorldPopulated(this);
        } else {
            AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
        }
    }

    void OnWorldPopulated(object sender) {
        // Unsubscribing first keeps this handler, and the tap subscription it adds, to a single
        // run.
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
        AMCore.Instance.UI.TutorialView.BackgroundTappedCallback += OnContinueButtonClicked;
        ShowIntroductionTutorial();
    }

    void OnDestroy() {
        AMCore.Instance.UI.TutorialView.BackgroundTappedCallback -= OnContinueButtonClicked;
    }

    void ShowIntroductionTutorial() {
        if(AMCore.Instance.inventoryData.HasFinishedTutorial) {
            return;
        }
        List<ITutorialStep> stepsList = new List<ITutorialStep>();
        stepsList.Add(new IntroStep());
        stepsList.Add(new SwipeStep());
        stepsList.Add(new ZoomStep());
        stepsList.Add(new CurrencyGivenStep());
        stepsList.Add(new SelectLondonStep());
        stepsList.Add(new BuyLondonStep());
        stepsList.Add(new OpenInventoryStep());
        stepsList.Add(new OpenAirplaneShopStep());
        stepsList.Add(new BuyAirplaneStep());
        stepsList.Add(new CloseAirplaneShopStep());
        stepsList.Add(new UseAirplaneStep());
        stepsList.Add(new UseRouteWizardStep());
        stepsList.Add(new CompletedBasicsStep());

        // Starting through a coroutine lets the era unlock screen play out before the first step
        // appears.
        StartCoroutine(StartTutorialDelayer(stepsList));
    }

    IEnumerator StartTutorialDelayer(List<ITutorialStep> steps) {
        AMCore.Instance.UI.UnlockEraView.Show(GameParameters.ERA_START_PIONEER, DictionaryDeserializer.GetText("UnlockEraScreen_Era1"), 0f, 2.2f);
        // Polls once per frame until the unlock screen closes.
        while (AMCore.Instance.UI.UnlockEraView.IsShowing) {
            yield return new WaitForEndOfFrame();
        }
        ShowTutorial(steps);
    }

    public void ShowTutorial(List<ITutorialStep> tutorialSteps, System.Action tutorialCompletedCallback = null) {
        // A request made while another tutorial is active is dropped, not queued.
        if(IsInTutorial()) {
            return;
        }

        DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "pong", 1f, false, 0f, 1f, false);

        this.steps = tutorialSteps;
        // Sets and initializes the first step, and from here IsInTutorial returns true.
        SetCurrentTutorialStep(0);

        this.tutorialCompletedCallback = tutorialCompletedCallback;

        AMCore.Instance.UI.TutorialView.Show();
        
    }

    public void ShowTutorialOnce(List<ITutorialStep> tutorialSteps) {
        // The first step's ToString value identifies the tutorial in ShownTutorials, so lists that
        // start with the same step share one record.
        string initiator = tutorialSteps[0].ToString();
        // The id is stored only by the completion callback, so a tutorial not run to its end shows
        // again. With ShowTutorialScreensOnce false in the debug settings, it shows every time.
        if (!AMCore.Instance.inventoryData.ShownTutorials.Contains(initiator) || DalneRix.Instance.debugMaster.ShowTutorialScreensOnce == false) {
            ShowTutorial(tutorialSteps, () => {
                AMCore.Instance.inventoryData.ShownTutorials.Add(initiator);
            });
        }
    }

    void Update() {

        if(currentStep == null) {
            return;
        }

        // inBetweenTutorial stops later frames from starting another GoToNextStep during its 0.45
        // second wait.
        if(IsInTutorial() && currentStep.IsCompleted() && !inBetweenTutorial) {
            DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "complete", 0.8f, false, 0f, 1f, false);
            StartCoroutine(GoToNextStep());
        }
    }

    void OnContinueButtonClicked() {
        if(currentStep.IsSkippable()) {
            DalneRix.Instance.simpleAudioManager.Play(AudioClipID.SFX, "GenericButton", 1f, false, 0f, 1f, false);
            SkipStep();
        }
    }

    IEnumerator GoToNextStep() {
        inBetweenTutorial = true;

        AMCore.Instance.UI.TutorialView.HideBubble();

        if(currentStep != null) {
            currentStep.OnComplete();
        }

        // The position is looked up from the current step rather than counted, so it always
        // matches the step being left.
        completedStepIndex = steps.IndexOf(currentStep);
        if(completedStepIndex < steps.Count - 1) {
            yield return new WaitForSeconds(0.45f);

            SetCurrentTutorialStep(completedStepIndex + 1);
        } else {
            // After the last step the callback runs, then currentStep is cleared and the view
            // hidden, so IsInTutorial becomes false.
            if(tutorialCompletedCallback != null) {
                tutorialCompletedCallback();
            }

            currentStep = null;
            AMCore.Instance.UI.TutorialView.Hide();
        }

        inBetweenTutorial = false;
    }

    void SetCurrentTutorialStep(int index) {
        if(steps != null && index < steps.Count) {
            currentStep = steps[index];
        }
        
        // The first step passes 0.65f to SetupTutorial, and later steps pass 0f.
        AMCore.Instance.UI.TutorialView.SetupTutorial(currentStep, index != 0 ? 0f : 0.65f);
        currentStep.Initialize();
    }

    public bool IsInTutorial() {
        return currentStep != null;
    }

    public void SkipStep() {
        
        if (IsInTutorial() && !inBetweenTutorial) {
            StartCoroutine(GoToNextStep());
        }
    }

    public void SkipTutorial() {
        for(int i = steps.IndexOf(currentStep); i < steps.Count; i++) {
            SetCurrentTutorialStep(i);
        }
    }
}
