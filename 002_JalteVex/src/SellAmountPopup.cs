using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player pick how many of an owned store item to sell, from one up to the number in the
/// inventory, and shows the sell price of that amount. The sell callback gets the chosen amount.
/// </summary>
public class SellAmountPopup : BasePopup
{
    private const string PREFAB_PATH = "Prefabs/Popups/SellAmountPopup";

    [SerializeField]
    private Text amountText;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Button plusButton;

    [SerializeField]
    private Button minusButton;

    [SerializeField]
    private Button sellButton;

    [SerializeField]
    private Button cancelButton;

    private AEStoreItem item;
    private int amount;
    private int maxAmount;

    private Action<int> sellButtonClickedCallback;
    private Action cancelButtonClickedCallback;

    public static SellAmountPopup Create(AEStoreItem item, Action<int> sellButtonClicked, Action cancelButtonClicked)
    {
        SellAmountPopup popup = Instantiate(Resources.Load<SellAmountPopup>(PREFAB_PATH));

        popup.item = item;
        popup.sellButtonClickedCallback = sellButtonClicked;
        popup.cancelButtonClickedCallback = cancelButtonClicked;

        popup.maxAmount = AMCore.Instance.inventoryData.GetInventoryCount(item);
        popup.SetAmount(1);

        popup.plusButton.onClick.AddListener(popup.OnPlusButtonClicked);
        popup.minusButton.onClick.AddListener(popup.OnMinusButtonClicked);
        popup.sellButton.onClick.AddListener(popup.OnSellButtonClicked);
        popup.cancelButton.onClick.AddListener(popup.OnCancelButtonClicked);

        return popup;
    }

    public override void OnBackgroundTap()
    {
        OnCancelButtonClicked();
    }

    /// <summary>
    /// The amount stays between one and the owned count; with nothing owned it is zero and selling
    /// is disabled.
    /// </summary>
    void SetAmount(int value)
    {
        amount = Mathf.Clamp(value, Mathf.Min(1, maxAmount), maxAmount);

        amountText.text = amount + "x";
        priceText.text = string.Format("{0:#,##0}", PriceHelper.GetSellPrice(item.Itemtype, item.SoftCurrencyPrice, amount));

        plusButton.interactable = amount < maxAmount;
        minusButton.interactable = amount > 1;
        sellButton.interactable = amount > 0;
    }

    void OnPlusButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        SetAmount(amount + 1);
    }

    void OnMinusButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        SetAmount(amount - 1);
    }

    void OnSellButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        sellButtonClickedCallback(amount);
    }

    void OnCancelButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        cancelButtonClickedCallback();
    }
}
