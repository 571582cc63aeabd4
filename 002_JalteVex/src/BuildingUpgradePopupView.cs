/*
 * Popup listing the upgrade buildings of one building, each as a buyable copy of a template item,
 * opened and closed with fade-and-scale animations. Show destroys the previous list, then creates
 * one item per entry in the building's upgradeBuildings, skipping the two terminal gate types. A
 * completed purchase refreshes every item in the popup.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingUpgradePopupView : MonoBehaviour {
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private BuildingShopItem templateItem;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private ShopItemPhotoView itemViewer;
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Transform backgroundTransform;

    /// <summary>
    /// Copies created by Show; DestroyAllItems empties it at the start of every Show, so lists
    /// never accumulate across openings.
    /// </summary>
    private List<BuildingShopItem> items = new List<BuildingShopItem>();

    /// <summary>
    /// Hides the popup and the template, so only the copies created by Show are visible.
    /// </summary>
    void Start() {
        closeButton.onClick.AddListener(OnCloseClicked);
        gameObject.SetActive(false);
        templateItem.gameObject.SetActive(false);
    }

    private void OnCloseClicked() {
        Hide();
    }

    public void Show(AEStoreItem item, AirportEntitySharedInfo building) {
        this.gameObject.SetActive(true);

        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "FastWhoosh");

        // Kills the previous fade and scale tweens so a Hide still in progress cannot finish and
        // deactivate the popup after this Show.
        this.backgroundTransform.localScale = Vector3.zero;
        canvasGroup.alpha = 0f;
        this.canvasGroup.DOKill();
        this.backgroundTransform.DOKill();
        this.canvasGroup.DOFade(1f, 0.18f);
        this.backgroundTransform.DOScale(1f, 0.18f);

        DestroyAllItems();

        // Title is the localized building name followed by the localized upgrades word in lower
        // case.
        titleText.text = DictionaryDeserializer.GetText("BuildingTitle_" + item.Storeid) + " " + DictionaryDeserializer.GetText("BuildingShop_Upgrades").ToLower();

        var _buildings = AMCore.Instance.libraries.storeLibrary.GetStoreItems(AEStoreItemType.Buildings);
        var _sharedInfos = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;

        // A building with a null or empty upgrade list gets a popup showing only the title.
        if(building.upgradeBuildings != null && building.upgradeBuildings.Count > 0) {
            foreach (var addon in building.upgradeBuildings) {
                //Only show main buildings
                if (addon == AirportEntityType.terminalGateOld || addon == AirportEntityType.terminalGateModern)
                    continue;

                var _currentItem = _buildings.Find(i => i.Storeid == addon.ToString());
                var _currentInfo = _sharedInfos.Find(i => i.EntityType == addon);


                // Copies are placed beside the template under its parent, which serves as the list
                // container.
                var _listItem = Instantiate(this.templateItem);
                _listItem.gameObject.SetActive(true);
                _listItem.transform.SetParent(templateItem.transform.parent, false);
                _listItem.CreateItem(_currentItem, _currentInfo);
                _listItem.OnItemClicked += OnItemClicked;
                _listItem.OnItemViewerClicked += OnItemViewerClicked;
                items.Add(_listItem);
            }
        }
    }

    /// <summary>
    /// Only the canvas fade is killed here. Deactivation waits for the 0.15 second scale-down to
    /// complete, and a following Show kills that scale tween so it cannot deactivate the reopened
    /// popup.
    /// </summary>
    public void Hide() {
        DalneRix.Instance.simpleAudioManager.Play(ASFAudioSource.UIMenu, "FastWhoosh");
        this.canvasGroup.DOKill();
        this.canvasGroup.DOFade(0f, 0.15f);
        this.backgroundTransform.DOScale(0f, 0.15f).OnComplete(() => {
            this.gameObject.SetActive(false);
        });
    }

    private void DestroyAllItems() {
        foreach (var item in this.items) {
            Destroy(item.gameObject);
        }
        items.Clear();
    }

    private void UpdateItems() {
        foreach (var item in items) {
            item.UpdateItem();
        }
    }

    /// <summary>
    /// In the purchase callback, adds the price to the current objective's spent credits and
    /// refreshes the buttons of every item in the popup.
    /// </summary>
    void OnItemClicked(AEStoreItem item) {
        AMCore.Instance.store.manager.BuyOrShowPopup(item, delegate {
            AMCore.Instance.UI.ShopNotificationView.ShowNotification(item);
            AMCore.Instance.objectiveManager.getCurrentObjective().CreditsSpend += item.SoftCurrencyPrice;
            UpdateItems();
        });
    }

    void OnItemViewerClicked(AEStoreItem item) {
        if (itemViewer != null) {
            itemViewer.Open(item);
        }
    }
}
