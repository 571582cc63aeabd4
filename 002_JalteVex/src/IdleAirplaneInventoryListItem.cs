/*
 * Shows one airplane model in the hangar list with how many are owned, its range and speed class
 * bars, its capacity and picture, and Use and Sell buttons. Use opens the route wizard for the
 * model if the era's airplane cap leaves room; otherwise it shows a warning popup. Sell opens an
 * amount popup for the model's store item and sells the chosen number through the store manager.
 * The owning view switches sell availability and the Use button highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class IdleAirplaneInventoryListItem : MonoBehaviour {
  [SerializeField]
  private Text nameText;
  [SerializeField]
  private Text amountText;
  [SerializeField]
  private Button useButton;
  [SerializeField]
  private Button sellButton;
  [SerializeField]
  private InventoryStatusBarView rangeBar;
  [SerializeField]
  private InventoryStatusBarView speedBar;
  [SerializeField]
  private RawImage airplaneImage;
  [SerializeField]
  private Text totalPassengersText;

  BasePopup popup;
  SellAmountPopup amountPopup;

  private AirplaneSharedInfo airplane;
  private int amount;

  public AirplaneSharedInfo Airplane {
    get {
      return this.airplane;
    } 
    set {
      this.airplane = value;
      this.nameText.text = DictionaryDeserializer.GetText("AirplaneName_" + this.airplane.Key, true);
      // Range and speed classes index the bar sprites directly and are clamped to the sprites
      // available.
      this.rangeBar.Index = (int)this.airplane.RangeClass;
      this.speedBar.Index = (int)this.airplane.SpeedClassification;
      this.totalPassengersText.text = this.airplane.Capacity.ToString();
      // The picture comes from the store entry whose info is this same shared-info object, looked
      // up by that entry's store id.
      AEStoreItem item = AMCore.Instance.store.library.Airplanes.Find((AEStoreItem a) => a.info == this.airplane);
      this.airplaneImage.texture = DalneRix.Instance.textureLoader["Graphic_AirplaneState_" + item.Storeid + "_Unlock"];
    }
  }

  public int Amount {
    set {
      this.amount = value;
      // An amount of three shows 3x.
      this.amountText.text = this.amount.ToString() + "x";
    }
  }

  public void EnableSellButton() {
    this.sellButton.interactable = true;
  }

  public void DisableSellButton() {
    this.sellButton.interactable = false;
  }

  #region MonoBehaviour Methods
  private void Start() {
    this.useButton.onClick.AddListener(OnUseButtonClicked);
    this.sellButton.onClick.AddListener(OnSellButtonClicked);
  }

  private void OnUseButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);

    int maxAirplanes = GameParameters.MAX_AIRPLANES_FOR_ERA[AMCore.Instance.gameLayerManager.CurrentEra];
    // Placing an airplane needs the flying count below the cap: with a cap of 5, four flying
    // airplanes allow one more and five do not.
    bool canPlaceAirplane = maxAirplanes > AMCore.Instance.worldData.airplanes.Count;

    if (canPlaceAirplane) {
      // The inventory window closes before the route wizard opens for this model.
      AMCore.Instance.UI.InventoryView.Hide();
      AMCore.Instance.UI.RouteWizardView.Show(this.airplane);
    } else {
      // The popup's only callback closes it through the popup field, which is set by the time the
      // button can be clicked.
      popup = WarningConfirmActionPopup.Create("Back", "Can not use anymore airplanes", () => {popup.Close(true);}, null);
      Popup.Show(popup);
    }
  }

  private void OnSellButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);

    AEStoreItem storeItem = AMCore.Instance.store.library.Airplanes.Find((AEStoreItem a) => a.info == this.airplane);

    // The popup calls back with the chosen amount or on cancel, and both paths close it through
    // amountPopup.
    amountPopup = SellAmountPopup.Create(storeItem, OnPopupSellButtonClicked, OnPopupCancelButtonClicked);
    Popup.Show(amountPopup);
  }

  private void OnPopupCancelButtonClicked() {
    this.amountPopup.Close(true);
  }

  private void OnPopupSellButtonClicked(int sellAmount) {
    this.amountPopup.Close(true);

    AMCore.Instance.store.manager.Sell(this.airplane.Key, sellAmount);

    // The check uses the amount last assigned through Amount.
    if (amount == 0) {
      this.gameObject.SetActive(false);
    }
  }
  
  public void EnableUseButtonHighlight() {
    useButton.targetGraphic.material = AMCore.Instance.UI.ButtonHighlightMaterial;
    useButton.targetGraphic.gameObject.AddComponent<ShaderCustomTime>();
  }
  
  public void DisableUseButtonHighlight() {
    useButton.targetGraphic.material = null;
    Destroy(useButton.targetGraphic.gameObject.GetComponent<ShaderCustomTime>());
  }
  #endregion
}
