/*
 * Shows one flying airplane as a row in the inventory list: its name, signed profit, passenger
 * load, location and state, and its health and icing bars. Assigning Airplane moves the row's
 * state-change subscription to the new airplane and redraws at once. Every later state change
 * redraws again through UpdateValues. Clicking the row selects the airplane in the world and moves
 * the view to it, while the owning list calls UpdateCulling so rows far outside the visible range
 * hide their children.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(Button))]
public class AirplaneInventoryListItem : MonoBehaviour {
  [SerializeField]
  private Text nameText;
  [SerializeField]
  private Text profitText;
  [SerializeField]
  private Image profitBackgroundImage;
  [SerializeField]
  private Text passengerText;
  [SerializeField]
  private Text statusText;
  [SerializeField]
  private InventoryStatusBarView happinessStatus;
  [SerializeField]
  private InventoryStatusBarView icingStatus;
  [SerializeField]
  private InventoryStatusBarView maintainanceStatus;
  [SerializeField]
  private Color positiveProfitColor;
  [SerializeField]
  private Color negativeProfitColor;

  private AirplaneWO airplane;
  private bool isCulled = false;

  public AirplaneWO Airplane {
    get {
      return this.airplane;
    } 
    set {
      // Unsubscribing from the previous airplane keeps a pooled row that is reused for another
      // airplane from redrawing on the old airplane's state changes.
      if (this.airplane != null) {
        this.airplane.OnStateChanged -= OnAirplaneStateChanged;
      }

      this.airplane = value;
      this.nameText.text = DictionaryDeserializer.GetText("AirplaneName_" + this.airplane.Key, true);

      this.airplane.OnStateChanged += OnAirplaneStateChanged;

      this.UpdateValues();
    }
  }

  #region MonoBehaviour Methods
  private void Start() {
    this.GetComponent<Button>().onClick.AddListener(OnItemClicked);
    this.isCulled = false;
 }

  public void UpdateCulling() {
    Vector3 pos = this.transform.position;
    // A row whose world y is at or above 1900, or at or below -900, counts as off screen; anything
    // between those values is shown.
    if (pos.y >= 1900 || this.transform.position.y <= -900) {
      Cull();
    } else {
      Uncull();
    }
  }

  /// <summary>
  /// Only the children are deactivated, so the row's own GameObject stays active and the list pool
  /// does not treat the row as free.
  /// </summary>
  private void Cull() {
    if (this.isCulled)
      return;

    this.isCulled = true;

    foreach (Transform child in this.transform) {
      child.gameObject.SetActive(false);
    }
  }

  private void Uncull() {
    if (!this.isCulled)
      return;

    this.isCulled = false;

    foreach (Transform child in this.transform) {
      child.gameObject.SetActive(true);
    }
  }

  private void OnItemClicked() {
    DalneRix.Instance.simpleAudioManager.Play((int)SimpleAudioCategory.sfx, "GenericButton", 1, false, 0, 1, false);
    AMCore.Instance.worldInputManager.SelectAndGotoAirplane(this.airplane, true, true);
  }

  #endregion

  private void UpdateValues() {
    // With no profit text assigned, the row unsubscribes through OnDestroy and draws nothing.
    if (this.profitText == null) {
      this.OnDestroy();
      return;
    }
    
    // First throws if the shared-info library has no entry with this airplane's key.
    AirplaneSharedInfo airplaneInfo = AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.First(a => { return a.Key == this.airplane.Key; });

    int profit = StatsHelper.GetAirplaneData(airplane, AEStatsEnum.PROFIT).profit;
    int passengerCount = 0;

    // Passengers are summed by unit size, so groups of 2 and 3 in a 10-seat airplane show 5/10.
    foreach (PassengerWO passenger in this.airplane.airplanePassengers) {
      passengerCount += passenger.UnitSize;
    }
    
    this.profitText.text = this.FormatProfit(profit);
    this.passengerText.text = string.Format("{0}/{1}", passengerCount, airplaneInfo.Capacity);
    this.statusText.text = (this.airplane.CurrentAirportKey + " - " + DictionaryDeserializer.GetText("AirplaneState_" + airplane.State.ToString(), true)).ToUpper();

    // Health 100 gives 0.5, and the bar clamps anything outside 0..1.
    this.maintainanceStatus.Value = this.airplane.Health / 200.0f;
    // The value is inverted so an airplane with no ice shows a full bar.
    this.icingStatus.Value = 1.0f - this.airplane.AmountOfIce;

    this.profitBackgroundImage.color = profit < 0 ? this.negativeProfitColor : this.positiveProfitColor;
  }

  private void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState) {
    this.UpdateValues();
  }

  /// <summary>
  /// Zero is treated as a gain: 0 shows +0, 25 shows +25, and -25 stays -25.
  /// </summary>
  private string FormatProfit(int profit) {
    if (profit >= 0)
      return "+" + profit.ToString();
    return profit.ToString();
  }

  private void OnDestroy() {
    if (this.airplane != null && this.airplane.OnStateChanged != null)
      this.airplane.OnStateChanged -= OnAirplaneStateChanged;
  }
}
