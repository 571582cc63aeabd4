using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BRAROZA;

/// <summary>
/// Full-screen shop window for airplanes. It pauses game time while open, builds one card per
/// airplane store item on first show, and shows only the cards of the selected range.
/// </summary>
public class AirplaneShopView : BaseView {

    // Generic

    [HideInInspector]
    public bool Initialized = false;

    // Buttons

    [Header("Buttons")]
    [SerializeField]
    private Color NormalButtonColor;
    [SerializeField]
    private Color SelectedButtonColor;
    [SerializeField]
    private Button ShortRangeButton;
    [SerializeField]
    private Button MediumRangeButton;
    [SerializeField]
    private Button LongRangeButton;
    [SerializeField]
    private Button CloseButton;

    // Other

    [Header("Other")]
    [SerializeField]
    private AirplaneShopItem itemTemplate;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform scrollContent;
    [SerializeField]
    private ShopItemPhotoView itemViewer;
    private CanvasGroup ownCanvasGroup;
    private List<AirplaneShopItem> items;
    private bool enabledBuyButtonHighlights = false;
    /// <summary>
    /// Kept across Show/Hide so a reopened shop returns to the last chosen range. Before any button
    /// is clicked it holds the enum's default value.
    /// </summary>
    private DistanceClassification currentFilter;
    
    // Called when the airplane shop (window) is opened.
    public override void Show()
    {
        base.Show();

        // Pause game.
        GameTime.Pause();

        // Play opening sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "FastWhoosh");

        // Create or alter shop items.
        if (!Initialized) PopulateShop();
        else UpdateShopItems();

        // Redisplay range in case the store is reopened.
        DisplayRange(currentFilter);

        // Stop any running close animation so it cannot fight the opening one or deactivate the shop.
        ownCanvasGroup.DOKill();
        transform.DOKill();

        // Place the shop off screen and make it transparent.
        ownCanvasGroup.alpha = 0f;
        // Shifts right by one screen width from wherever the panel currently is, so the tween
        // below slides it back to x = 0.
        transform.Translate((float) Screen.width, 0f, 0f);

        // Run animation.
        ownCanvasGroup.DOFade(1f, 0.15f);
        // DOMoveX works in world space, so a target of 0 assumes the canvas maps world x 0 to the
        // panel's resting position.
        transform.DOMoveX(0f, 0.35f).SetEase(Ease.OutQuint);

        // Hide objective view, inventory and currency screen.
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
        ((BaseInventoryView)AMCore.Instance.UI.InventoryView).Hide();
        AMCore.Instance.UI.HudView.CurrencyView.Hide();

        // Enable the game object.
        gameObject.SetActive(true);

        // Hide debug cards.
        DalneRix.Instance.debugMaster.ShowOnGUI = false;

        // Method subscriptions.
        AMCore.Instance.UI.OnAndroidBackButtonPressed += Hide;
        // Each Show adds these handlers and Hide removes them. Two Show calls without a Hide would
        // register them twice, and the item list would then refresh twice per event.
        AMCore.Instance.inventoryData.OnSoftCurrencyChanged += OnSoftCurrencyChanged;
        AMCore.Instance.inventoryData.OnHardCurrencyChanged += OnHardCurrencyChanged;
        AMCore.Instance.objectiveManager.OnObjectiveCompleted += OnObjectiveCompleted;
    }

    // Called when the airplane shop (window) is closed.
    public override void Hide()
    {
        base.Hide();

        // Unpause game.
        GameTime.Resume();

        // Play closing sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "FastWhoosh");

        // Show objective view, currency screen and inventory.
        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        AMCore.Instance.UI.HudView.CurrencyView.Show();
        ((BaseInventoryView)AMCore.Instance.UI.InventoryView).Show();
        AMCore.Instance.UI.InventoryView.ShowHangarList();

        // Run animation.
        ownCanvasGroup.DOFade(0f, 0.35f);
        // The object stays active until the slide-out finishes, so IsOpen still returns true while
        // the close animation runs.
        transform.DOMoveX((float) Screen.width, 0.35f).SetEase(Ease.OutQuint).OnComplete(() => gameObject.SetActive(false));
        
        // Show debug cards.
        DalneRix.Instance.debugMaster.ShowOnGUI = true;
        
        // Method unsubscriptions.
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= Hide;
        // Must match the subscriptions in Show one for one, otherwise currency and objective
        // events keep refreshing the cards of a closed shop.
        AMCore.Instance.inventoryData.OnSoftCurrencyChanged -= OnSoftCurrencyChanged;
        AMCore.Instance.inventoryData.OnHardCurrencyChanged -= OnHardCurrencyChanged;
        AMCore.Instance.objectiveManager.OnObjectiveCompleted -= OnObjectiveCompleted;
    }

    // Determines if the airplane shop is open (to block certain events like swiping entities).
    public bool IsOpen() {
        // Uses activeSelf, which Show sets to true and the Hide tween only clears on completion.
        return gameObject.activeSelf;
    }

    // Enables the blinking effect on a button.
    // Called from: TutorialShopFreemiumStep
    public void EnableBuyButtonHighlight() {

        // Set flag.
        enabledBuyButtonHighlights = true;

        // Set material.
        SetMaterialToBuyButtons(AMCore.Instance.UI.ButtonHighlightMaterial);

    }

    // Disables the blinking effect on a button.
    // Called from: TutorialShopFreemiumStep
    public void DisableBuyButtonHighlight() {

        // Set flag.
        enabledBuyButtonHighlights = false;

        // Set material.
        SetMaterialToBuyButtons(null);

    }

    // Unity awake.
    private void Awake()
    {
        // Deactivate shop.
        gameObject.SetActive(false);

        // Deactivate template shop item.
        itemTemplate.gameObject.SetActive(false);

        // Initialize shop item list.
        items = new List<AirplaneShopItem>();

        // Set button listeners.
        CloseButton.onClick.AddListener(OnCloseButton);
        // Each range button also plays the click sound through SetButtonSelected, and so does the
        // DisplayRange call in every Show.
        ShortRangeButton.onClick.AddListener(delegate { DisplayRange(DistanceClassification.shortHaul); });
        MediumRangeButton.onClick.AddListener(delegate { DisplayRange(DistanceClassification.mediumHaul); });
        LongRangeButton.onClick.AddListener(delegate { DisplayRange(DistanceClassification.longHaul); });

        // Obtain CanvasGroup component.
        ownCanvasGroup = GetComponent<CanvasGroup>();
    }

    // Close button clicked.
    private void OnCloseButton()
    {
        // Play button clicked sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "GenericButton");

        // Close airplane shop.
        Hide();
    }

    // Create airplane shop items from store data.
    private void PopulateShop()
    {
        // Obtain planes from store library.
        List<AEStoreItem> planes = AMCore.Instance.libraries.storeLibrary.GetStoreItems(AEStoreItemType.Airplanes);

        // Sort plane list.
        planes.Sort(SortByYearUnlocked);

        // Create shop items.
        foreach (AEStoreItem plane in planes)
        {
            // Planes are already sorted by unlock year here, so the child order under the scroll
            // content follows unlock year.
            AirplaneShopItem newListItem = GetListItem();
            newListItem.CreateItem(plane);
            newListItem.OnItemClicked += OnItemClicked;
            newListItem.OnItemViewerClicked += OnItemViewerClicked;
            // Buy states are set per card as it is created. The highlight material is applied
            // below, only after every card exists.
            newListItem.UpdateBuyButtonState();
        }

        // Color buy button if available.
        if (enabledBuyButtonHighlights) SetMaterialToBuyButtons(AMCore.Instance.UI.ButtonHighlightMaterial);
        else SetMaterialToBuyButtons(null);

        // Update sale item.
        UpdateSaleItem();

        // Set the initialized flag to true.
        Initialized = true;
    }

    // Sets the item that is on sale.
    private void UpdateSaleItem()
    {
        // Clear all sales.
        foreach (AirplaneShopItem item in items)
            item.SetSaleItem(false);

        // Don't set a sale when in tutorial.
        if (AMCore.Instance.tutorialManager.IsInTutorial()) return;

        // Set a sale if non-null.
        AEStoreItem saleItem = AMCore.Instance.store.airplaneSaleManager.GetItemOnSale();
        // The sale item is matched by reference against each card's StoreItem. If the sale manager
        // returns an item that no card holds, no card is marked.
        if (saleItem != null)
        {
            AirplaneShopItem tmp = items.Find(i => i.StoreItem == saleItem);
            if (tmp != null) tmp.SetSaleItem(true);
        }
    }

    // Register any objective completion event to re-check if planes can be bought.
    private void OnObjectiveCompleted(Objective arg0)
    {
        // Event handlers that refresh every card, because affordability and unlock state can
        // change while the shop is open.
        UpdateShopItems();
    }

    // Register any soft currency changed event to re-check if planes can be bought.
    private void OnSoftCurrencyChanged(InventoryData inventory, int amount, ChangeSoftCurrencyType type)
    {
        UpdateShopItems();
    }

    // Register any hard currency changed event to re-check if planes can be bought.
    private void OnHardCurrencyChanged(int amount)
    {
        UpdateShopItems();
    }

    // Checks the buy button interactability for each item and also changes the sale item.
    private void UpdateShopItems() {

        // Update buy button state for each item.
        if(items != null) foreach(AirplaneShopItem item in items)
            item.UpdateBuyButtonState();


        // Set a sale item.
        UpdateSaleItem();

    }

    // Set filter by range and position the scrollbar to top left.
    public void DisplayRange(DistanceClassification range)
    {
        // Set current display filter.
        currentFilter = range;

        // Set selected button graphics.
        SetButtonSelected(range);

        // Filter items by type.
        if(items != null) foreach(AirplaneShopItem item in items)
            item.gameObject.SetActive(item.Range == range);
            
        // Fix scrollbar position.
        scrollRect.normalizedPosition = Vector2.one;
        // Zeroing the velocity stops leftover inertia from scrolling the list away from the top
        // just after a filter change.
        scrollRect.velocity = Vector2.zero;
    }

    // Called when an airplane shop item is clicked.
    private void OnItemClicked(AEStoreItem item, bool isOnSale) {
        // A sale purchase calls Buy directly, with no popup, and records the objective stats right
        // away. The normal path records them only inside the success callback of BuyOrShowPopup.
        if (isOnSale) {
            AMCore.Instance.store.manager.Buy(item);
            AMCore.Instance.UI.ShopNotificationView.ShowNotification(item);
            AMCore.Instance.objectiveManager.getCurrentObjective().planesBought++;
            // Only soft-currency purchases count toward CreditsSpend, and both branches add the
            // listed SoftCurrencyPrice.
            if (!item.OnlyAvailableForHardCurrency) AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend += item.SoftCurrencyPrice;
		} else {
			AMCore.Instance.store.manager.BuyOrShowPopup(item, delegate {
                AMCore.Instance.UI.ShopNotificationView.ShowNotification(item);
                AMCore.Instance.objectiveManager.getCurrentObjective().planesBought++;
                if (!item.OnlyAvailableForHardCurrency) AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend += item.SoftCurrencyPrice;
            });
		}
    }

    // Called when the 'more info' button is clicked on an airplane shop item.
    private void OnItemViewerClicked(AEStoreItem item)
    {
        if (itemViewer != null) itemViewer.Open(item);
    }

    // Get new item.
    private AirplaneShopItem GetListItem()
    {
        AirplaneShopItem newItem = null;

        // Instantiate new item.
        newItem = Instantiate(itemTemplate);
        // Passing false keeps the template's local layout, so the card does not take on world
        // position or scale from the scroll content.
        newItem.transform.SetParent(scrollContent.transform, false);
        items.Add(newItem);

        // Enable the item.
        newItem.gameObject.SetActive(true);

        return newItem;
    }

    // Sorted comparer for airplane shop items.
    public static int SortByYearUnlocked(AEStoreItem a, AEStoreItem b) {
        // Ascending by unlock year. List.Sort is unstable, so planes with the same year may come
        // out in any order.
        return a.YearUnlocked.CompareTo(b.YearUnlocked);
    }

    // Applies the selected button color to a range button and the normal button color to other buttons.
    private void SetButtonSelected(DistanceClassification type) {

        // Play click sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "GenericButton");

        // Deselect other buttons.
        ShortRangeButton.targetGraphic.color  = NormalButtonColor;
        MediumRangeButton.targetGraphic.color = NormalButtonColor;
        // All three buttons are reset before one is colored. An enum value with no case below
        // leaves every button in the normal color.
        LongRangeButton.targetGraphic.color   = NormalButtonColor;

        // Apply coloring to selected button.
        switch (type) {
            case DistanceClassification.shortHaul:
                ShortRangeButton.targetGraphic.color = SelectedButtonColor;
                break;
            case DistanceClassification.mediumHaul:
                MediumRangeButton.targetGraphic.color = SelectedButtonColor;
                break;
            case DistanceClassification.longHaul:
                LongRangeButton.targetGraphic.color = SelectedButtonColor;
                break;
        }
    }

    // Set blinking effect on buy button.
    private void SetMaterialToBuyButtons(UnityEngine.Material material) {
        // Set buy button blink effect.
        foreach (AirplaneShopItem item in items)
        {
            // A null material makes the button fall back to the default UI material, which turns
            // the blink off.
            item.SetBuyButtonMaterial(material);
        }
    }

    /// <summary>
    /// Blink effect on the close button, using the same shared highlight material as the buy
    /// buttons.
    /// </summary>
    public void EnableCloseButtonHighlight() {
        CloseButton.targetGraphic.material = AMCore.Instance.UI.ButtonHighlightMaterial;
    }

    public void DisableCloseButtonHighlight() {
        CloseButton.targetGraphic.material = null;
    }
}
