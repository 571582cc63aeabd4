/*
 * Shows the progress and outcome of a wall post through Gigya. The popup opens with a sharing text
 * and a spinning icon in place of a disabled OK button, and Start subscribes to Gigya's general
 * response event. A PostToWall response enables the button and sets a success text, or an error
 * text chosen by the code before the first '|' in the result; some errors also pass the message to
 * the share-failed callback. Create must set the callbacks and message before Start runs, and
 * OnDestroy unsubscribes.
 */
using System;
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;

public class ShareResultPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/ShareResultPopup";

    [SerializeField]
    private Text textField;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Image buttonImage;

    [SerializeField]
    private Button button;

    private Action buttonClickedCallback;
    private Action cancelButtonClickedCallback;
    private string message;

    private float rotateSpeed = 360f;
    private Action<string> shareFailedCallback;

    public static ShareResultPopup Create(Action<string> shareFailedCallback, string message, Action buttonClicked)
    {
        ShareResultPopup popup = Instantiate(Resources.Load<ShareResultPopup>(PREFAB_PATH));

        popup.buttonClickedCallback = buttonClicked;
        popup.message = message;
        popup.shareFailedCallback = shareFailedCallback;
        popup.textField.text = DictionaryDeserializer.GetText("ShareResultPopup_Sharing");
        popup.buttonLabel.text = DictionaryDeserializer.GetText("Ok");

        return popup;
    }

    public override void OnBackgroundTap()
    {
        // Background taps act like the OK button only after a response has enabled it, so they
        // cannot dismiss the popup while sharing is pending.
        if (button.interactable)
            OnButtonClicked();
    }

    void Start()
    {
        button.onClick.AddListener(OnButtonClicked);
        SetButtonInteractable(false);

        DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse += OnGigyaResponse;
    }

    /// <summary>
    /// The label and the spinner icon are mutually exclusive: enabling the button shows the label
    /// and hides the icon, which also stops the rotation in Update.
    /// </summary>
    void SetButtonInteractable(bool value)
    {
        button.interactable = value;
        buttonLabel.gameObject.SetActive(value);
        buttonImage.gameObject.SetActive(!value);
    }

    void OnGigyaResponse(GigyaEventTypes type, string status, object result)
    {
        if (type == GigyaEventTypes.PostToWall)
        {
            SetButtonInteractable(true);

            if (status == Gigya.SUCCESS_STATUS)
            {
                textField.text = DictionaryDeserializer.GetText("ShareResultPopup_Succes");
            }
            else
            {
                // Takes the text before the first '|' as the error code, so "400106|..." yields
                // "400106". Split returns at least one element, so the whole text becomes the code
                // when there is no '|'.
                var splitResult = result.ToString().Split(new char[] { '|' });
                var errorCode = string.Empty;

                if (splitResult.Length > 0)
                    errorCode = splitResult[0];

                Log.Do(DebugPriority.High, "ShareResultPopup - OnGigyaResponse - Sharing failed! parsed errorCode = " + errorCode + " \n original result = " + result);

                var platform = new DictionaryTextVariable("platform", DalneRix.Instance.socialNetworkingManager.Gigya.loginProvider.ToString());

                // Only the two codes mapped to the timeout text and unmatched codes invoke
                // shareFailedCallback with the message; the other cases only set the text.
                switch (errorCode)
				{
                    case "403023":
                        textField.text = DictionaryDeserializer.GetDynamicText("ShareResultPopup_Error_Provider", platform);
                        break;
                    case "400106":
                        textField.text = DictionaryDeserializer.GetText("ShareResultPopup_Error_Network");
                        break;
                    case "504001":
                    case "504002":
                        textField.text = DictionaryDeserializer.GetText("ShareResultPopup_Error_Timeout");
                        shareFailedCallback(message);
                        break;
                    case "403024":
                        textField.text = DictionaryDeserializer.GetText("ShareResultPopup_Error_Duplicate");
                        break;
                    default:
                        textField.text = DictionaryDeserializer.GetDynamicText("ShareResultPopup_Error_Default", platform);
                        shareFailedCallback(message);
                        break;
                }
            }
        }
    }

    private void Update()
    {
        if (buttonImage.gameObject.activeSelf)
        {
            // Spins clockwise at 360 degrees per second, scaled by frame time.
            buttonImage.transform.Rotate(new Vector3(0f, 0f, -1f) * rotateSpeed * Time.deltaTime);
        }
    }

    void OnButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AudioType.SFX, "GenericButton");
        buttonClickedCallback();
    }

    void OnDestroy()
    {
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse -= OnGigyaResponse;
    }
}
