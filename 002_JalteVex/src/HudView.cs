/*
 * Manages the HUD: it exposes the currency and objective views and shows, hides and animates the
 * stats, airplane inventory and building inventory buttons. Clicking one of those buttons opens
 * the matching window. All three button containers start hidden in Awake and appear only through
 * outside Show calls or layer changes. Listeners and event subscriptions are added in Start and
 * removed in OnDestroy. The Android back button opens a quit confirmation only when no view or
 * popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HudView : MonoBehaviour {
  [SerializeField]
  private CurrencyView currencyView;
  [SerializeField]
  private ObjectiveView objectiveView;
  [SerializeField]
  private Button statsButton;
  [SerializeField]
  private GameObject statsButtonContainer;
  [SerializeField]
  private Button airplaneInventoryButton;
  [SerializeField]
  private GameObject airplaneInventoryButtonContainer;
  [SerializeField]
  private Button buildingInventoryButton;
  [SerializeField]
  private CanvasGroup buttonsCanvasGroup;
  [SerializeField]
  private GameObject buildingInventoryButtonContainer;

  private BasePopup quitGamePopup;

  #region Mono Methods
  private void Awake() {
    // The containers are hidden before Start subscribes to anything, so the buttons appear only
    // when a Show method or a layer change reveals them.
    HideAirplaneInventoryButton();
    HideBuildingInventoryButton();
    HideStatsButton();
  }

  private void Start() {
    statsButton.onClick.AddListener(OnStatsButtonClicked);
    airplaneInventoryButton.onClick.AddListener(OnAirplaneInventoryButtonClicked);
    buildingInventoryButton.onClick.AddListener(OnBuildingInventoryButtonClicked);
    AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackButtonPressed;
    AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnGameLayeredChanged;
  }

  private void OnDestroy() {
    statsButton.onClick.RemoveAllListeners();
    airplaneInventoryButton.onClick.RemoveAllListeners();
    buildingInventoryButton.onClick.RemoveAllListeners();
    AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackButtonPressed;
    AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnGameLayeredChanged;
  }
  #endregion


  #region Private Methods
  private void OnAndroidBackButtonPressed() {
    if (!AMCore.Instance.UI.AreViewsOpen && !AMCore.Instance.UI.PopupContainerView.ArePopupsOpen) {
      // Both callbacks close the popup through the quitGamePopup field, which already holds the
      // created popup by the time either button can be pressed; confirming then quits the
      // application.
      quitGamePopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("QuitAppChoiceWindowMsg", true), DictionaryDeserializer.GetText("QuitButton", true), () => { quitGamePopup.Close(true); Application.Quit(); }, () => { quitGamePopup.Close(true); });
      Popup.Show(quitGamePopup);
    }
  }

  private void OnGameLayeredChanged(GameLayerType currentGameLayer) {
    // Entering the airport layer swaps the airplane inventory button for the building one.
    // Returning to the world hides the building button but does not show the airplane one again.
    if (currentGameLayer == GameLayerType.airport) {
      this.HideAirplaneInventoryButton();
      this.ShowBuildingInventoryButton();
    } else if (currentGameLayer == GameLayerType.world) {
      this.HideBuildingInventoryButton();
    }
  }

  private void OnAirplaneInventoryButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    AMCore.Instance.UI.InventoryView.Show();
  }

  private void OnBuildingInventoryButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    AMCore.Instance.UI.BuildingInventoryView.Show();
  }

  private void OnStatsButtonClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    AMCore.Instance.UI.StatisticsView.Show();
  }
  #endregion


  #region Properties
  public CurrencyView CurrencyView {
    get {
      return this.currencyView;
    }
  }

  public ObjectiveView ObjectiveView {
    get {
      return this.objectiveView;
    }
  }
  #endregion


  #region Public Methods

  public void AnimateStatsButtonIn() {
    statsButtonContainer.SetActive(true);
    // DOKill stops any running move so an in animation and an out animation do not fight over the
    // position.
    statsButtonContainer.transform.DOKill();
    statsButtonContainer.transform.DOMoveY(0.0f, 0.2f);
  }
  public void AnimateStatsButtonOut() {
    statsButtonContainer.transform.DOKill();
    // The container slides to 60% of the screen height over 0.25 seconds and stays active; on a
    // 1000-pixel screen that is y 600.
    statsButtonContainer.transform.DOMoveY((float)Screen.height * 0.6f, 0.25f);
  }

  public void ShowStatsButton() {
    statsButtonContainer.SetActive(true);
  }
  
  public void HideStatsButton() {
    statsButtonContainer.SetActive(false);
  }

  public void ShowAirplaneInventoryButton() {
    airplaneInventoryButtonContainer.SetActive(true);
  }
  
  public void HideAirplaneInventoryButton() {
    airplaneInventoryButtonContainer.SetActive(false);
  }

  public void ShowBuildingInventoryButton() {
    buildingInventoryButtonContainer.SetActive(true);
  }
  
  public void HideBuildingInventoryButton() {
    buildingInventoryButtonContainer.SetActive(false);
  }

  public void EnableStatsButton() {
    statsButton.interactable = true;
  }

  public void DisableStatsButton() {
    statsButton.interactable = false;
  }

  public void EnableInventoryButtonHighlight() {
    // The highlight is the shared material plus one ShaderCustomTime component. Disable clears the
    // material and destroys one such component, so calls should be paired.
    airplaneInventoryButton.targetGraphic.material = AMCore.Instance.UI.ButtonHighlightMaterial;
    airplaneInventoryButton.targetGraphic.gameObject.AddComponent<ShaderCustomTime>();
  }

  public void DisableInventoryButtonHighlight() {
    airplaneInventoryButton.targetGraphic.material = null;
    Destroy(airplaneInventoryButton.targetGraphic.gameObject.GetComponent<ShaderCustomTime>());
  }

  public void ShowButtons() {
    // The group is activated before fading in, since an inactive group would not show the fade.
    this.buttonsCanvasGroup.gameObject.SetActive(true);
    this.buttonsCanvasGroup.DOFade(1.0f, 0.3f);
  }

  public void HideButtons() {
    // Deactivation waits until the 0.3 second fade has finished.
    this.buttonsCanvasGroup.DOFade(0.0f, 0.30f).OnComplete(() => { this.buttonsCanvasGroup.gameObject.SetActive(false); });
  }
  #endregion
}
