/*
 * Create loads the prefab from Resources, makes an instance, stores the two callbacks, fills in
 * the title and description, and wires both buttons. Each button handler plays the shared button
 * sound and then calls its stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an unlocked achievement with a continue and a share button. The callbacks close the popup
/// themselves; a background tap counts as continue.
/// </summary>
public class ShareAchievementPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/ShareAchievementPopup";

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Button shareButton;

    /// <summary>
    /// Set only by Create and called directly on a tap, so both must be non-null.
    /// </summary>
    private Action continueButtonClickedCallback;
    private Action shareButtonClickedCallback;

    public static ShareAchievementPopup Create(string title, string description, Action continueButtonClicked, Action shareButtonClicked)
    {
        // Instantiate copies the loaded prefab, so the serialized text and button fields below
        // belong to this new popup.
        ShareAchievementPopup popup = Instantiate(Resources.Load<ShareAchievementPopup>(PREFAB_PATH));

        popup.continueButtonClickedCallback = continueButtonClicked;
        popup.shareButtonClickedCallback = shareButtonClicked;

        popup.titleText.text = title;
        popup.descriptionText.text = description;

        popup.continueButton.onClick.AddListener(popup.OnContinueButtonClicked);
        popup.shareButton.onClick.AddListener(popup.OnShareButtonClicked);

        return popup;
    }

    public override void OnBackgroundTap()
    {
        // Goes through the continue handler, so a background tap also plays the button sound.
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
        shareButtonClickedCallback();
    }
}
