/*
 * Displays one building card in the shop. CreateItem stores the store data and shared building
 * info, then fills the name, unlock year, image and four stat bars, and UpdateItem adds the owned
 * count and price. The buttons are wired once in Awake. Each click forwards StoreDataObject
 * through an Action that the owning view subscribes to, and is ignored when nothing is subscribed.
 * UpdateItem and the click handlers rely on the fields that CreateItem sets, so CreateItem has to
 * run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BRAROZA;

public class BuildingShopItem : MonoBehaviour
{
    /// <summary>
    /// Raised with StoreDataObject when the buy button is clicked; OnClick skips it while it is
    /// null.
    /// </summary>
    public Action<AEStoreItem> OnItemClicked;

    public Action<AEStoreItem> OnExpandItemClicked;
    public Action<AEStoreItem> OnItemViewerClicked;

    [SerializeField]
    private RectTransform cardRect;
    [SerializeField]
    private RectTransform lockedImage;
    [SerializeField]
    private RectTransform expandableIconContainer;
    [SerializeField]
	private Text lockedYearLabel;
	[SerializeField]
	private Text nameText;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private RectTransform amountContainer;

    [SerializeField]
    private RawImage buildingImage;

    [SerializeField]
    private InventoryStatusBarView popularityBar;
    [SerializeField]
    private InventoryStatusBarView maintenanceBar;
    [SerializeField]
    private InventoryStatusBarView capacityBar;
    [SerializeField]
    private InventoryStatusBarView luxuryBar;

    [SerializeField]
    private BuyButton buyButton;
    [SerializeField]
    private Button airplaneViewerButton;
    [SerializeField]
    private Button expandItemButton;
    [SerializeField]
    private BuildingUpgradePopupView buildingUpgradePopup;

    public AEStoreItem StoreDataObject;
    public AirportEntitySharedInfo Building;

    public void CreateItem(AEStoreItem data, AirportEntitySharedInfo sharedInfo)
    {
        StoreDataObject = data;
        Building = sharedInfo;

        nameText.text = DictionaryDeserializer.GetText("BuildingTitle_" + StoreDataObject.Storeid);
        lockedYearLabel.text = StoreDataObject.YearUnlocked.ToString();
        buildingImage.texture = DalneRix.Instance.textureLoader["Graphic_Building_" + StoreDataObject.Storeid];

        // Each stat is divided by a fixed divisor to get the bar value. For example, a
        // PopularitySlotsInc of 3 gives 3 / 6 = 0.5, and any value above its divisor gives more
        // than 1.
        popularityBar.Value = Building.PopularitySlotsInc / 6f;
        maintenanceBar.Value = Building.MaintenancePercentageInc / 30f;
		capacityBar.Value = Building.LandingSlotsInc / 30f;
        luxuryBar.Value = Building.HappinessPercentageInc / 15f;

        // The expand arrow appears only for a main building with at least one upgrade building; a
        // null upgrade list counts as having none.
        bool showArrowButton = sharedInfo.isMainBuilding && (sharedInfo.upgradeBuildings != null && sharedInfo.upgradeBuildings.Count > 0);
        expandableIconContainer.gameObject.SetActive(showArrowButton);

        // The count and price are filled before the card is activated.
        UpdateItem();
        gameObject.SetActive(true);
    }

    void Awake()
    {
        buyButton.OnClick.AddListener(OnClick);
        airplaneViewerButton.onClick.AddListener(OnBuildingViewer);
        expandItemButton.onClick.AddListener(OnExpandItem);
    }

    public void OnExpandItem() {
        // Play button clicked sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "GenericButton");

        if (OnExpandItemClicked != null)
            OnExpandItemClicked(StoreDataObject);
    }

    void OnClick()
    {
        if (OnItemClicked != null)
            OnItemClicked(StoreDataObject);
    }

    void OnBuildingViewer()
    {
        if (OnItemViewerClicked != null)
            OnItemViewerClicked(StoreDataObject);
    }

    public void UpdateItem()
    {
        // The owned count is looked up by the entity type's name in the Buildings category. A
        // count of 0 hides the badge, and a count of 2 shows "2x".
        int amount = AMCore.Instance.inventoryData.GetAmountForKey(Building.EntityType.ToString(), AEStoreItemType.Buildings);
        amountContainer.gameObject.SetActive(amount > 0);
        amountText.text = amount + "x";

        // Only one price is pushed to the buy button: the hard currency price for items sold only
        // for hard currency, otherwise the soft currency price.
        if (StoreDataObject.OnlyAvailableForHardCurrency)
        {
            buyButton.HardCurrencyPrice = StoreDataObject.HardCurrencyPrice;
        }
        else
        {
            buyButton.SoftCurrencyPrice = StoreDataObject.SoftCurrencyPrice;
        }
    }

    /// <summary>
    /// Checks the same currency that UpdateItem shows on the button; a balance equal to the price
    /// counts as enough.
    /// </summary>
    private bool HasEnoughCurrency() {
        if (StoreDataObject.OnlyAvailableForHardCurrency) return AMCore.Instance.inventoryData.HardCurrency >= StoreDataObject.HardCurrencyPrice;
        return AMCore.Instance.inventoryData.SoftCurrency >= StoreDataObject.SoftCurrencyPrice;
    }

    /// <summary>
    /// The building is unlocked when the current objective's year is at least YearUnlocked, or when
    /// the debug UnlockEverything flag is set. With no current objective it stays locked unless
    /// that flag is set. As a side effect, the locked overlay is always hidden for a main building
    /// and otherwise shown only while the building is locked.
    /// </summary>
    private bool Unlocked() {
        bool unlocked = false;

        // This early return leaves the locked overlay untouched.
        if (StoreDataObject == null || AMCore.Instance.objectiveManager == null)
            return unlocked;

        Objective currentObjective = AMCore.Instance.objectiveManager.getCurrentObjective();

        if (currentObjective != null)
        {
            if (currentObjective.year >= StoreDataObject.YearUnlocked)
            {
                unlocked = true;
            }
            else
            {
                unlocked = false;
            }
        }

        if (DalneRix.Instance.debugMaster.UnlockEverything)
        {
            unlocked = true;
        }

        if (Building.isMainBuilding)
        {
            lockedImage.gameObject.SetActive(false);
        }
        else
        {
            lockedImage.gameObject.SetActive(!unlocked);
        }
        return unlocked;
    }
}
