/*
 * Asks the user to confirm an action. Create fills in the text and the confirm label, and shows
 * the cancel button only when a cancel callback is given. Confirm runs the confirm callback.
 * Cancel and background taps run the cancel callback, and a background tap without one closes the
 * popup instead.
 */
using System;
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;

public class WarningConfirmActionPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/WarningConfirmActionPopup";

    [SerializeField]
    private Text textField;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Button cancelButton;

    Action buttonClickedCallback;
    Action cancelButtonClickedCallback;

    public static WarningConfirmActionPopup Create(string text, string buttonText, Action buttonClicked, Action cancelButtonClickedCallback = null)
    {
        WarningConfirmActionPopup popup = Instantiate(Resources.Load<WarningConfirmActionPopup>(PREFAB_PATH));

		popup.buttonClickedCallback = buttonClicked;

		// Without a cancel callback the cancel button is hidden, so clicks cannot reach its
		// handler, which calls the callback directly.
		if (cancelButtonClickedCallback != null)
        {
            popup.cancelButton.gameObject.SetActive(true);
            popup.cancelButtonClickedCallback = cancelButtonClickedCallback;
        }
        else
        {
            popup.cancelButton.gameObject.SetActive(false);
        }

        popup.textField.text = text;
        popup.buttonLabel.text = buttonText;

        return popup;
    }

    public override void OnBackgroundTap()
    {
        // The button sound plays before either branch, including a plain Close.
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");

        if (cancelButtonClickedCallback != null)
        {
            cancelButtonClickedCallback();
        }
        else
        {
            Close();
        }
    }

    void Start()
    {
        button.onClick.AddListener(OnButtonClicked);
        cancelButton.onClick.AddListener(OnCancelButtonClicked);
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");
        cancelButtonClickedCallback();
    }

    void OnButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");
        buttonClickedCallback();
    }
}
