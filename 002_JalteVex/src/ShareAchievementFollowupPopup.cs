using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Second step of sharing an achievement: previews the post for the network the player is logged
/// in with and lets the player type a message of their own. The message field is the text of the
/// prefab's input box (empty at first), so the share callback gets whatever it holds when the share
/// button is tapped. A tweet carries no description, so none is shown for Twitter.
/// </summary>
public class ShareAchievementFollowupPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/ShareAchievementFollowupPopup";

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    private GameObject facebookIcon;

    [SerializeField]
    private GameObject twitterIcon;

    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Button shareButton;

    private Action continueButtonClickedCallback;
    private Action<string> shareButtonClickedCallback;

    public static ShareAchievementFollowupPopup Create(string title, string description, loginPlatform platform, Action continueButtonClicked, Action<string> shareButtonClicked)
    {
        ShareAchievementFollowupPopup popup = Instantiate(Resources.Load<ShareAchievementFollowupPopup>(PREFAB_PATH));

        popup.continueButtonClickedCallback = continueButtonClicked;
        popup.shareButtonClickedCallback = shareButtonClicked;

        popup.titleText.text = title;
        popup.descriptionText.text = description;
        popup.descriptionText.gameObject.SetActive(platform != loginPlatform.Twitter);
        popup.messageText.text = string.Empty;

        popup.facebookIcon.SetActive(platform == loginPlatform.Facebook);
        popup.twitterIcon.SetActive(platform == loginPlatform.Twitter);

        popup.continueButton.onClick.AddListener(popup.OnContinueButtonClicked);
        popup.shareButton.onClick.AddListener(popup.OnShareButtonClicked);

        return popup;
    }

    public override void OnBackgroundTap()
    {
        OnContinueButtonClicked();
    }

    void OnContinueButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        continueButtonClickedCallback();
    }

    void OnShareButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        shareButtonClickedCallback(messageText.text);
    }
}
