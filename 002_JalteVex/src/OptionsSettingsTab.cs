/*
 * Settings tab for game options: manual and automatic saving, analytics consent, sound level,
 * external links, and restarting in story or investor mode. Awake wires each control to a handler.
 * Open copies the stored settings into the controls and shows the mode block for the current game
 * before the base tab opens. Toggle and slider handlers write straight to Settings. The new-game
 * and mode buttons go through a confirmation popup held in the shared popup field, whose confirm
 * action starts a new game and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsSettingsTab : BaseSettingsTab
{
    [SerializeField]
    private Button SaveButton;
    [SerializeField]
    private TouchDownButton AutoSaveButton;
    [SerializeField]
    private TouchDownButton UsageStatsButton;
    [SerializeField]
    private Slider SoundLevelSlider;
    [SerializeField]
    private Button OpenFacebookButton;
    [SerializeField]
    private Button UserGuideButton;
    [SerializeField]
    private GameObject storyModeGameObject;
    [SerializeField]
    private GameObject investorModeGameObject;
    [SerializeField]
    private Button storyModeButton;
    [SerializeField]
    private Button investorModeButton;
    [SerializeField]
    private Button newGameButton;

    /// <summary>
    /// Shared by the three confirmation flows; each new popup replaces the previous reference, and
    /// the lambdas read the field when they run.
    /// </summary>
    WarningConfirmActionPopup popup;

    public override string DisplayName
    {
        get { return DictionaryDeserializer.GetText("Settings_OptionsLabel", true); }
    }

    // Use this for initialization
    void Awake()
    {
        SaveButton.onClick.AddListener(OnSaveButtonClicked);
        // These toggles fire on pointer down and pass the new state as a bool.
        AutoSaveButton.OnPointerDownCallback += OnAutoSaveButtonClicked;
        UsageStatsButton.OnPointerDownCallback += OnAnalyticsToggleClicked;
		SoundLevelSlider.onValueChanged.AddListener(OnVolumeSliderValueChanged);
        OpenFacebookButton.onClick.AddListener(OnOpenFacebookButtonClicked);
        UserGuideButton.onClick.AddListener(OnUserGuideButtonClicked);
        storyModeButton.onClick.AddListener(OnStoryModeButtonClicked);
        investorModeButton.onClick.AddListener(OnInvestorModeButtonClicked);
        newGameButton.onClick.AddListener(OnNewGameClicked);
    }

    void OnAnalyticsToggleClicked(bool analyticsEnabled)
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        // Only turning analytics off calls into Analytics; turning it on just stores the setting.
        Settings.SetData(Settings.AnalyticsKey, analyticsEnabled);

        if (!analyticsEnabled) {
            Analytics.DisableAnalytics ();
        }
    }

    public override void Open()
    {
        var objectiveManager = AMCore.Instance.objectiveManager;
        var storyMode = true;
        AutoSaveButton.SetButtonState(Settings.GetValue<bool>(Settings.AutoSaveKey));
        UsageStatsButton.SetButtonState(Settings.GetValue<bool>(Settings.AnalyticsKey));
        // The stored enum is shown on the slider as its integer. Assigning a different value
        // raises onValueChanged, which plays the click sound and stores the same level again.
        SoundLevelSlider.value = (int)Settings.GetValue<Settings.SoundLevel>(Settings.SoundKey);
		// storyMode is true, so this matches freeToPlay, and exactly one of the two mode objects
		// is active.
		storyModeGameObject.SetActive (objectiveManager.freeToPlay == storyMode);
        investorModeGameObject.SetActive(!objectiveManager.freeToPlay);
        base.Open();
    }

    void OnAutoSaveButtonClicked(bool autoSave)
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        Settings.SetData(Settings.AutoSaveKey, autoSave);
    }

    void OnSaveButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        DalneRix.Instance.saveGameManager.startSaveGame();
    }

    /// <summary>
    /// Restarts in the current mode by passing the present freeToPlay flag.
    /// </summary>
    void OnNewGameClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        popup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetText("Settings_Options_NewGameWarning", true), DictionaryDeserializer.GetText("Settings_Options_NewGameWarningConfirmation", true),
            () => { DalneRix.Instance.sceneTransitionManager.StartNewGame(AMCore.Instance.objectiveManager.freeToPlay); popup.Close(true); }, () => { popup.Close(true); });
        Popup.Show(popup);
    }

    void OnInvestorModeButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        // Investor mode starts a new game with true, while story mode below uses false.
        popup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetText("Settings_Options_InvestorModeWarning", true), DictionaryDeserializer.GetText("Settings_Options_InvestorModeWarningConfirmation", true),
            () => { DalneRix.Instance.sceneTransitionManager.StartNewGame(true); popup.Close(true); }, () => { popup.Close(true); });
        Popup.Show(popup);
    }

    void OnStoryModeButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        popup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetText("Settings_Options_StoryModeWarning", true), DictionaryDeserializer.GetText("Settings_Options_StoryModeWarningConfirmation", true),
            () => { DalneRix.Instance.sceneTransitionManager.StartNewGame(false); popup.Close(true); }, () => { popup.Close(true); });
        Popup.Show(popup);
    }

	void OnVolumeSliderValueChanged(float value)
	{
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, true);
		// The slider's float is truncated to an int and cast to the enum; for example, 2.0 becomes
		// level 2.
		var soundLevel = (Settings.SoundLevel)((int)value);
        Settings.SetData(Settings.SoundKey, soundLevel);
    }

    void OnOpenFacebookButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        // Saves the game to the resume slot under "Auto" before the app opens the link.
        DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", true);
        DalneRix.Instance.socialNetworkingManager.facebookUrlOpener.openUrl(BuildParameters.FacebookLink);
    }

    void OnUserGuideButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        AMCore.Instance.UI.UserGuideView.Show();
    }
}
