/*
 * Opens the platform leaderboard or achievements overlay, signing in first when needed. A click
 * while signed out disables that button and shows its loader. It also records the wanted overlay
 * in openCloudService and starts sign-in. The static Cloud sign-in events then restore both
 * buttons and, on success, open the recorded overlay. Listeners are added in Awake and removed in
 * OnDestroy, so the static events stop calling a destroyed component.
 */
using UnityEngine;
using UnityEngine.UI;
using BRAROZA;
using CloudOnce;

public class GameServicesButtons : MonoBehaviour
{
    [SerializeField]
    private Button LeaderboardButton;
    [SerializeField]
    private GameObject leaderboardButtonLabel;
    [SerializeField]
    private GameObject leaderboardButtonLoader;

    [SerializeField]
    private Button AchievementButton;
    [SerializeField]
    private GameObject achievementButtonLabel;
    [SerializeField]
    private GameObject achievementButtonLoader;

    /// <summary>
    /// Overlay to open after sign-in: 0 is none, 1 is the overall-score leaderboard, 2 is
    /// achievements.
    /// </summary>
    int openCloudService;

    void Awake ()
    {
        this.LeaderboardButton.onClick.AddListener(OnLeaderboardButtonClicked);
        this.AchievementButton.onClick.AddListener(OnAchievementButtonClicked);
        this.SetLeaderboardButtonInteractable(true);
        this.SetAchievementButtonInteractable(true);
        AddListeners();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners ()
    {
        Cloud.OnSignInFailed += Cloud_OnSignInFailed;
        Cloud.OnSignedInChanged += Cloud_OnSignedInChanged;
    }

    void RemoveListeners ()
    {
        Cloud.OnSignInFailed -= Cloud_OnSignInFailed;
        Cloud.OnSignedInChanged -= Cloud_OnSignedInChanged;
    }

    void Cloud_OnSignedInChanged(bool signedIn)
    {
        // Events that arrive while the object is inactive are ignored, leaving openCloudService
        // and the button states unchanged.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        Log.Do(DebugPriority.Sparse, "GameServicesSettingsTab - OnSignedInChanged isSignedIn=" + signedIn);

        SetLeaderboardButtonInteractable(true);
        SetAchievementButtonInteractable(true);

        // Example: a leaderboard click while signed out stores 1, so a successful sign-in opens
        // the overall-score leaderboard before the value is cleared.
        if (signedIn)
        {
            if (openCloudService == 1) 
            {
                Cloud.Leaderboards.ShowOverlay (Leaderboards.overall_score.ID);
            }
            else if (openCloudService == 2)
            {
                Cloud.Achievements.ShowOverlay();
            }
        }

        // Cleared whether or not sign-in succeeded, so a later sign-in change does not reopen an
        // overlay.
        openCloudService = 0;
    }

    /// <summary>
    /// Restores both buttons, but openCloudService keeps its value here.
    /// </summary>
    void Cloud_OnSignInFailed()
    {
        Log.Do(DebugPriority.Sparse, "GameServicesSettingsTab - Cloud_OnSignInFailed");
        SetLeaderboardButtonInteractable(true);
        SetAchievementButtonInteractable(true);
    }

    void OnLeaderboardButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        if (Cloud.IsSignedIn)
        {
            Cloud.Leaderboards.ShowOverlay (Leaderboards.overall_score.ID);
        }
        else
        {
            SetLeaderboardButtonInteractable(false);
            CloudSignin(1);
        }
    }

    void OnAchievementButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        if (Cloud.IsSignedIn)
        {
            Cloud.Achievements.ShowOverlay();
        }
        else
        {
            SetAchievementButtonInteractable(false);
            CloudSignin(2);
        }
    }

    /// <summary>
    /// Records the wanted overlay before calling SignIn, so the sign-in callback can read it.
    /// </summary>
    void CloudSignin (int type)
    {
        Log.Do(DebugPriority.Sparse, "GameServicesSettingsTab - CloudSignin type=" + type);

        this.openCloudService = type;
        Cloud.SignIn(false);
    }

    /// <summary>
    /// Turns on automatic cloud sign-in, restores both buttons and shows a warning that names the
    /// game service.
    /// </summary>
    void CheckYourGamecenterLogin ()
    {
        DalneRix.Instance.saveGameManager.EnableAutoSignInCloud();
        this.SetLeaderboardButtonInteractable(true);
        this.SetAchievementButtonInteractable(true);

        // Declared before it is assigned so the close lambda can refer to its own popup.
        BasePopup popup = null;
        popup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetDynamicText("Settings_Profile_GameServiceSignInFailed", new DictionaryTextVariable("Platform",Cloud.ServiceName)), DictionaryDeserializer.GetText("Ok", true), () => { popup.Close(true); }, null);
        Popup.Show(popup);
    }

    /// <summary>
    /// When interactable, the label shows and the loader hides; otherwise the reverse.
    /// </summary>
    void SetLeaderboardButtonInteractable(bool interactable)
    {
        this.leaderboardButtonLabel.SetActive(interactable);
        this.leaderboardButtonLoader.SetActive(!interactable);
        this.LeaderboardButton.interactable = interactable;
    }

    void SetAchievementButtonInteractable(bool interactable)
    {
        this.achievementButtonLabel.SetActive(interactable);
        this.achievementButtonLoader.SetActive(!interactable);
        this.AchievementButton.interactable = interactable;
    }
}
