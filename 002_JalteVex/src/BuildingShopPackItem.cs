using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BRAROZA;

/// <summary>
/// Shop card for a hard-currency building pack.
/// </summary>
public class BuildingShopPackItem : MonoBehaviour {
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private RawImage packImage; // Image that represents the buildings in the pack
    [SerializeField]
    private BuyButton buyButton;
    [SerializeField]
    private BuildingItemPhotoView photoView; // Info pop-up with an interior view of the building
    [SerializeField]
    private Button moreInfoButton; // Button that opens the info pop-up above
    private AEMiscellaneousItem item; // Contains info about the building pack sold by this shop item

    // Property for defining the building pack
    public AEMiscellaneousItem StoreItem {
        get {
            return item;
        }
        // Setting this property fills the whole card. titleText, buyButton and packImage must be
        // assigned before it is set.
        set {
            item               = value;
            titleText.text     = DictionaryDeserializer.GetText("BuildingPack_" + item.Storeid);
            buyButton.HardCurrencyPrice = item.HardCurrencyPrice;
            packImage.texture  = DalneRix.Instance.textureLoader[item.VisualIdentifier];

            // The returned text is thrown away here, and the list is rebuilt when more info is
            // clicked.
            CreateBuildingPackList();
        }
    }

    void Start() {
        buyButton.OnClick.AddListener(OnBuyButtonClicked);
        moreInfoButton.onClick.AddListener(OnMoreInfoClicked);
        // Subscribed in Start but removed in OnDestroy, so a card destroyed before Start runs
        // never subscribes at all.
        AMCore.Instance.inventoryData.OnHardCurrencyChanged += OnHardCurrencyChanged;
    }

    void OnDestroy() {
        AMCore.Instance.inventoryData.OnHardCurrencyChanged -= this.OnHardCurrencyChanged;
    }

    // Update the shop item when the amount of hard currency changes
    private void OnHardCurrencyChanged(int amount) {
        // Guards event calls that reach a card whose button or item is missing.
        if (buyButton == null || item == null) {
            BRAROZA.Log.DoWarning (BRAROZA.DebugPriority.HIGH, "" + buyButton + " or " + item + " is null; this maybe caused the floating diamond bug and this null check should have prevented this", null as UnityEngine.Object);
            return;
        }
        buyButton.HardCurrencyPrice = item.HardCurrencyPrice;
    }

    // Open the info pop-up
	void OnMoreInfoClicked() {
		photoView.Open(item, titleText.text, item.Description, CreateBuildingPackList());
	}

    // Buy an item
    void OnBuyButtonClicked() {
        AMCore.Instance.store.manager.BuyOrShowPopup(item, delegate {
            string message = string.Format(DictionaryDeserializer.GetText("BuildingPackReceived"), item.Title);
            AMCore.Instance.UI.ShopNotificationView.ShowNotification(message, ShopNotification.Icon.Building);
        });
    }

    // Text for the popup view
    string CreateBuildingPackList() {
        string list = string.Empty;
        // One line per pack entry, for example "2x Terminal", joined by newlines with no trailing
        // newline. An empty pack gives an empty string.
        for(int i = 0; i < item.BuildingPack_List.Length; i++)
        {
            string name = DictionaryDeserializer.GetText("BuildingTitle_" + item.BuildingPack_List[i].info.EntityType);
            list += item.BuildingPack_List[i].amount + "x " + name;
            if (i < item.BuildingPack_List.Length - 1)
                list += "\n";
        }

        return list;
    }

    int CalculatePrice()
    {
        int price = 0;
        foreach(EntityTemplateWrapper wrapper in this.item.BuildingPack_List)
        {
            // Find returns null when no building matches, and the next line would then throw.
            AEStoreItem buildingItem = AMCore.Instance.store.library.Buildings.Find(delegate(AEStoreItem b) {
                return wrapper.info == b.info;
            });
            
            price += buildingItem.SoftCurrencyPrice * wrapper.amount;
        }
        // Integer division happens before rounding if the ratio is an int. For example, with a
        // price of 1000 and a ratio of 100, the result is 10.
        return Mathf.RoundToInt(price / AMCore.Instance.settings.financial.SoftForHardCurrencyRatio);
    }
}
