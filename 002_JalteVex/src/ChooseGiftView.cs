/*
 * A two-tab panel for picking an airplane or a building to gift or request. Open hides the
 * settings window and fills both lists. In request mode, the lists hold every airplane and
 * building in the store library. In gift mode, they hold the shared-info entries matching the
 * player's inventory keys, so repeated keys become row amounts. It then sets the matching copy and
 * selects the airplane tab. A choice in either list is forwarded to the callback given to Open,
 * and the panel does not close itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChooseGiftView : MonoBehaviour
{
    [SerializeField]
    private Text headerText;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button airplaneTabButton;

    [SerializeField]
    private Button buildingTabButton;

    [SerializeField]
    private ChooseGiftAirplaneList airplaneList;

    [SerializeField]
    private ChooseGiftBuildingList buildingList;

    [SerializeField]
    private Color activeTabColor;

    [SerializeField]
    private Color deactiveTabColor;

    [SerializeField]
    private Text noAirplanesText;

    [SerializeField]
    private Text noBuildingsText;

    /// <summary>
    /// Set by Open and invoked without a null check, so Open must run before any row is clicked.
    /// </summary>
    private Action<AEStoreItem, string> giftChosenCallback;


    private void Start()
    {
        gameObject.SetActive(false);
        closeButton.onClick.AddListener(OnCloseClicked);
        airplaneTabButton.onClick.AddListener(OnAirplaneTabButtonClicked);
        buildingTabButton.onClick.AddListener(OnBuildingTabButtonClicked);

        // Both lists report through the same handler, passing the item and its texture path.
        airplaneList.AirplaneChosen += OnGiftChosen;
        buildingList.BuildingChosen += OnGiftChosen;
    }

    private void OnGiftChosen(AEStoreItem item, string texturePath)
    {
        giftChosenCallback.Invoke(item, texturePath);
    }

    private void OnCloseClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        Close();
    }

    private void OnAirplaneTabButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        SelectAirplaneTab();
    }

    private void OnBuildingTabButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        SelectBuildingTab();
    }

    public void Open(string friendID, Action<AEStoreItem, string> giftChosenCallback, bool isRequestingGift)
    {
        AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(false);
        gameObject.SetActive(true);

        this.giftChosenCallback = giftChosenCallback;
        if(isRequestingGift) {
            // Cast throws if any store info is not of the list's type.
            airplaneList.UpdateList(AMCore.Instance.store.library.Airplanes.Select(x => x.info).Cast<AirplaneSharedInfo>());
            buildingList.UpdateList(AMCore.Instance.store.library.Buildings.Select(x => x.info).Cast<AirportEntitySharedInfo>());
            headerText.text = DictionaryDeserializer.GetText("Settings_Gift_ChooseRequestTitle", true);
            // Must follow UpdateList, because the copy is applied only to rows that already exist.
            airplaneList.SetCopyForRequesting();
            buildingList.SetCopyForRequesting();
        } else {
            
            // Each inventory key maps to the first shared-info entry with that Key, and a key with
            // no match makes First throw. Two identical keys add the same object twice, so the
            // list shows one row with amount 2.
            var airplanes = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo;
            var inventoryAirplanes = new List<AirplaneSharedInfo>();
            foreach(var inventoryKey in AMCore.Instance.inventoryData.Airplanes) {
                inventoryAirplanes.Add(airplanes.First(a => a.Key == inventoryKey));
            }
            airplaneList.UpdateList(inventoryAirplanes);

            var sharedInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
            var inventoryAirportEntities = new List<AirportEntitySharedInfo>();
            foreach(var inventoryKey in AMCore.Instance.inventoryData.Buildings) {
                // Building inventory keys are compared with the string form of each entry's
                // EntityType.
                inventoryAirportEntities.Add(sharedInfo.First(a => a.EntityType.ToString() == inventoryKey));
            }
            buildingList.UpdateList(inventoryAirportEntities);

            headerText.text = DictionaryDeserializer.GetText("Settings_Gift_ChooseGiftTitle", true);

            airplaneList.SetCopyForGifting();
            buildingList.SetCopyForGifting();
        }
        // Both modes start on the airplane tab, which also updates the empty-list texts.
        SelectAirplaneTab();
    }

    public void Close()
    {
        AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(true);
        gameObject.SetActive(false);
    }

    private void SelectAirplaneTab()
    {
        airplaneList.gameObject.SetActive(true);
        buildingList.gameObject.SetActive(false);
        // The tab colours are set on the Image component of each tab button.
        airplaneTabButton.GetComponent<Image>().color = activeTabColor;
        buildingTabButton.GetComponent<Image>().color = deactiveTabColor;
        // The empty text is shown only when this tab's list has zero rows, and the other tab's
        // empty text is always hidden.
        noAirplanesText.gameObject.SetActive(airplaneList.ItemCount == 0);
        noBuildingsText.gameObject.SetActive(false);
    }

    private void SelectBuildingTab()
    {
        airplaneList.gameObject.SetActive(false);
        buildingList.gameObject.SetActive(true);
        noAirplanesText.gameObject.SetActive(false);
        noBuildingsText.gameObject.SetActive(buildingList.ItemCount == 0);
        airplaneTabButton.GetComponent<Image>().color = deactiveTabColor;
        buildingTabButton.GetComponent<Image>().color = activeTabColor;
    }
}
