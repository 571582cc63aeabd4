/*
 * Hosts the airplane inventory window, which has two tabs: flying airplanes and hangar airplanes.
 * Opening it subscribes to inventory removals and hides the HUD currency, and closing reverses
 * both. UpdateContent rebuilds both lists from world data and inventory keys. It runs when the
 * window opens, when an airplane leaves the inventory, and whenever Update sees the flying count
 * change. The sell-enabled and use-highlight flags outlive each rebuild and are reapplied to the
 * freshly assigned hangar rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class AirplaneInventoryView : BaseInventoryView {
  [SerializeField]
  private AirplaneInventoryListView airplanesList;
  [SerializeField]
  private IdleAirplaneInventoryListView idleList;
  [SerializeField]
  private Button airplaneTabButton;
  [SerializeField]
  private Button idleTabButton;
  [SerializeField]
  private Text idleTabButtonText;

  /// <summary>
  /// Holds whichever list is shown; SwitchList deactivates it before activating the new one.
  /// </summary>
  private BaseInventoryListView selectedList;
  /// <summary>
  /// Holds the flying count seen at the last rebuild, which Update compares against.
  /// </summary>
  private int cachedAmountOfFlyingAirplanes;
  private bool disableSellButton;
  private bool highlightUseButton;

  protected override void Start() {
    base.Start();
    this.airplaneTabButton.onClick.AddListener(OnAirplaneTabButtonClicked);
    this.idleTabButton.onClick.AddListener(OnIdleTabButtonClicked);

    // Marking the hangar list as selected first means SwitchList passes its equality check, hides
    // the hangar list and shows the flying list with matching tab colours.
    this.selectedList = this.idleList;
    this.SwitchList(this.airplanesList);
  }

  #region Private Methods
  protected override void OnOpen() {
    AMCore.Instance.inventoryData.OnItemRemoved += OnItemRemoved;
    AMCore.Instance.UI.HudView.CurrencyView.Hide();
    this.UpdateContent();
  }

  protected override void OnClose() {
    AMCore.Instance.inventoryData.OnItemRemoved -= OnItemRemoved;
    AMCore.Instance.UI.HudView.CurrencyView.Show();
  }

  public void ShowFlyingList() {
    this.SwitchList(this.airplanesList);
  }

  public void ShowHangarList() {
    this.SwitchList(this.idleList);
  }
  
  public void SwitchList(BaseInventoryListView newList) {
    // Switching to the list already shown does nothing, so tab colours and activation are not
    // reapplied.
    if (newList == this.selectedList) {
      return;
    }

    // The active tab gets full white and the other is dimmed to 70% grey.
    if (newList == this.airplanesList) {
      this.airplaneTabButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
      this.idleTabButton.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
    } else {
      this.airplaneTabButton.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
      this.idleTabButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    this.selectedList.gameObject.SetActive(false);
    newList.gameObject.SetActive(true);
    this.selectedList = newList;
  }

  public void EnableSellButtons() {
    foreach (IdleAirplaneInventoryListItem item in this.idleList.Items) {
      item.EnableSellButton();
    }

    // The flag is remembered so UpdateContent can reapply it to rows assigned by later rebuilds.
    this.disableSellButton = false;
  }

  public void DisableSellButtons() {
    foreach (IdleAirplaneInventoryListItem item in this.idleList.Items) {
      item.DisableSellButton();
    }

    this.disableSellButton = true;
  }

  public void EnableBuyButtonHighLight() {
    // Each call adds another ShaderCustomTime component, while Disable destroys one, so Enable and
    // Disable calls are expected to alternate.
    shopButton.targetGraphic.material = AMCore.Instance.UI.ButtonHighlightMaterial;
    shopButton.targetGraphic.gameObject.AddComponent<ShaderCustomTime>();
  }
  
  public void DisableBuyButtonHighLight() {
    shopButton.targetGraphic.material = null;
    Destroy(shopButton.targetGraphic.gameObject.GetComponent<ShaderCustomTime>());
  }

  public void EnableUseButtonHighLight() {
    foreach (IdleAirplaneInventoryListItem item in this.idleList.Items) {
      item.EnableUseButtonHighlight();
    }

    this.highlightUseButton = true;
  }
  
  public void DisableUseButtonHighLight() {
    foreach (IdleAirplaneInventoryListItem item in this.idleList.Items) {
      item.DisableUseButtonHighlight();
    }

    this.highlightUseButton = false;
  }
  #endregion

  #region Private
  private void OnIdleTabButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    this.SwitchList(this.idleList);
  }

  private void OnAirplaneTabButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    this.SwitchList(this.airplanesList);
  }

  /// <summary>
  /// Only airplane removals trigger a rebuild; other item types are ignored.
  /// </summary>
  private void OnItemRemoved(AEStoreItemType type, string Key, int amount) {
    if (type == AEStoreItemType.Airplanes) {
      UpdateContent();
    }
  }

  protected override void OnShopButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    AMCore.Instance.UI.AirplaneShopView.Show();
  }

  private void UpdateContent() {
    this.cachedAmountOfFlyingAirplanes = AMCore.Instance.worldData.airplanes.Count;

    List<AirplaneSharedInfo> allAirplanes = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo;
    List<AirplaneSharedInfo> inventoryAirplanes = new List<AirplaneSharedInfo>();
    string inventoryKey;

    // A key that appears twice in the inventory adds the same shared-info entry twice, and the
    // hangar list turns that into one row with amount 2. First throws if a key has no shared info.
    foreach (string airplaneKey in AMCore.Instance.inventoryData.Airplanes) {
      // The lambda reads inventoryKey, which is assigned on each pass before First runs, so it
      // matches the current key.
      inventoryKey = airplaneKey;      
      inventoryAirplanes.Add(allAirplanes.First(a => { return a.Key == inventoryKey; }));
    }

    this.airplanesList.UpdateList(AMCore.Instance.worldData.airplanes);
    this.idleList.UpdateList(inventoryAirplanes);
    
    // With three hangar airplanes, the tab shows the localised hangar label followed by (3); with
    // none, the count is left off.
    if (inventoryAirplanes.Count > 0) {
      this.idleTabButtonText.text = string.Format("{0} ({1})", DictionaryDeserializer.GetText("AirplaneInventory_Hangar", true), inventoryAirplanes.Count.ToString());
    } else {
      this.idleTabButtonText.text = DictionaryDeserializer.GetText("AirplaneInventory_Hangar", true);
    }

    // Rebuilt rows come from the pool with whatever button state they last had, so the remembered
    // flags are applied again.
    if (disableSellButton) {
      DisableSellButtons();
    } else {
      EnableSellButtons();
    }

    if (highlightUseButton) {
      EnableUseButtonHighLight();
    } else {
      DisableUseButtonHighLight();
    }
  }
  #endregion

  private void Update() {
    // Refresh when the number of flying airplanes has changed
    if (this.cachedAmountOfFlyingAirplanes != AMCore.Instance.worldData.airplanes.Count) {
      this.UpdateContent();
    }
  }
}
