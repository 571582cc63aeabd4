using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks to confirm a sale. The question comes from a dictionary key with an [airport] tag (as in
/// BuyAirportPopup), and the price is the sell price already worked out by the caller.
/// </summary>
public class SellConfirmPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/SellConfirmPopup";

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Button sellButton;

    [SerializeField]
    private Button cancelButton;

    private Action sellButtonClickedCallback;
    private Action cancelButtonClickedCallback;

    public static SellConfirmPopup Create(string dictionaryKey, string name, int price, Action sellButtonClicked, Action cancelButtonClicked)
    {
        SellConfirmPopup popup = Instantiate(Resources.Load<SellConfirmPopup>(PREFAB_PATH));

        popup.sellButtonClickedCallback = sellButtonClicked;
        popup.cancelButtonClickedCallback = cancelButtonClicked;

        popup.nameText.text = DictionaryDeserializer.GetDynamicText(dictionaryKey, new DictionaryTextVariable("airport", name));
        popup.priceText.text = string.Format("{0:#,##0}", price);

        popup.sellButton.onClick.AddListener(popup.OnSellButtonClicked);
        popup.cancelButton.onClick.AddListener(popup.OnCancelButtonClicked);

        return popup;
    }

    public override void OnBackgroundTap()
    {
        OnCancelButtonClicked();
    }

    void OnSellButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        sellButtonClickedCallback();
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        cancelButtonClickedCallback();
    }
}
