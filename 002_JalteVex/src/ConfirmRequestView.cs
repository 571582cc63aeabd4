/*
 * Shows a friend's item request for confirmation and lets the player pay for it in soft currency.
 * Open stores the transaction and looks up its store item. It then activates the view and fills in
 * the title, total price, item name and texture. While the view is shown, Update keeps the buy
 * button enabled only when the player can afford the total. Accepting passes the transaction to
 * the social trading manager and shows a result popup, whose close callback hides the view and
 * raises OnRequestAccepted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmRequestView : MonoBehaviour
{

    [SerializeField] private RawImage giftImage;
    [SerializeField] private Text giftText;
    [SerializeField] private Text titleText;
    [SerializeField] private Button buyButton;
    [SerializeField] private Text buyButtonText;
    [SerializeField] private Image buyButtonImage;
    [SerializeField] private Button cancelButton;

    /// <summary>
    /// Raised with the accepted transaction after the result popup is dismissed and the view has
    /// closed.
    /// </summary>
    public Action<TradeTransaction> OnRequestAccepted;

    private TradeTransaction transaction;
    private AEStoreItem storeItem;
    private BasePopup popup;
    private TradeResultPopup resultPopup;

	/// <summary>
	/// Starts hidden, so the view appears only through Open.
	/// </summary>
	void Start ()
    {
        Close();
        buyButton.onClick.AddListener(OnAcceptRequestClicked);
        cancelButton.onClick.AddListener(OnCancelClicked);
	}

    void OnCancelClicked ()
    {
        Close();
    }

    void OnAcceptRequestClicked ()
    {
        DalneRix.Instance.socialNetworkingManager.socialTradingManager.HandleRequest(transaction, true);
        // The lambda reads resultPopup only when it runs, so the field is assigned here before the
        // popup can be dismissed.
        resultPopup = TradeResultPopup.Create(TradeResultPopup.TransactionType.Request, TradeResultPopup.TransactionDirection.Received, () => { resultPopup.Close(true); Close(); OnRequestAccepted(transaction); });
        Popup.Show(resultPopup);
    }

    public void Open (TradeTransaction transaction)
    {
        this.transaction = transaction;
        storeItem = AMCore.Instance.store.library.GetAssetByStoreId(transaction.storeKey);
        gameObject.SetActive(true);
        titleText.text = string.Format(DictionaryDeserializer.GetText("Settings_Gift_RequestFromFriend", true), transaction.fromUserName);
        // The total is unit price times amount, shown with group separators; for example, 1500 × 3
        // shows "4,500" in an English culture.
        buyButtonText.text = string.Format("{0:#,##0}", storeItem.SoftCurrencyPrice * transaction.amount);
        // Only airplanes and buildings get a name and an image; other item types keep the previous
        // text and texture.
        if (storeItem.Itemtype == AEStoreItemType.Airplanes)
        {
            giftText.text = DictionaryDeserializer.GetText("AirplaneName_" + storeItem.Storeid, true);
            giftImage.texture = DalneRix.Instance.textureLoader["Graphic_AirplaneState_" + storeItem.Storeid + "_Unlock"];
        }
        else if (storeItem.Itemtype == AEStoreItemType.Buildings)
        {
            giftImage.texture = DalneRix.Instance.textureLoader["Graphic_Building_" + storeItem.Storeid];
            giftText.text = DictionaryDeserializer.GetText("BuildingTitle_" + storeItem.Storeid, true);
        }
    }

    public void Close ()
    {
        gameObject.SetActive(false);
    }

    void Update ()
    {
        // Example: a total of 4,500 against 4,000 held gives false, so the button is disabled and
        // faded.
        bool canBuy = (storeItem.SoftCurrencyPrice * transaction.amount) <= AMCore.Instance.inventoryData.SoftCurrency;
        // Colors change only when affordability flips, not every frame, and a disabled button is
        // drawn at half alpha.
        if (canBuy != buyButton.interactable)
        {
            buyButton.interactable = canBuy;
            float fadeAmount = canBuy ? 1f : 0.5f;
            buyButtonText.color = new Color(buyButtonText.color.r, buyButtonText.color.g, buyButtonText.color.b, fadeAmount);
            buyButtonImage.color = new Color(buyButtonImage.color.r, buyButtonImage.color.g, buyButtonImage.color.b, fadeAmount);
        }
    }
}
