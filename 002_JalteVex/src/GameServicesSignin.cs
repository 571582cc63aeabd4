/*
 * Drives a single sign-in/sign-out button for the platform game service named in the header. A
 * click sets signinInProgress, swaps the label for a loader and then signs out or in, depending on
 * the current state. Either Cloud event clears the flag and redraws the button. A failure also
 * shows a warning popup, but only while the object is active. Listeners on the static Cloud events
 * are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using CloudOnce;
using UnityEngine.UI;

public class GameServicesSignin : MonoBehaviour
{
    [SerializeField]
    private Text platformHeaderText;
    [SerializeField]
    private Button SigninButton;
    [SerializeField]
    private GameObject signinButtonLabel;
    [SerializeField]
    private GameObject signinButtonLoader;
    [SerializeField]
    private Text signinButtonLabelText;

    private bool signinInProgress;

    void Awake ()
    {
        this.SigninButton.onClick.AddListener(SigninButtonClicked);
        this.platformHeaderText.text = Cloud.ServiceName;
        UpdateSigninButtonState ();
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

    void SigninButtonClicked()
    {
        signinInProgress = true;
        UpdateSigninButtonState ();

        if (Cloud.IsSignedIn)
        {
            Cloud.SignOut ();
        }
        else
        {
            Cloud.SignIn (true);
        }
    }

    void Cloud_OnSignInFailed ()
    {
        // State is reset before the active check, so the button recovers even while hidden.
        signinInProgress = false;
        UpdateSigninButtonState ();

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        BasePopup popup = null;
        popup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetDynamicText("Settings_Profile_GameServiceSignInFailed", new DictionaryTextVariable("Platform", Cloud.ServiceName)), DictionaryDeserializer.GetText("Ok", true), () => { popup.Close(true); }, null);
        Popup.Show(popup);
    }

    void Cloud_OnSignedInChanged (bool signedIn)
    {
        signinInProgress = false;
        UpdateSigninButtonState ();
    }

    /// <summary>
    /// The caption follows Cloud.IsSignedIn at the time of the call, so it always offers the
    /// opposite of the current state.
    /// </summary>
    void UpdateSigninButtonState ()
    {
        signinButtonLabel.SetActive (!signinInProgress);
        signinButtonLoader.SetActive (signinInProgress);

        if (Cloud.IsSignedIn)
        {
            signinButtonLabelText.text = DictionaryDeserializer.GetText("SignoutButton", true);
        }
        else
        {
            signinButtonLabelText.text = DictionaryDeserializer.GetText("SigninButton", true);
        }
    }
}
