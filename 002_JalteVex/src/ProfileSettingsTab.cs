/*
 * Settings tab for the social profile, with a login/logout button, profile picture, stats,
 * check-in and game service controls. Awake subscribes to the social networking manager's login,
 * autologin, logout and failure events, and OnDestroy removes the same four. A login click sends a
 * login or logout event and leaves the button busy until one of those events redraws it. Login
 * also starts loading the picture, which stays until logout fades it out and destroys it. Update
 * spins the busy image while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using BRAROZA;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ProfileSettingsTab : BaseSettingsTab
{
    [SerializeField]
    private Button LoginButton;

    [SerializeField]
    private Text LoginButtonLabel;

    [SerializeField]
    private Image LoginButtonImage;

    [SerializeField]
    private RawImage ProfilePictureImage;

    [SerializeField]
    private SettingsProfileStatsView profileStats;

    [SerializeField] 
    private Button checkinButton;

    [SerializeField]
    private GameServicesButtons gameServicesButtons;


    [SerializeField] private GameServicesSignin gameServicesSignin;

    private PictureUrlLoader pictureLoader;
    private CheckinPopup checkinPopup;

    /// <summary>
    /// Set only when a picture texture arrives and cleared on logout, so each login loads the
    /// picture at most once.
    /// </summary>
    bool userPictureLoaded;

    public override string DisplayName
    {
        get { return DictionaryDeserializer.GetText("Settings_ProfileLabel", true); }
    }

    public override void Open()
    {
        // Each time the tab opens, this refreshes the stats, resets the button to idle and shows
        // the profile tutorial step once.
        base.Open();
        profileStats.UpdateValues();
        UpdateLoginButtonState(false);
        var tutorialManager = AMCore.Instance.tutorialManager;
        tutorialManager.ShowTutorialOnce(new List<ITutorialStep> {
            new ProfileTabViewStep(),
        });

    }

    /// <summary>
    /// Loads the picture for a session that is already logged in when the tab starts.
    /// </summary>
    void Start()
    {
        StartLoadProfilePicture();
    }

    // Use this for initialization
    void Awake()
    {
        Log.Do(DebugPriority.Sparse, "Profile Awake");

        LoginButton.onClick.AddListener(OnLoginButtonClicked);
        this.checkinButton.onClick.AddListener(OnCheckinButtonClicked);

        DalneRix.Instance.socialNetworkingManager.login += OnLogin;
        DalneRix.Instance.socialNetworkingManager.autologin += OnAutoLoginStarted;
        DalneRix.Instance.socialNetworkingManager.logout += OnLogout;
        DalneRix.Instance.socialNetworkingManager.SocialLoginFailed += OnLoginFailed;
    }

    void OnCheckinButtonClicked ()
    {
        // Confirming closes the popup and hides the whole settings view; cancelling only closes
        // the popup.
        checkinPopup = CheckinPopup.Create(() => { checkinPopup.Close(true); AMCore.Instance.UI.SettingsView.Hide(); }, () => { checkinPopup.Close(true); });
        Popup.Show(checkinPopup);
    }

    void OnDestroy()
    {
        DalneRix.Instance.socialNetworkingManager.login -= OnLogin;
        DalneRix.Instance.socialNetworkingManager.logout -= OnLogout;
        DalneRix.Instance.socialNetworkingManager.autologin -= OnAutoLoginStarted;
        DalneRix.Instance.socialNetworkingManager.SocialLoginFailed -= OnLoginFailed;
    }

    void OnLoginButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);

        // In the editor, the social service is skipped entirely and an error is shown instead.
        if (Application.isEditor)
        {
            AMCore.Instance.UI.ErrorAlertView.Show("Gigya won't work in the Unity Editor.");
            return;
        }

        if (!DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn)
        {
            DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Login, new string[] { Gigya.PROVIDERS, DictionaryDeserializer.GetText("SocialLoginTitle", true) });
        }
        else 
        {
			DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Logout, false);
        }

        // The button stays busy until the login, logout or failure handler resets it.
        UpdateLoginButtonState(true);
    }

    void OnLogin(Hashtable data)
    {
        StartLoadProfilePicture();
        UpdateLoginButtonState(false);
    }

    void StartLoadProfilePicture()
    {
        // Returns early when a picture is already shown or when running in the editor.
        if (userPictureLoaded || Application.isEditor)
		{
			return;
		}

        Hashtable user = DalneRix.Instance.socialNetworkingManager.Gigya.user;
        // The URL comes from the user's "photoURL" entry; without a user or that key, only a
        // warning is logged.
        if (user != null && user.ContainsKey("photoURL"))
        {
            var url = user["photoURL"].ToString();
            DalneRix.Instance.socialNetworkingManager.Gigya.LoadProfilePicture(url, OnLoadProfilePicture);
        }
        else
        {
            Log.DoWarning(DebugPriority.Sparse, "StartLoadProfilePicture has no user to load picture of.");
        }
    }

    void OnAutoLoginStarted()
    {
        UpdateLoginButtonState(true);
    }

    void OnLogout(string message)
    {
        // Fades out over 0.2 s and destroys the texture only after the fade completes.
        ProfilePictureImage.DOFade(0f, 0.2f).OnComplete(() => 
        {
            Destroy(ProfilePictureImage.texture);
        });

        userPictureLoaded = false;
        UpdateLoginButtonState(false);
    }

    void OnLoadProfilePicture(Texture2D texture, string uid)
    {
        // A null texture leaves the flag false, so the next login tries again.
        if (texture != null)
        {
            ProfilePictureImage.texture = texture;
            ProfilePictureImage.DOFade(1f, 0.2f);
            userPictureLoaded = true;
        }
    }

    void OnLoginFailed(string message)
    {
        UpdateLoginButtonState();
    }

    /// <summary>
    /// Busy hides the label, shows the spinning image and disables the button. Idle restores the
    /// label with login or logout text and re-enables the button.
    /// </summary>
    void UpdateLoginButtonState(bool busy = false)
    {
        if (LoginButtonLabel != null)
        {
            LoginButtonLabel.gameObject.SetActive(!busy);
        }
        if (LoginButtonImage != null)
        {
            LoginButtonImage.gameObject.SetActive(busy);
        }

        if (busy)
        {
            LoginButtonLabel.text = DictionaryDeserializer.GetText("Busy", true);
            LoginButton.interactable = false;
            return;
        }

        Gigya gigyaApi = DalneRix.Instance.socialNetworkingManager.Gigya;
        if (!gigyaApi.isLoggedIn)
        {
			// Searches inactive children too, so the text is found even while the label is hidden.
			LoginButton.GetComponentInChildren<Text>(true).text = DictionaryDeserializer.GetText("LoginButton", true);
        }
        else
        {
			LoginButton.GetComponentInChildren<Text>(true).text = DictionaryDeserializer.GetText("LogoutButton", true);
        }

        LoginButton.interactable = true;
    }

    void Update()
    {
        if (LoginButtonImage == null)
        {
            return;
        }

        if (LoginButtonImage.gameObject.activeSelf)
        {
            // Rotates at 300 degrees per second about negative z, which is 5 degrees per frame at
            // 60 fps.
            LoginButtonImage.transform.Rotate(new Vector3(0, 0, -1) * 300 * Time.deltaTime);
        }
    }
}
