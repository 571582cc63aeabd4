/*
 * Acts as the UI root. It exposes serialized references to each view and keeps the open BaseViews
 * in order, raising OnViewOpened and OnViewClosed. It fades the whole canvas out when a game layer
 * is exited and back in when one is entered. When the app pauses, it reports the topmost view's
 * name to analytics, and it sends the Escape key to open popups before the general back handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UI : MonoBehaviour
{
    /// <summary>
    /// When true, Fade returns immediately, so layer changes leave the canvas alpha untouched.
    /// </summary>
    public bool OverrideUIAlpha;
    public enum FadeDirection
    {
        In,
        Out
    }

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private HudView hudView;
    public HudView HudView { get { return hudView; } }

    public CanvasGroup CanvasGroup { get { return canvasGroup; } }

    [SerializeField]
    private PopupContainerView popupContainerView;
    public PopupContainerView PopupContainerView { get { return popupContainerView; } }

    [SerializeField]
    private ObjectiveOverlayView objectiveOverlayView;
    public ObjectiveOverlayView ObjectiveOverlayView { get { return objectiveOverlayView; } }

    [SerializeField]
    private RewardView rewardView;
    public RewardView RewardView { get { return rewardView; } }

    [SerializeField]
    private TutorialView tutorialView;
    public TutorialView TutorialView { get { return tutorialView; } }

    [SerializeField]
    private StatisticsView statisticsView;

    public StatisticsView StatisticsView { get { return statisticsView; } }

    [SerializeField]
    private AirplaneInventoryView inventoryView;

    public AirplaneInventoryView InventoryView { get { return inventoryView; } }

    [SerializeField]
    private BuildingInventoryView buildingInventoryView;
    public BuildingInventoryView BuildingInventoryView { get { return buildingInventoryView; } }

    [SerializeField]
    private BuildingShopView buildingShopView;
    public BuildingShopView BuildingShopView { get { return buildingShopView; } }

    [SerializeField]
    private AirplaneShopView airplaneShopView;
    public AirplaneShopView AirplaneShopView { get { return airplaneShopView; } }

    [SerializeField]
    private AirportInspectorView airportInspectorView;
    public AirportInspectorView AirportInspectorView { get { return airportInspectorView; } }

    [SerializeField]
    private AirplaneInspectorView airplaneInspectorView;
    public AirplaneInspectorView AirplaneInspectorView { get { return airplaneInspectorView; } }

    [SerializeField]
    private ConnectionInspectorView connectionInspectorView;
    public ConnectionInspectorView ConnectionInspectorView { get { return connectionInspectorView; } }

    [SerializeField]
    private ShopNotificationView shopNotificationView;
    public ShopNotificationView ShopNotificationView { get { return shopNotificationView; } }

    [SerializeField]
    private SpecialShopView specialShopView;
    public SpecialShopView SpecialShopView { get { return specialShopView; } }

    [SerializeField]
    private AirportIconsView airportIconsView;
    public AirportIconsView AirportIconsView { get { return airportIconsView; } }

    [SerializeField]
    private AirportTemplateShopView airportTemplateShopView;
    public AirportTemplateShopView AirportTemplateShopView { get { return airportTemplateShopView; } }

    [SerializeField]
    private SettingsView settingsView;
    public SettingsView SettingsView { get { return settingsView; } }

    [SerializeField]
    private AchievementView achievementView;
    public AchievementView AchievementView { get { return achievementView; } }

    [SerializeField]
    private UserGuideView userGuideView;
    public UserGuideView UserGuideView { get { return userGuideView; } }

    [SerializeField]
    private EventPopupView eventPopupView;
    public EventPopupView EventPopupView { get { return eventPopupView; } }

    [SerializeField]
    private EffectNotificationView effectNotificationView;
    public EffectNotificationView EffectNotificationView { get { return effectNotificationView; } }

    [SerializeField]
    private AirportEntityView airportEntityView;
    public AirportEntityView AirportEntityView { get { return airportEntityView; } }

    [SerializeField]
    private RouteWizardView routeWizardView;
    public RouteWizardView RouteWizardView { get { return routeWizardView; } }

    [SerializeField]
    private ErrorAlertView errorAlertView;
    public ErrorAlertView ErrorAlertView { get { return errorAlertView; } }

    [SerializeField]
    private PrizeVideoView prizeVideoView;
    public PrizeVideoView PrizeVideoView { get { return prizeVideoView; } }

    [SerializeField]
    private UnlockEraView unlockEraView;
    public UnlockEraView UnlockEraView { get { return unlockEraView; } }



    [SerializeField]
    private Material buttonHighlightMaterial;
    public Material ButtonHighlightMaterial { get { return buttonHighlightMaterial; } }

    /// <summary>
    /// Invoked by ShowView and HideView even when the view was already open or already closed.
    /// </summary>
    public Action<BaseView> OnViewOpened;
    public Action<BaseView> OnViewClosed;
    public Action OnAndroidBackButtonPressed;

    /// <summary>
    /// Seconds for each whole-canvas fade.
    /// </summary>
    private float fadeDuration = 0.2f;

    public bool AreViewsOpen {
        get { return openedViews.Count > 0; }
    }

    /// <summary>
    /// Open views in the order they were first shown; the last entry is treated as the topmost view
    /// on pause.
    /// </summary>
    private List <BaseView> openedViews = new List<BaseView>();
    public List<BaseView> OpenedViews { get { return openedViews; } }

    public void ShowView(BaseView view) {
        // The Contains guard keeps each view listed once, so showing an open view again neither
        // duplicates it nor moves it to the end.
        if (!openedViews.Contains(view)) {
            openedViews.Add(view);
        }

        if (OnViewOpened != null) {
            OnViewOpened(view);
        }
    }

    public void HideView(BaseView view) {
        // A view that isn't listed is skipped, but OnViewClosed still fires.
        if (openedViews.Contains(view)) {
            openedViews.Remove(view);
        }

        if (OnViewClosed != null) {
            OnViewClosed(view);
        }
    }

    public void Fade(FadeDirection fadeDirection) {
        if(OverrideUIAlpha) {
            return;
        }

        // Kills any running fade first, so a quick In after an Out ends at the newer target.
        canvasGroup.DOKill();
        float wantedAlpha = fadeDirection == FadeDirection.In ? 1f : 0f;
        canvasGroup.DOFade(wantedAlpha, fadeDuration);
        // Input blocking switches at once while the alpha still tweens over fadeDuration, so a
        // canvas that is fading out stops taking clicks immediately.
        canvasGroup.blocksRaycasts = canvasGroup.interactable = (fadeDirection == FadeDirection.In);
    }

    void Awake() {
        // Subscribing in Awake requires AMCore.Instance and its gameLayerManager to already exist.
        AMCore.Instance.gameLayerManager.OnExitGameLayer   += OnExitGameLayer;
        AMCore.Instance.gameLayerManager.OnEnterGameLayer  += OnEnterGameLayer;
    }

    /// <summary>
    /// The layer argument is ignored, so every exit fades out and every entry fades in.
    /// </summary>
    void OnExitGameLayer(GameLayerType currentGameLayer)
    {
        Fade(FadeDirection.Out);
    }

    void OnEnterGameLayer(GameLayerType currentGameLayer)
    {
        Fade(FadeDirection.In);
    }

    void OnApplicationQuit()
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.MAJOR, "OnApplicationQuit()");
    }

    void OnApplicationPause(bool pause)
    {
        // Every pause and resume is logged; the analytics event below is sent only on pause.
        BRAROZA.Log.Do(BRAROZA.DebugPriority.MAJOR, "OnApplicationPause(" + pause + ")");

        if (pause)
        {
            // Uses the HUD's name when no view is open; otherwise it uses the last-opened view's
            // name, with the current settings tab's name appended when that view is the settings
            // view.
            string sceneName = HudView.gameObject.name;
            if (openedViews.Count > 0)
            {
                sceneName = openedViews[openedViews.Count - 1].gameObject.name;

                if (openedViews[openedViews.Count - 1] == SettingsView)
                {
                    sceneName += " " + settingsView.currentTab.gameObject.name;
                }
            }

            Analytics.DoGameLostFocusEvent(sceneName);
        }
    }

    void OnApplicationFocus(bool focus)
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.MAJOR, "OnApplicationFocus(" + focus + ")");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On Android the back button arrives as Escape. Open popups handle it first, and the
            // early return keeps the general back handler from also acting on the view underneath.
            if (popupContainerView.ArePopupsOpen)
            {
                popupContainerView.OnAndroidBackButtonPressed();
                return;
            }
            else if (OnAndroidBackButtonPressed != null)
            {
                OnAndroidBackButtonPressed();
            }
        }

        // The P key opens the prize video view directly.
        if (Input.GetKeyDown(KeyCode.P))
        {
            PrizeVideoView.Show();
        }
    }
}
