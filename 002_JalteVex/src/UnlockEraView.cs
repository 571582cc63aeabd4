/*
 * Plays a full-screen era unlock sequence. Show resets every element to hidden and sets the year,
 * the age and the era's airplane limit. A coroutine then fades the main UI out and steps through
 * timed tweens and sounds until a looping tap prompt appears. The continue button does nothing
 * until that prompt is enabled. After that, Hide slides the bars away, fades out, deactivates the
 * object and fades the main UI back in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UnlockEraView : MonoBehaviour
{
    public bool IsShowing { get; private set; }

    [SerializeField] private RectTransform topBarImage;
    [SerializeField] private RectTransform bottomBarImage;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private CanvasGroup backgroundCanvasGroup;
    [SerializeField] private Button continueButton;

    [SerializeField] private Image raltavelImage;
    [SerializeField] private Text welcomeToText;
    [SerializeField] private Image yearContainerImage;
    [SerializeField] private Text yearText;
    [SerializeField] private Text ageText;
    [SerializeField] private Text tapText;
    [SerializeField] private CanvasGroup airplanesUnlockedCanvasGroup;
    [SerializeField] private Text airplanesUnlockedText;

    /// <summary>
    /// Resting Y positions captured in Awake; Show offsets the bars from them and the coroutine
    /// returns the bars to them.
    /// </summary>
    private float topBarIdentityY;
    private float bottomBarIdentityY;

    // Use this for initialization
    void Awake()
    {
        // The object starts inactive. The rest of Awake still runs after SetActive(false), so the
        // resting positions are still recorded.
        gameObject.SetActive(false);

        topBarIdentityY = topBarImage.anchoredPosition.y;
        bottomBarIdentityY = bottomBarImage.anchoredPosition.y;
    }

    void Start()
    {
        continueButton.onClick.AddListener(OnClicked);
    }

    void OnClicked()
    {
        // tapText.enabled serves as the ready flag: it is false from Show until the coroutine's
        // last step, so early taps are ignored.
        if(!tapText.enabled)
        {
            return;
        }
        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "GenericButton");

        Hide();
    }

    public void Show(int year, string age, float initialWaitTime = 0, float timeBeforeUnlockEra = 2.2f)
    {
        IsShowing = true;

        yearText.text = year.ToString();
        ageText.text = age;

        gameObject.SetActive(true);
        // Zero-duration tweens push the bars off screen by their own height; a resting Y of 0 and
        // a height of 120 put the top bar at 120 and the bottom bar at -120.
        topBarImage.DOAnchorPosY(topBarIdentityY + topBarImage.sizeDelta.y, 0f);
        bottomBarImage.DOAnchorPosY(bottomBarIdentityY - bottomBarImage.sizeDelta.y, 0f);

        raltavelImage.color = new Color(1f, 1f, 1f, 0f);
        backgroundImage.color = new Color(0f, 0f, 0f, 0f);

        welcomeToText.color = new Color(1f, 1f, 1f, 0f);

        yearContainerImage.color = new Color(1f, 1f, 1f, 0f);
        // Starts at 3.5x scale so the coroutine can shrink it to 1.
        yearContainerImage.transform.localScale = Vector3.one * 3.5f;

        yearText.color = new Color(1f, 1f, 1f, 0f);
        ageText.color = new Color(1f, 1f, 1f, 0f);

        backgroundCanvasGroup.alpha = 1f;

        tapText.color = new Color(1f, 1f, 1f, 0f);
        tapText.enabled = false;

        airplanesUnlockedCanvasGroup.alpha = 0f;
        airplanesUnlockedText.text = GameParameters.MAX_AIRPLANES_FOR_ERA[AMCore.Instance.gameLayerManager.CurrentEra].ToString();
        // The airplanes panel is hidden for the pioneer start year, which also makes the coroutine
        // skip its extra 0.9 s wait.
        airplanesUnlockedCanvasGroup.gameObject.SetActive(year != GameParameters.ERA_START_PIONEER);

        StartCoroutine(DoAnimation(initialWaitTime, timeBeforeUnlockEra));
    }

    IEnumerator DoAnimation(float initialWait, float waitForUnlockView)
    {
        // With the defaults, the main UI fades out at once and the bars slide in 2.2 s later.
        yield return new WaitForSeconds(initialWait);
        AMCore.Instance.UI.Fade(UI.FadeDirection.Out);

        yield return new WaitForSeconds(waitForUnlockView);

        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "introduction");
        topBarImage.DOAnchorPosY(topBarIdentityY, 0.4f).SetEase(Ease.OutExpo);
        bottomBarImage.DOAnchorPosY(bottomBarIdentityY, 0.4f).SetEase(Ease.OutExpo);
        backgroundImage.DOFade(0.35f, 0.4f);

        yield return new WaitForSeconds(0.2f);

        raltavelImage.DOFade(1f, 0.4f);
        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "FastWhoosh");

        yield return new WaitForSeconds(1f);

        welcomeToText.DOFade(1f, 0.6f);
        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "FastWhoosh");

        yield return new WaitForSeconds(0.2f);

        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "UnlockEra");
        yearContainerImage.transform.DOScale(1f, 1.7f).SetEase(Ease.InExpo);

        // The 1.7 s InExpo scale from 3.5 changes little at first, so the container starts fading
        // in while it is still large.
        yield return new WaitForSeconds(1.2f);

        DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.SimpleAudioType.UI, "FastWhoosh");
        yearContainerImage.DOFade(1f, 1.6f);
        yearText.DOFade(1f, 1.6f);

        yield return new WaitForSeconds(0.6f);

        ageText.DOFade(1f, 0.4f);

        yield return new WaitForSeconds(0.9f);

        if(airplanesUnlockedCanvasGroup.gameObject.activeSelf)
        {
            airplanesUnlockedCanvasGroup.DOFade(1f, 0.3f);
            yield return new WaitForSeconds(0.9f);
        }

        tapText.enabled = true;
        // A yoyo loop with -1 repeats pulses the prompt indefinitely.
        tapText.DOFade(1f, 1.2f).SetLoops(-1, LoopType.Yoyo);
    }

    private void Hide()
    {
        backgroundCanvasGroup.DOFade(0f, 0.25f);

        topBarImage.DOAnchorPosY(topBarImage.sizeDelta.y, 0.4f).SetEase(Ease.OutExpo).SetDelay(0.15f);
        bottomBarImage.DOAnchorPosY(-bottomBarImage.sizeDelta.y, 0.4f).SetEase(Ease.OutExpo).SetDelay(0.15f);
        // Deactivation and the main UI fade-in wait for this fade to end, 0.65 s after Hide.
        backgroundImage.DOFade(0f, 0.5f).SetDelay(0.15f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            AMCore.Instance.UI.Fade(UI.FadeDirection.In);
        });

        // Cleared immediately, before the exit tweens finish.
        IsShowing = false;
    }
}
