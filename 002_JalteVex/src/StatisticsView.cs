/*
 * Full-screen statistics panel that slides up from below and hosts the tabbed StatisticsListView.
 * Awake hides the panel, wires the three tab buttons and the close button, subscribes Hide to the
 * list's OnSelectItem and initializes the list, so selecting a row closes the panel. Show and Hide
 * mirror each other: each plays a sound, swaps the HUD stats button, objective and currency views,
 * animates with DOTween and adds or removes Hide on the Android back button. The chosen tab is
 * kept in openOnTab, so reopening the panel returns to it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsView : BaseView
{
#pragma warning disable 0649
    [SerializeField]
    private Color NormalButtonColor;

    [SerializeField]
    private Color SelectedButtonColor;

    [SerializeField, Header("Buttons")]
    private Button AirportButton;

    [SerializeField]
    private Button AirplaneButton;

    [SerializeField]
    private Button ConnectionButton;

    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private StatisticsListView statisticsList;

    /// <summary>
    /// Starts on the airport tab; every tab button overwrites it.
    /// </summary>
    private StatsTab openOnTab = StatsTab.airport; 

    private CanvasGroup ownCanvasGroup;

    public override void Show()
    {
        base.Show();

        TutorialManager tutorialManager = AMCore.Instance.tutorialManager;
        tutorialManager.ShowTutorialOnce(new System.Collections.Generic.List<ITutorialStep>() { new StatisticsViewStep() });

        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "FastWhoosh");

        // Animate in
        ownCanvasGroup.alpha = 0f;
        // Shifts the panel down a full screen height and then tweens y back to 0. Killing the
        // running tweens first stops an unfinished hide tween, whose OnComplete would otherwise
        // deactivate the panel while it shows.
        transform.Translate(0f, -Screen.height, 0f);
        ownCanvasGroup.DOKill();
        ownCanvasGroup.DOFade(1f, 0.15f);
        transform.DOKill();
        transform.DOMoveY(0f, 0.35f).SetEase(Ease.OutQuint);

        // Hide unnecessery hudview elements and stats button
        AMCore.Instance.UI.HudView.AnimateStatsButtonOut();
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
        AMCore.Instance.UI.HudView.CurrencyView.Hide();

        // Activated before SetList, because SetList starts coroutines and Unity cannot start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);
        statisticsList.SetList(openOnTab);
        SetButtonSelected(openOnTab);

        DalneRix.Instance.debugMaster.ShowOnGUI = false;

        AMCore.Instance.UI.OnAndroidBackButtonPressed += Hide;
    }

    public override void Hide()
    {
        base.Hide();
 
        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "FastWhoosh");
        AMCore.Instance.UI.HudView.AnimateStatsButtonIn();
        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        AMCore.Instance.UI.HudView.CurrencyView.Show();

        // Animate out
        ownCanvasGroup.DOKill();
        ownCanvasGroup.DOFade(0f, 0.35f);

        transform.DOKill();
        // The panel is only deactivated once the slide-out finishes, so the exit animation stays
        // visible.
        transform.DOMoveY(-Screen.height, 0.35f).SetEase(Ease.OutQuint).OnComplete(
            () => gameObject.SetActive(false)
        );
        
        DalneRix.Instance.debugMaster.ShowOnGUI = true;
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= Hide;
    }

    void Awake()
    {
        // The panel starts hidden; the rest of Awake still runs after deactivation, so the
        // listeners and the list are set up before the first Show.
        this.gameObject.SetActive(false);

        // Subscribe to events
        AirportButton.onClick.AddListener(OnAirportButton);
        AirplaneButton.onClick.AddListener(OnAirplaneButton);
        ConnectionButton.onClick.AddListener(OnConnectionButton);
        CloseButton.onClick.AddListener(OnCloseButton);
        statisticsList.OnSelectItem += Hide;

        statisticsList.Initialize();

        // Show and Hide fade through this group, so the panel needs a CanvasGroup on the same
        // object.
        ownCanvasGroup = GetComponent<CanvasGroup>();
    }

    void OnAirportButton()
    {
        openOnTab = StatsTab.airport;
        SetButtonSelected(openOnTab);
        statisticsList.SetList(openOnTab);
    }

    void OnAirplaneButton()
    {
        openOnTab = StatsTab.fleet;
        SetButtonSelected(openOnTab);
        statisticsList.SetList(openOnTab);
    }

    void OnConnectionButton()
    {
        openOnTab = StatsTab.route;
        SetButtonSelected(openOnTab);
        statisticsList.SetList(openOnTab);
    }

    void OnCloseButton()
    {
        DalneRix.Instance.simpleAudioManager.Play(LoopableSound.UI, "GenericButton");
        Hide();
    }

    void SetButtonSelected(StatsTab type)
    {
        // Every button is reset to the normal color first, so exactly one button is highlighted
        // for the three real tabs and none for StatsTab.none.
        AirportButton.targetGraphic.color = NormalButtonColor;
        AirplaneButton.targetGraphic.color = NormalButtonColor;
        ConnectionButton.targetGraphic.color = NormalButtonColor;

        switch (type)
        {
            case StatsTab.route:
                ConnectionButton.targetGraphic.color = SelectedButtonColor;
                break;
            case StatsTab.fleet:
                AirplaneButton.targetGraphic.color = SelectedButtonColor;
                break;
            case StatsTab.airport:
                AirportButton.targetGraphic.color = SelectedButtonColor;
                break;
        }
    }
}
