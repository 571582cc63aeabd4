/*
 * Builds and runs a sliding shop panel that lists main buildings by era. From it the player can
 * buy them, open a photo viewer or an upgrade popup, or switch to a packs tab. On the first Show
 * the item list is instantiated once from the store library, sorted by unlock year; later shows
 * and every currency or objective change only refresh the existing items. DisplayEra filters the
 * items by era and drives the locked overlay, while SelectBuilding switches era if needed and
 * tweens the scroll view to an item. Show and Hide must be paired, since Show subscribes Hide to
 * the Android back button and Hide removes it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class BuildingShopView : BaseView {
    private enum Tab { Pioneer, Global, Jet, Modern, Packs}

    private bool Initialized = false; // For identifying if this screen has been loaded before so we don't add the Shop Building on each open

    #region SHOP SETTING BUTTONS
    [Header("Buttons")]
    [SerializeField]
    Color NormalButtonColor;
    [SerializeField]
    Color SelectedButtonColor;

    [SerializeField]
    Button PioneerButton;
    [SerializeField]
    Button GlobalButton;
    [SerializeField]
    Button JetButton;
    [SerializeField]
    Button ModernButton;
    [SerializeField]
    Button PacksButton;
    [SerializeField]
    Button CloseButton;
    #endregion

    #region OTHER
    [Header("Other")]
    [SerializeField]
    GameObject erasContent;
    [SerializeField]
    GameObject packsContent;
    [SerializeField]
    BuildingShopPackTab buildingPacksTab;

    [SerializeField]
    BuildingShopItem itemTemplate;
    [SerializeField]
    ScrollRect scrollRect;
    [SerializeField]
    GridLayoutGroup contentGrid;
    [SerializeField]
    RectTransform scrollContent;
    [SerializeField]
    private ShopItemPhotoView itemViewer;
    [SerializeField]
    private BuildingUpgradePopupView buildingUpgradePopup;
    #endregion

    private CanvasGroup ownCanvasGroup;
    /// <summary>
    /// Filled only by PopulateShop through GetListItem and never cleared; it stays null until the
    /// first Show, which is why UpdateShopItems and DisplayEra check it before iterating.
    /// </summary>
    private List<BuildingShopItem> items;
    /// <summary>
    /// Era shown on the eras tab; it starts at the enum's default value and is reapplied on every
    /// Show, so reopening returns to the last viewed era.
    /// </summary>
    private Era currentFilter;

    #region LOCKED
    [SerializeField]
    RectTransform lockedContainer;
    [SerializeField]
    Text lockedLabel;
    #endregion

    /// <summary>
    /// Number of items in the current era, counted by DisplayEra; GetNormalizedPositionOfItem
    /// divides it by the grid's column count to get the number of rows.
    /// </summary>
    int activeChildCount;

    private bool isOpen;
    public bool IsOpen {
        get {
            return isOpen;
        }
    }

    public override void Show() {
        base.Show();

        AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep>() {
                new BuildingShopUpgradeStep()
            });

        isOpen = true;

        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "FastWhoosh");

        // The list is built only once, because rebuilding would instantiate a second copy of every
        // item under the scroll content.
        if (!Initialized) {
            PopulateShop();
        } else {
            UpdateShopItems();
        }

        DisplayEra(currentFilter);	//Always reload current filter

        // Killing running tweens first stops a Hide still in progress from finishing its slide and
        // deactivating the panel after it reappears. The panel is then shifted one screen width to
        // the right and slid back to x = 0 while it fades in.
        ownCanvasGroup.DOKill();
        transform.DOKill();
        ownCanvasGroup.alpha = 0f;
        transform.Translate(Screen.width, 0f, 0f);
        ownCanvasGroup.DOFade(1f, 0.15f);
        transform.DOMoveX(0f, 0.35f, false).SetEase(Ease.OutQuad);

        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);

        AMCore.Instance.UI.BuildingInventoryView.Hide();
        AMCore.Instance.UI.HudView.CurrencyView.Hide();

        gameObject.SetActive(true);

        DalneRix.Instance.debugMaster.ShowOnGUI = false;

        // Paired with the removal in Hide; each Show adds one subscription, so Hide must run
        // before the next Show.
        AMCore.Instance.UI.OnAndroidBackButtonPressed += Hide;
    }

    public override void Hide() {
        base.Hide();

        isOpen = false;

        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "FastWhoosh");

        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        AMCore.Instance.UI.HudView.CurrencyView.Show();
        AMCore.Instance.UI.BuildingInventoryView.Show();

        ownCanvasGroup.DOFade(0f, 0.35f);
        // The object is deactivated only when the slide-out ends, so the panel stays visible for
        // the whole 0.35 second animation.
        transform.DOMoveX((float) Screen.width, 0.35f, false).SetEase(Ease.OutQuad).OnComplete(() => {
            gameObject.SetActive(false);
        });

        DalneRix.Instance.debugMaster.ShowOnGUI = true;

        AMCore.Instance.UI.OnAndroidBackButtonPressed -= Hide;
    }

    /// <summary>
    /// Starts hidden and hides the template, so only instantiated copies are shown. Store and
    /// objective events are subscribed here for the view's whole life, so item buttons stay current
    /// even while the shop is closed.
    /// </summary>
    void Awake() {
        gameObject.SetActive(false);
        itemTemplate.gameObject.SetActive(false);
        CloseButton.onClick.AddListener(OnCloseButton);
        PioneerButton.onClick.AddListener(delegate() {
            DisplayEra(Era.Pioneers);
        });
        GlobalButton.onClick.AddListener(delegate () {
            DisplayEra(Era.Global);
        });
        JetButton.onClick.AddListener(delegate () {
            DisplayEra(Era.Jet);
        });
        ModernButton.onClick.AddListener(delegate () {
            DisplayEra(Era.Modern);
        });
        PacksButton.onClick.AddListener(delegate () {
            DisplayPacks();
        });

        ownCanvasGroup = GetComponent<CanvasGroup>();

        AMCore.Instance.inventoryData.OnSoftCurrencyChanged += OnSoftCurrencyChanged;
        AMCore.Instance.inventoryData.OnHardCurrencyChanged += OnHardCurrencyChanged;

        AMCore.Instance.objectiveManager.OnObjectiveCompleted += OnObjectiveCompleted;
    }

    void OnCloseButton() {
        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "GenericButton");
        Hide();
    }

    void OnObjectiveCompleted(Objective arg0) {
        UpdateShopItems();
    }

    void OnSoftCurrencyChanged(InventoryData inventory, int amount, ChangeSoftCurrencyType type) {
        UpdateShopItems();
    }

    void OnHardCurrencyChanged(int amount) {
        UpdateShopItems();
    }

    //Update if player can buy the item & show the right buttons etc
    void UpdateShopItems() {
        if (this.items == null)
            return;
        foreach (var item in this.items) {
            item.UpdateItem();
        }
    }

    /// <summary>
    /// Instantiates one list item per main building, in ascending unlock year, and wires its click,
    /// viewer and expand events to this view. Store items whose shared info is not marked as a main
    /// building are skipped. Shared info is matched by comparing the entity type's name with the
    /// store id.
    /// </summary>
    void PopulateShop() {
        this.items = new List<BuildingShopItem>();

        var _buildings = AMCore.Instance.libraries.storeLibrary.GetStoreItems(AEStoreItemType.Buildings);
        _buildings.Sort(SortByYearUnlocked);
        var _sharedInfos = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;

        var mainBuildingIndex = -1;

        foreach (var item in _buildings) {
            var info = _sharedInfos.Find(i => i.EntityType.ToString() == item.Storeid);
            if (!info.isMainBuilding)
                continue;

            mainBuildingIndex++;

            var listItem = GetListItem();
            listItem.OnItemClicked += OnItemClicked;
            listItem.OnItemViewerClicked += OnItemViewerClicked;
            listItem.OnExpandItemClicked += OnExpandItemClicked;
            listItem.CreateItem(item, info);
            
        }

        Initialized = true;
    }

    /// <summary>
    /// Shows only the items of the given era. Items were created in ascending unlock year, so
    /// unlockYear ends as the year of the last matching item, which is the latest in that era; for
    /// example, Jet items unlocking in 1950 and 1960 give 1960. The locked overlay shows when the
    /// current objective's year is below that year, unless the debug unlock-everything flag is set.
    /// With no current objective, the overlay keeps its previous state.
    /// </summary>
    public void DisplayEra(Era era) {
        erasContent.SetActive(true);
        packsContent.SetActive(false);

        currentFilter = era;

        SetSelectedTabButton(EraToTab(era));

        int unlockYear = 0;

        activeChildCount = 0;

        if(this.items != null) {
            foreach (var item in this.items) {
                item.gameObject.SetActive(item.Building.EraClass == era);

                if (item.Building.EraClass == era) {
                    unlockYear = item.StoreDataObject.YearUnlocked;
                    activeChildCount++;
                }
            }
        }

        var objective = AMCore.Instance.objectiveManager.getCurrentObjective();
        if(objective != null) {
            var canShow = (objective.year >= unlockYear);

            if (DalneRix.Instance.debugMaster.UnlockEverything) {
                canShow = true;
            }

            lockedContainer.gameObject.SetActive(!canShow);
        }

        lockedLabel.text = unlockYear.ToString();

        // Normalized (1, 1) is the top-left of a ScrollRect, so the list jumps to the top; zeroing
        // the velocity stops leftover inertia from moving it again.
        scrollRect.normalizedPosition = Vector2.one;
        scrollRect.velocity = Vector2.zero;

        UpdateShopItems();
    }

    /// <summary>
    /// Swaps the eras content for the packs content without touching currentFilter, so the next
    /// Show returns to the last viewed era.
    /// </summary>
    void DisplayPacks() {
        AMCore.Instance.tutorialManager.ShowTutorialOnce(new List<ITutorialStep>() {
                new BuildingShopPackStep()
            });

        erasContent.SetActive(false);
        packsContent.SetActive(true);
        SetSelectedTabButton(Tab.Packs);
    }

    /// <summary>
    /// In the callback given to BuyOrShowPopup, shows the purchase notification and adds the item's
    /// soft currency price to the current objective's spent credits, if an objective exists.
    /// </summary>
    void OnItemClicked(AEStoreItem item) {
        AMCore.Instance.store.manager.BuyOrShowPopup(item, delegate {
            AMCore.Instance.UI.ShopNotificationView.ShowNotification(item);
            var objective = AMCore.Instance.objectiveManager.getCurrentObjective();
            if (objective != null)
                objective.CreditsSpend += item.SoftCurrencyPrice;
        });
    }

    /// <summary>
    /// Every item whose store data matches is scrolled to without animation and opens the upgrade
    /// popup with its building info.
    /// </summary>
    void OnExpandItemClicked(AEStoreItem item) {
        foreach (BuildingShopItem buildingItem in this.items) {
            if (buildingItem.StoreDataObject == item) {
                SelectBuilding(buildingItem.Building, false);
                buildingUpgradePopup.Show(item, buildingItem.Building);
            }
        }
    }

    void OnItemViewerClicked(AEStoreItem item) {
        if (itemViewer != null) {
            itemViewer.Open(item);
        }
    }

    #region UITILS
    /// <summary>
    /// Ascending comparer on YearUnlocked for List.Sort; for example, an item unlocked in 1930
    /// sorts before one unlocked in 1950.
    /// </summary>
    public static int SortByYearUnlocked(AEStoreItem a, AEStoreItem b) {
        return a.YearUnlocked.CompareTo(b.YearUnlocked);
    }

    /// <summary>
    /// Instantiates the template under the scroll content, keeping its local layout values, and
    /// registers the copy in items, which all later filtering and refreshing iterate.
    /// </summary>
    private BuildingShopItem GetListItem() {
        BuildingShopItem listItem = null;

        listItem = Instantiate(itemTemplate);
        listItem.transform.SetParent(scrollContent.transform, false);
        items.Add(listItem);
        listItem.gameObject.SetActive(true);
        return listItem;
    }

    /// <summary>
    /// Resets all five tab buttons to the normal colour, then marks the chosen one. It also plays
    /// the button sound, so Show and era switches from SelectBuilding play it too.
    /// </summary>
    void SetSelectedTabButton(Tab type) {
        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "GenericButton");

        PioneerButton.targetGraphic.color = NormalButtonColor;
        GlobalButton.targetGraphic.color = NormalButtonColor;
        JetButton.targetGraphic.color = NormalButtonColor;
        ModernButton.targetGraphic.color = NormalButtonColor;
        PacksButton.targetGraphic.color = NormalButtonColor;

        switch (type) {
            case Tab.Pioneer: PioneerButton.targetGraphic.color = SelectedButtonColor; break;
            case Tab.Global: GlobalButton.targetGraphic.color = SelectedButtonColor; break;
            case Tab.Jet: JetButton.targetGraphic.color = SelectedButtonColor; break;
            case Tab.Modern: ModernButton.targetGraphic.color = SelectedButtonColor; break;
            case Tab.Packs: PacksButton.targetGraphic.color = SelectedButtonColor; break;
        }
    }
    #endregion

    public void SelectBuilding(AirportEntitySharedInfo airportEntitySharedInfo, bool doAnimation) {
        SelectBuilding(airportEntitySharedInfo, doAnimation, false);
    }

    public void SelectBuilding(AirportEntitySharedInfo airportEntitySharedInfo, bool doAnimation, bool expand) {
        var item = items.Find(i => i.Building == airportEntitySharedInfo);
        SelectBuilding(item, doAnimation, expand);
    }

    /// <summary>
    /// Switches to the building's era first, so the item is active and activeChildCount is correct
    /// before its scroll position is computed. Rotation is reset after killing its tweens, so an
    /// interrupted punch does not leave the item tilted. The scroll is tweened only when the target
    /// is more than 0.1 away in normalized units. Otherwise only the punch plays, without the 0.3
    /// second delay that otherwise gives the scroll time to move.
    /// </summary>
    private void SelectBuilding(BuildingShopItem building, bool doAnimation, bool expand) {
        if(building.Building.EraClass != currentFilter) {
            DisplayEra(building.Building.EraClass);
        }

        RectTransform itemRectTransform = building.GetComponent<RectTransform>();
        float normalizedPosition = GetNormalizedPositionOfItem(itemRectTransform);

        building.transform.DOKill();
        building.transform.rotation = Quaternion.identity;

        if (expand) {
            StartCoroutine(ExpandBuildingDelayed(building));
        }

        //Only go to the position if the distance is big enough
        if (Mathf.Abs(normalizedPosition - scrollRect.verticalNormalizedPosition) > 0.1f) {
            DOTween.To(
                () => scrollRect.verticalNormalizedPosition, //current value of tween
                (newPosition) => { scrollRect.verticalNormalizedPosition = newPosition; }, //set new value
                normalizedPosition, 0.5f)
            .SetEase(Ease.OutQuint);

            if (doAnimation)
                building.transform.DOPunchRotation(new Vector3(0f, 0f, 1f) * 3f, 0.5f).SetDelay(0.3f);
        } else {
            //Dont animate scroll, just the icon
            if (doAnimation)
                building.transform.DOPunchRotation(new Vector3(0f, 0f, 1f) * 3f, 0.5f);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds before expanding; the coroutine runs on this view, so it stops if the
    /// view's object is deactivated first.
    /// </summary>
    private IEnumerator ExpandBuildingDelayed(BuildingShopItem building) {
        yield return new WaitForSeconds(0.1f);
        building.OnExpandItem();
    }

    /// <summary>
    /// Gets the normalized position of the item within the content
    /// </summary>
    private float GetNormalizedPositionOfItem(RectTransform item) {
        // Example: anchorMin.y is 1, the item's anchoredPosition.y is -250, its sibling index is 7
        // in a 3-column grid, and there are 12 active items. That gives 1 + 250 = 251, row 7 / 3 +
        // 1 = 3 and 12 / 3 = 4 rows, so 251 + 0.75 = 251.75. Dividing by 1000 gives 0.25175, and 1
        // minus that is about 0.748.
        var normalizedPosition = 0f;
        //We start at y=1, see vertivalNormalizedPosition docs
        normalizedPosition = scrollRect.GetComponent<RectTransform>().anchorMin.y;

        //Calculate the (0,0) position of the labels indexed grid cell and add it
        normalizedPosition = normalizedPosition - item.anchoredPosition.y;
        // Both divisions here are integer divisions, so partial rows are dropped; for example, 7 /
        // 3 is 2 and 10 items / 3 give 3 rows.
        var index = item.transform.GetSiblingIndex() / this.contentGrid.constraintCount;	//Row nr
        index++; //Add one, since top row is nr 0

        var maxRows = activeChildCount / this.contentGrid.constraintCount;
        normalizedPosition += (float) index / (float) maxRows;

        //Amplitude...: usefull when some stuff are in different absolute coordinate space
        normalizedPosition /= 1000f;

        //When it's off screen it will be correct, but it will be off screen, so keep it within [0,1]
        normalizedPosition = Mathf.Clamp01(1f - normalizedPosition);
        return normalizedPosition;
    }

    /// <summary>
    /// Maps an era to its tab button; any era other than the four listed falls back to the Pioneer
    /// tab.
    /// </summary>
    Tab EraToTab(Era era) {
        switch (era) {
            case Era.Pioneers: return Tab.Pioneer;
            case Era.Global: return Tab.Global;
            case Era.Jet: return Tab.Jet;
            case Era.Modern: return Tab.Modern;
        }

        return Tab.Pioneer;
    }
}
