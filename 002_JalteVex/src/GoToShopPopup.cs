/*
 * Builds the not-enough-currency popup from a Resources prefab and connects its two buttons:
 * Create stores the caller's actions and adds the button listeners, and each handler plays the
 * shared button sound before calling its action. The popup never closes itself, so every path out
 * runs through one of the two callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the player lacks hard currency: offers to open the shop. The texts are part of the
/// prefab; the callbacks close the popup themselves.
/// </summary>
public class GoToShopPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/GoToShopPopup";

    [SerializeField]
    private Button goToShopButton;

    [SerializeField]
    private Button cancelButton;

    private Action goToShopButtonClickedCallback;
    private Action cancelButtonClickedCallback;

    /// <summary>
    /// Both actions must be non-null, because the handlers call them without a check.
    /// </summary>
    public static GoToShopPopup Create(Action goToShopButtonClicked, Action cancelButtonClicked)
    {
        GoToShopPopup popup = Instantiate(Resources.Load<GoToShopPopup>(PREFAB_PATH));

        popup.goToShopButtonClickedCallback = goToShopButtonClicked;
        popup.cancelButtonClickedCallback = cancelButtonClicked;

        popup.goToShopButton.onClick.AddListener(popup.OnGoToShopButtonClicked);
        popup.cancelButton.onClick.AddListener(popup.OnCancelButtonClicked);

        return popup;
    }

    /// <summary>
    /// A tap outside the popup is handled as cancel, sound included.
    /// </summary>
    public override void OnBackgroundTap()
    {
        OnCancelButtonClicked();
    }

    void OnGoToShopButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        goToShopButtonClickedCallback();
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        cancelButtonClickedCallback();
    }
}
