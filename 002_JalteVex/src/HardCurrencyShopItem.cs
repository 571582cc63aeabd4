/*
 * Shop entry for a diamond pack bought with real money. Assigning StoreItem fills the texts and
 * image from the store manager's data, preferring the IAP price over the stored fallback price.
 * Pressing buy first checks connectivity, then shows a progress popup, disables the special shop's
 * buy buttons and waits for either the purchase completed or the error event. Both handlers
 * unsubscribe from both events and close the popup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HardCurrencyShopItem : MonoBehaviour {
    #region INTERFACE
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text diamondAmountText;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private RawImage image;
    [SerializeField]
    public Image BestValueImage;
    [SerializeField]
    public Image MostPopularImage;
    #endregion

    private AEMiscellaneousItem item;
    public AEMiscellaneousItem StoreItem {
        get {
            return this.item;
        }

        set {
            this.item = value;

            // First throws if no store entry has this id, so the item must exist in StoreItems
            // before it is assigned.
            var _storeItem = AMCore.Instance.store.manager.StoreItems.First(i => i.localId == this.item.Storeid);

            var _iap = AMCore.Instance.store.manager.IAPitems.Find(iap => iap.localId == this.item.Storeid);
            if (_iap == null) {
                priceText.text = _storeItem.googlePrice;
            } else {
                priceText.text = _iap.price;
            }


            titleText.text = _storeItem.displayName;


            // Whole number with group separators, for example 12500 becomes 12,500 under an
            // English culture.
            diamondAmountText.text = string.Format("{0:#,##0}", item.HardCurrencyAmount);



            image.texture = DalneRix.Instance.textureLoader[item.Storeid];
        }
    }

    /// <summary>
    /// Holds whichever popup is open, the retry prompt or the progress popup, so the callbacks can
    /// close it.
    /// </summary>
    private BasePopup popup;

    void Start() {
        buyButton.onClick.AddListener(OnBuyButtonClicked);
    }

    private void OnBuyButtonClicked() {

        // Without verified internet, a retry prompt is shown; confirming closes it and calls this
        // method again, so the check repeats until it passes or the player cancels.
        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified) {
            popup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("NotConnected"), DictionaryDeserializer.GetText("TryAgain"), delegate {
                this.popup.Close(true);
                OnBuyButtonClicked();
            }, delegate () {
                this.popup.Close(true);
            });
            Popup.Show(popup);
            return;
        }

        popup = WaitForProgressPopup.Create();
        Popup.Show(popup);
        AMCore.Instance.UI.SpecialShopView.DisableBuyButtons();
        // Handlers are attached before Buy, so a result raised during the call itself is still
        // received.
        AMCore.Instance.store.manager.OnPurchaseCompleet += OnPurchaseCompleted;
        AMCore.Instance.store.manager.OnPurchaseError += OnPurchaseError;

        AMCore.Instance.store.manager.Buy(this.item);
    }

    /// <summary>
    /// Unsubscribing from both events means each purchase attempt is handled once; the notification
    /// inserts the pack's diamond amount into the localized message.
    /// </summary>
    private void OnPurchaseCompleted(string localId, IAPObject iap) {
        AMCore.Instance.store.manager.OnPurchaseCompleet -= OnPurchaseCompleted;
        AMCore.Instance.store.manager.OnPurchaseError -= OnPurchaseError;
        popup.Close(true);
        AMCore.Instance.UI.SpecialShopView.EnableBuyButtons();

        //Show shop notification
        var text = string.Format(DictionaryDeserializer.GetText("DiamondsReceived"), this.item.HardCurrencyAmount);
        AMCore.Instance.UI.ShopNotificationView.ShowNotification(text, ShopNotification.Icon.Diamond);
    }

    private void OnPurchaseError(ErrorReasons reason, string returnedData) {
        AMCore.Instance.store.manager.OnPurchaseCompleet -= OnPurchaseCompleted;
        AMCore.Instance.store.manager.OnPurchaseError -= OnPurchaseError;
        popup.Close(true);
        AMCore.Instance.UI.SpecialShopView.EnableBuyButtons();
    }

    public void EnableBuyButton() {
        buyButton.interactable = true;
    }

    public void DisableBuyButton() {
        buyButton.interactable = false;
    }
}
