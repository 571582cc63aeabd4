/*
 * Fills and drives one airplane card in the shop. CreateItem binds an AEStoreItem and fills the
 * labels and image from it and from the matching shared airplane info, then builds the speed bars.
 * UpdateBuyButtonState later refreshes prices, the locked overlay and the owned count. Clicks are
 * not handled here but passed on through OnItemClicked and OnItemViewerClicked; the bool marks a
 * purchase unlocked by a sale ad. SetSaleItem swaps between the normal and sale buttons and
 * banners.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirplaneShopItem : MonoBehaviour
{
    [SerializeField]
    RectTransform lockedImage;
    [SerializeField]
    RawImage itemImage;
    [SerializeField]
    Image backgroundImage;
    [SerializeField]
    Text nameLabel;
    [SerializeField]
    Text yearLabel, lockedYearLabel;
    [SerializeField]
    Text capacityLabel;
    [SerializeField]
    Text speedLabel;
    [SerializeField]
    Text amountLabel;
    [SerializeField]
    RectTransform amountContainer;
    [SerializeField]
    RectTransform speedBarFill;
    [SerializeField]
    BuyButton buyButton;
    [SerializeField]
    BuyButton saleButton;
    [SerializeField]
    Image topSaleBannerImage;
    [SerializeField]
    Image imageSaleBannerImage;
    [SerializeField]
    Text saleBannerText;
    [SerializeField]
    Button airplaneViewerButton;

    /// <summary>
    /// Set only by CreateItem; Range and UpdateBuyButtonState read it, so both need CreateItem to
    /// have run first.
    /// </summary>
    AirplaneSharedInfo airplaneDataObject;

    /// <summary>
    /// Written only by UpdateLockedState and read by SetBuyButtonMaterial, so it holds the result
    /// of the last refresh, not the current objective.
    /// </summary>
    bool isUnlocked = false;

    public System.Action<AEStoreItem, bool> OnItemClicked;
    public System.Action<AEStoreItem> OnItemViewerClicked;

    public AEStoreItem StoreItem
    {
        get;
        private set;
    }

    public DistanceClassification Range
    {
        get
        {
            return airplaneDataObject.RangeClass;
        }
    }

    /// <summary>
    /// Listeners are hooked once here, so a later CreateItem can bind a different StoreItem without
    /// adding more of them.
    /// </summary>
    void Awake()
    {
        buyButton.OnClick.AddListener(OnClick);
        saleButton.OnClick.AddListener(OnSaleButtonClicked);
        airplaneViewerButton.onClick.AddListener(OnAirplaneViewer);
    }

    void OnSaleButtonClicked()
    {
        // check if user has enough soft currency for the offer
        if (!AMCore.Instance.store.manager.HasEnoughCurrencyToBuy(StoreItem))
        {
            // Declared before assignment so the close lambda can capture the variable and reach
            // the popup once Create returns.
            WarningConfirmActionPopup warningpopup = null;
            warningpopup = WarningConfirmActionPopup.Create(DictionaryDeserializer.GetText("AirplanesShopAd_NotEnoughCoins"),
                DictionaryDeserializer.GetText("Ok"),
                () =>
                {
                    warningpopup.Close();
                }, null);
            Popup.Show(warningpopup);
        }
        else
        {
            AdSalePopup salePopup = null;
            // The first callback runs the rewarded ad; the second ends the sale and reverts the
            // card without calling OnItemClicked.
            salePopup = AdSalePopup.Create(StoreItem, delegate
            {
                // Only a completed ad reports a purchase; the failure path just closes the popup
                // and leaves the card on sale, so the offer can be tried again.
                VideoAdHelper.ShowAd(() =>
                {
                    // Call the Ad Watched Event.
                    Analytics.DoAdWatchedEvent(AdvertisementSettings.SmartAdType.smartAd_AirplaneSale);

                    // User Watched and Ad and has gotten the reward. Enable Buying
                    if (OnItemClicked != null) OnItemClicked(this.StoreItem, true);
                    // Mark the sale used before SetSaleItem(false) swaps back to the normal button
                    // and hides the banners.
                    AMCore.Instance.store.airplaneSaleManager.OnSaleUsed();
                    SetSaleItem(false);
                    salePopup.Close();
                }, () =>
                {
                    // User clicked the close ad button, or the ad wasn't available.
                    salePopup.Close();
                });
            }, () =>
            {
                AMCore.Instance.store.airplaneSaleManager.OnSaleUsed();
                SetSaleItem(false);
                salePopup.Close();
            });

            Popup.Show(salePopup);
        }
    }

    void OnClick()
    {
        if (OnItemClicked != null) OnItemClicked(StoreItem, false);
    }

    void OnAirplaneViewer()
    {
        if (OnItemViewerClicked != null) OnItemViewerClicked(StoreItem);
    }

    public void CreateItem(AEStoreItem data)
    {
        StoreItem = data;
        // Text and texture keys are both built from Storeid, so each airplane needs matching
        // dictionary and texture entries.
        nameLabel.text = DictionaryDeserializer.GetText("AirplaneName_" + StoreItem.Storeid);
        lockedYearLabel.text = yearLabel.text = StoreItem.YearUnlocked.ToString();
        itemImage.texture = DalneRix.Instance.textureLoader["Graphic_AirplaneState_" + StoreItem.Storeid + "_Unlock"];

        // Matched by Key against Storeid; the later reads of Capacity, SpeedClassification,
        // RangeClass and Key all depend on this lookup finding an entry.
        airplaneDataObject = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find((item) => item.Key == StoreItem.Storeid);

        capacityLabel.text = airplaneDataObject.Capacity.ToString();
        SetSpeed(airplaneDataObject.SpeedClassification);

        UpdatePrice();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hard-currency-only items set just the buy button's hard price; the sale button and banner
    /// text keep whatever they held before.
    /// </summary>
    void UpdatePrice()
    {
        // Hard currency cause the default item in the store is marked as hard currency only.
        if (StoreItem.OnlyAvailableForHardCurrency)
            buyButton.HardCurrencyPrice = StoreItem.HardCurrencyPrice;
        else
        {
            buyButton.SoftCurrencyPrice = StoreItem.DefaultSoftCurrencyPrice;
            saleButton.SoftCurrencyPrice = StoreItem.SoftCurrencySalePrice;
            saleBannerText.text = "-" + Mathf.CeilToInt(39.999996f) + "%";
        }
    }

    /// <summary>
    /// Adds (int)speedClass copies of the fill template under its parent; a value of 3 gives three
    /// clones beside the template. Each call appends to any clones already there.
    /// </summary>
    public void SetSpeed(SpeedClassification speedClass)
    {
        for (int i = 1; i < ((int)speedClass) + 1; i++)
        {
            GameObject clone = Instantiate(speedBarFill.gameObject) as GameObject;
            clone.transform.SetParent(speedBarFill.transform.parent, false);
        }
    }

    public void SetSaleItem(bool isOnSale)
    {
        saleButton.gameObject.SetActive(isOnSale);
        buyButton.gameObject.SetActive(!isOnSale);

        imageSaleBannerImage.gameObject.SetActive(isOnSale);
        topSaleBannerImage.gameObject.SetActive(isOnSale);

        UpdatePrice();
    }

    /// <summary>
    /// With no store item or objective manager, the card counts as locked and the overlay is left
    /// untouched on that early return. A missing current objective also leaves it locked, while an
    /// objective year equal to YearUnlocked unlocks it. The debug flag overrides only after the
    /// early checks pass.
    /// </summary>
    bool UpdateLockedState()
    {
        isUnlocked = false;
        if (this.StoreItem == null || AMCore.Instance.objectiveManager == null) return isUnlocked;
        
        Objective objective = AMCore.Instance.objectiveManager.getCurrentObjective();

        if (objective != null)
        {
            if (objective.year >= StoreItem.YearUnlocked)
            {
                isUnlocked = true;
            }
            else
            {
                isUnlocked = false;
            }
        }

        // Debug unlock all
        if (DalneRix.Instance.debugMaster.UnlockEverything)
            isUnlocked = true;

        lockedImage.gameObject.SetActive(!isUnlocked);
        
        return isUnlocked;
    }

    public void UpdateBuyButtonState()
    {
        UpdatePrice();
        UpdateLockedState();
        
        // The count label is written even at zero, but its container shows only for a positive
        // amount.
        int itemAmount = AMCore.Instance.inventoryData.GetAmountForKey(airplaneDataObject.Key, AEStoreItemType.Airplanes);
        amountContainer.gameObject.SetActive(itemAmount > 0);
        amountLabel.text = itemAmount + "x";
    }

    /// <summary>
    /// Reads isUnlocked from the last UpdateLockedState, so call UpdateBuyButtonState first for the
    /// material to follow the current state.
    /// </summary>
    public void SetBuyButtonMaterial(Material material)
    {
        if (buyButton.IsInteractable && isUnlocked)
            buyButton.Button.targetGraphic.material = material;
    }
}
