using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Question with a confirm and a cancel button. The callbacks do not close the popup; the caller
/// closes it from inside them.
/// </summary>
public class ConfirmActionPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/ConfirmActionPopup";

    [SerializeField]
    private Text textField;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Button cancelButton;

    private Action buttonClickedCallback;
    private Action cancelButtonClickedCallback;

    public static ConfirmActionPopup Create(string text, string buttonText, Action buttonClicked, Action cancelButtonClicked)
    {
        ConfirmActionPopup popup = Instantiate(Resources.Load<ConfirmActionPopup>(PREFAB_PATH));

        popup.buttonClickedCallback = buttonClicked;
        popup.cancelButtonClickedCallback = cancelButtonClicked;

        popup.textField.text = text;
        popup.buttonLabel.text = buttonText;

        popup.button.onClick.AddListener(popup.OnButtonClicked);
        popup.cancelButton.onClick.AddListener(popup.OnCancelButtonClicked);

        return popup;
    }

    /// <summary>
    /// A background tap counts as cancel.
    /// </summary>
    public override void OnBackgroundTap()
    {
        OnCancelButtonClicked();
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        cancelButtonClickedCallback();
    }

    void OnButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        buttonClickedCallback();
    }
}
