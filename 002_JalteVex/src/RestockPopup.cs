/*
 * Create builds the popup from its prefab, keeps the two callbacks, writes both amounts and wires
 * the buy and cancel buttons. Each button plays the click sound, then calls its callback. Nothing
 * here closes the popup, so that is up to the callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers to make up a soft-currency shortfall with hard currency. It only shows the two amounts;
/// the buy callback checks the hard currency and does the exchange.
/// </summary>
public class RestockPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/RestockPopup";

    [SerializeField]
    private Text softCurrencyText;

    [SerializeField]
    private Text hardCurrencyText;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Button cancelButton;

    private Action buyButtonClickedCallback;
    private Action cancelButtonClickedCallback;

    public static RestockPopup Create(int softCurrencyNeeded, int hardCurrencyNeeded, Action buyButtonClicked, Action cancelButtonClicked)
    {
        RestockPopup popup = Instantiate(Resources.Load<RestockPopup>(PREFAB_PATH));

        popup.buyButtonClickedCallback = buyButtonClicked;
        popup.cancelButtonClickedCallback = cancelButtonClicked;

        // The format groups thousands and shows at least one digit: 12500 becomes "12,500" in an
        // English culture, and 0 becomes "0".
        popup.softCurrencyText.text = string.Format("{0:#,##0}", softCurrencyNeeded);
        popup.hardCurrencyText.text = string.Format("{0:#,##0}", hardCurrencyNeeded);

        popup.buyButton.onClick.AddListener(popup.OnBuyButtonClicked);
        popup.cancelButton.onClick.AddListener(popup.OnCancelButtonClicked);

        return popup;
    }

    /// <summary>
    /// A background tap counts as a cancel, with the same sound and callback.
    /// </summary>
    public override void OnBackgroundTap()
    {
        OnCancelButtonClicked();
    }

    void OnBuyButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        // The callback is called without a null check, so Create needs both callbacks.
        buyButtonClickedCallback();
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        cancelButtonClickedCallback();
    }
}
