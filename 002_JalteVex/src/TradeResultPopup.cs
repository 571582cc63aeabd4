/*
 * Shows the progress and result of a gift or request trade. Create stores the transaction type and
 * direction and shows an in-progress text under a key built from them, while the OK button stays
 * disabled behind a spinning icon. Start subscribes to eight backend events. A completed send or
 * accept shows a success text and a failure shows an error text, each through ShowResult, which
 * enables the button and hooks the Android back button to the same callback. OnDestroy removes all
 * of these subscriptions.
 */
using System;
using BRAROZA;
using TalriNix;
using TalriNix.Aviation;
using UnityEngine;
using UnityEngine.UI;

public class TradeResultPopup : BasePopup
{
    public enum TransactionType { None, Gift, Request }
    public enum TransactionDirection { None, Sent, Received }

    private const string PREFAB_PATH = "Prefabs/Popups/TradeResultPopup";
    /// <summary>
    /// Both stay None unless Create sets them, and FormatDictionaryKey writes them into every text
    /// key.
    /// </summary>
    TransactionType type;
    TransactionDirection direction;

    [SerializeField]
    private Text textField;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Image buttonImage;

    [SerializeField]
    private Button button;

    Action buttonClickedCallback;
    Action cancelButtonClickedCallback;

    public static TradeResultPopup Create(TransactionType type, TransactionDirection direction, Action buttonClicked)
    {
        TradeResultPopup popup = Instantiate(Resources.Load<TradeResultPopup>(PREFAB_PATH));

        popup.buttonClickedCallback = buttonClicked;

        popup.type = type;
        popup.direction = direction;

        popup.textField.text = DictionaryDeserializer.GetText(popup.FormatDictionaryKey("InProgress"));
        popup.buttonLabel.text = DictionaryDeserializer.GetText("Ok");

        return popup;
    }

    void Start()
    {
        button.onClick.AddListener(OnButtonClicked);
        SetButtonInteractable(false);

        // Gift and request sends report completion without data, while accepts pass a
        // TransactionItem, hence the two success handlers; the item is not read.
        AMCore.Instance.BackendClient.OnGiftItemComplete.AddListener(OnSentTransactionComplete);
        AMCore.Instance.BackendClient.OnRequestItemComplete.AddListener(OnSentTransactionComplete);
        AMCore.Instance.BackendClient.OnAcceptGiftComplete.AddListener(OnReceivedTransactionComplete);
        AMCore.Instance.BackendClient.OnAcceptRequestComplete.AddListener(OnReceivedTransactionComplete);

        AMCore.Instance.BackendClient.OnGiftItemFailed.AddListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnRequestItemFailed.AddListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnAcceptGiftFailed.AddListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnAcceptRequestFailed.AddListener(OnTransactionFailed);
    }

    void OnReceivedTransactionComplete(TransactionItem obj)
    {
        ShowResult(DictionaryDeserializer.GetText(FormatDictionaryKey("Succes")));
    }

    void OnSentTransactionComplete()
    {
        ShowResult(DictionaryDeserializer.GetText(FormatDictionaryKey("Succes")));
    }

    void OnTransactionFailed(ErrorCode errorCode)
    {
        Log.Do(DebugPriority.Low, "OnTransactionFailed");

        string result = DictionaryDeserializer.GetText(FormatDictionaryKey("Error_Default"));

        // A timeout selects the Error_Internet text, and every other code selects the Error text.
        if (errorCode == ErrorCode.TimedOut)
        {
            result = DictionaryDeserializer.GetText(FormatDictionaryKey("Error_Internet"));
        }
        else
        {
            result = DictionaryDeserializer.GetText(FormatDictionaryKey("Error"));
        }

        ShowResult(result);
    }

    /// <summary>
    /// Builds keys from enum names: Gift, Sent and "Succes" give
    /// "TradeResultPopup_Gift_Sent_Succes".
    /// </summary>
    string FormatDictionaryKey(string message)
    {
        return "TradeResultPopup_" + type + "_" + direction + "_" + message;
    }

    void ShowResult(string message)
    {
        SetButtonInteractable(true);

        textField.text = message;
        // Back-button handling is attached only once a result is shown, so back does nothing
        // through this popup while the transaction is pending; OnDestroy detaches it.
        AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackButtonPressed;
    }

    void OnAndroidBackButtonPressed()
    {
        buttonClickedCallback();
    }

    void SetButtonInteractable(bool value)
    {
        // Enabling the button shows its label and hides the spinner, which stops the rotation in
        // Update.
        button.interactable = value;
        buttonLabel.gameObject.SetActive(value);
        buttonImage.gameObject.SetActive(!value);
    }

    float rotateSpeed = 360f;

    private void Update()
    {
        if (buttonImage.gameObject.activeSelf)
        {
            // Rotates clockwise at 360 degrees per second while the spinner is visible.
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
        // Removes the same handlers Start added, so later backend events do not reach a destroyed
        // popup.
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackButtonPressed;

        AMCore.Instance.BackendClient.OnGiftItemComplete.RemoveListener(OnSentTransactionComplete);
        AMCore.Instance.BackendClient.OnRequestItemComplete.RemoveListener(OnSentTransactionComplete);
        AMCore.Instance.BackendClient.OnAcceptGiftComplete.RemoveListener(OnReceivedTransactionComplete);
        AMCore.Instance.BackendClient.OnAcceptRequestComplete.RemoveListener(OnReceivedTransactionComplete);

        AMCore.Instance.BackendClient.OnGiftItemFailed.RemoveListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnRequestItemFailed.RemoveListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnAcceptGiftFailed.RemoveListener(OnTransactionFailed);
        AMCore.Instance.BackendClient.OnAcceptRequestFailed.RemoveListener(OnTransactionFailed);
    }
}
