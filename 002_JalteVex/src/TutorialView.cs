/*
 * Tutorial overlay made of an advisor portrait that slides in from the left, a dimming gradient
 * and a speech balloon in one of three containers. SetupTutorial picks the container and any
 * portrait override for a step and fills the balloon text. Show and Hide slide the advisor and
 * fade the gradient, and HideBubble shrinks the balloon set up last. tutorialVisible guards Show
 * and Hide, so the back-button subscription is added and removed once per cycle. Background taps,
 * and the Android back button while shown, go to BackgroundTappedCallback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class TutorialView : BaseView
{
    [SerializeField] private TutorialViewContainer upperContainer;
    [SerializeField] private TutorialViewContainer middleContainer;
    [SerializeField] private TutorialViewContainer lowerContainer;
    [SerializeField] private RectTransform advisorContainer;
    [SerializeField] private Button backgroundButton;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image gradientImage;

    [SerializeField] private Image stewardessImage;

    [SerializeField] private List<Sprite> stewardesSprites;

    [SerializeField] private Sprite introStewardesSprite;
    [SerializeField] private Sprite bankruptcyStewardesSprite;
    private Sprite overrideStewardesSprite = null;

    private bool showIntroStewardes = false;

    public Action BackgroundTappedCallback;

    private bool tutorialVisible = false;
    private TutorialViewContainer currentContainer;

    /// <summary>
    /// The overlay starts hidden, with balloons at zero scale, the gradient faded to transparent by
    /// a zero-length tween, and the advisor placed 1.5 screen widths to the left.
    /// </summary>
    void Start()
    {
        upperContainer.RectTransform.localScale = Vector3.zero;
        middleContainer.RectTransform.localScale = Vector3.zero;
        lowerContainer.RectTransform.localScale = Vector3.zero;
        backgroundButton.onClick.AddListener(OnBackgroundTapped);

        gradientImage.DOFade(0f, 0f);
        advisorContainer.DOLocalMoveX(-Screen.width*1.5f, 0f);

        tutorialVisible = false;
    }

    void OnBackgroundTapped()
    {
        if (BackgroundTappedCallback != null)
            BackgroundTappedCallback();
    }

    public override void Show()
    {
        if (tutorialVisible)
            return;

        // A random portrait is picked from a list that must not be empty, then replaced by the
        // override from the latest SetupTutorial, so SetupTutorial has to run first for the
        // portrait to match the step.
        tutorialVisible = true;

        base.Show();

        // Pick random stewardess
        stewardessImage.sprite = stewardesSprites[UnityEngine.Random.Range(0, stewardesSprites.Count)];

        // Override random with predefined stock shots
        if (overrideStewardesSprite != null)
            stewardessImage.sprite = overrideStewardesSprite;

        advisorContainer.DOKill();
        advisorContainer.DOLocalMoveX(0f, 1.4f).SetEase(Ease.OutExpo);
        gradientImage.DOFade(0.75f, 0.15f);
        AMCore.Instance.UI.OnAndroidBackButtonPressed += OnBackgroundTapped;
        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "FastWhoosh");
    }

    public override void Hide()
    {
        if (!tutorialVisible)
            return;
        
        tutorialVisible = false;

        base.Hide();

        advisorContainer.DOKill();
        // Slides two screen widths left, past the starting offset; the next Show tweens back to 0
        // from wherever the advisor is.
        advisorContainer.DOLocalMoveX(-Screen.width * 2f, 0.4f).SetEase(Ease.InExpo);
        gradientImage.DOFade(0f, 0.6f);
        // The background button is hidden on Hide; SetupTutorial turns it back on only for
        // skippable steps.
        backgroundButton.gameObject.SetActive(false);
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnBackgroundTapped;
        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "FastWhoosh");
    }

    public void HideBubble()
    {
        // Shrinks the container chosen by the last SetupTutorial, so SetupTutorial must have run
        // at least once, because currentContainer starts unset.
        currentContainer.RectTransform.DOScale(0f, 0.2f).SetEase(Ease.InExpo);
    }

    public void SetupTutorial(ITutorialStep step, float balloonDelay = 0f)
    {
        // All three balloons are reset to zero scale, so only the container chosen below appears.
        upperContainer.transform.localScale = Vector3.zero;
        middleContainer.transform.localScale = Vector3.zero;
        lowerContainer.transform.localScale = Vector3.zero;

        // A position outside these three cases leaves the previous container in place.
        switch (step.BalloonPosition())
        {
            case TutorialBalloonPosition.Top:
                currentContainer = upperContainer;

                break;
            case TutorialBalloonPosition.Middle:
                currentContainer = middleContainer;

                break;
            case TutorialBalloonPosition.Bottom:
                currentContainer = lowerContainer;

                break;
        }


        // Comparing GetType matches only these exact classes, not subclasses; any other step
        // clears the override so the random portrait is used.
        if (step.GetType() == typeof(IntroStep))
            overrideStewardesSprite = introStewardesSprite;
        else if (step.GetType() == typeof(BankruptStep))
            overrideStewardesSprite = bankruptcyStewardesSprite;
        else
            overrideStewardesSprite = null;
        
        currentContainer.RectTransform.localScale = Vector3.zero;
        // The balloon pops in after balloonDelay; the sound is played when the pop ends for delays
        // above 0.5 s, and at once below that, so it lines up with the balloon.
        currentContainer.RectTransform.DOScale(1, 0.25f).SetEase(Ease.OutExpo).SetDelay(balloonDelay).OnComplete(() =>
        {
            if (balloonDelay > 0.5f)
                DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "txtballoon", 0.6f);
        });

        if (balloonDelay < 0.5f)
            DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "txtballoon", 0.6f);
        
        // The step text is looked up under "TutorialStep_" plus the step's key, together with the
        // shared tap-to-continue text.
        currentContainer.Setup(DictionaryDeserializer.GetText(
            "TutorialStep_" + step.DictionaryKey, true), DictionaryDeserializer.GetText("Tutorial_TapToContinue", true), step.IsSkippable());
        
        // For steps that can't be skipped the background button is hidden, so taps there do
        // nothing, though the back button still reaches OnBackgroundTapped while the view is
        // shown.
        backgroundButton.gameObject.SetActive(step.IsSkippable());
    }
}
