using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of the save-conflict popup: shows the meta data of the local or the cloud save game
/// and a button to choose it. Choosing marks this view selected; the popup dims the other one.
/// </summary>
public class SaveGameView : MonoBehaviour
{
    [SerializeField]
    private GameObject cloudIcon;

    [SerializeField]
    private GameObject localIcon;

    [SerializeField]
    private Text yearText;

    [SerializeField]
    private Text softCurrencyText;

    [SerializeField]
    private Text hardCurrencyText;

    [SerializeField]
    private Text airportsText;

    [SerializeField]
    private Text airplanesText;

    [SerializeField]
    private Text playTimeText;

    [SerializeField]
    private Text savedAtText;

    [SerializeField]
    private Button chooseButton;

    [SerializeField]
    private GameObject selectedFrame;

    [SerializeField]
    private CanvasGroup canvasGroup;

    private Action chooseButtonClickedCallback;

    public void Set(SaveGameMetaData saveGame, bool isCloud, Action chooseButtonClicked)
    {
        chooseButtonClickedCallback = chooseButtonClicked;

        cloudIcon.SetActive(isCloud);
        localIcon.SetActive(!isCloud);

        yearText.text = saveGame.Year.ToString();
        softCurrencyText.text = string.Format("{0:#,##0}", saveGame.SoftCurrency);
        hardCurrencyText.text = string.Format("{0:#,##0}", saveGame.HardCurrency);
        airportsText.text = saveGame.AmountOfWorldAirports.ToString();
        airplanesText.text = saveGame.AmountOfAirplanes.ToString();

        // Play time as hours and minutes, e.g. 5400 seconds gives "1:30".
        TimeSpan played = TimeSpan.FromSeconds(saveGame.TotalSecondsPlayed);
        playTimeText.text = string.Format("{0}:{1:00}", (int)played.TotalHours, played.Minutes);

        // UnixTime is seconds since 1970 in UTC; it is shown in the device's local time.
        DateTime savedAt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(saveGame.UnixTime).ToLocalTime();
        savedAtText.text = savedAt.ToString("g");

        // Set is called once per view, when the popup is created.
        chooseButton.onClick.AddListener(OnChooseButtonClicked);

        SetNormal();
    }

    public void SetNormal()
    {
        selectedFrame.SetActive(false);
        Fade(1f);
    }

    public void SetDeselected()
    {
        selectedFrame.SetActive(false);
        Fade(0.5f);
    }

    void SetSelected()
    {
        selectedFrame.SetActive(true);
        Fade(1f);
    }

    void Fade(float alpha)
    {
        canvasGroup.DOKill();
        canvasGroup.DOFade(alpha, 0.25f);
    }

    void OnChooseButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        SetSelected();
        chooseButtonClickedCallback();
    }
}
