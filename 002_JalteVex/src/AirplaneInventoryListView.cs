/*
 * Fills the flying-airplane list with one pooled row per airplane and keeps the empty notice, the
 * used/maximum airplane count and each row's culling current. UpdateList rebuilds the rows and
 * then runs Update once; Unity also runs Update every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AirplaneInventoryListView : BaseInventoryListView<AirplaneInventoryListItem, AirplaneWO> {
  [SerializeField]
  private Text noAirplanesText;
  [SerializeField]
  private Text maxAirplanesText;

  public override void UpdateList(IEnumerable<AirplaneWO> items) {
    this.DestroyOldItems();

    foreach (AirplaneWO airplane in items) {
      AirplaneInventoryListItem item = GetItem();
      item.Airplane = airplane;
    }

    this.Update();
  }

  private void Update() {
    this.noAirplanesText.gameObject.SetActive(this.ItemCount <= 0);

    // The cap depends on the current era, so 3 airplanes flying against a cap of 5 shows 3/5.
    int maxAirplanes = GameParameters.MAX_AIRPLANES_FOR_ERA[AMCore.Instance.gameLayerManager.CurrentEra];
    maxAirplanesText.text = string.Format("{0}/{1}", AMCore.Instance.worldData.airplanes.Count, maxAirplanes);

    // Update culling manually for every item
    foreach (AirplaneInventoryListItem item in this.Items) {
      item.UpdateCulling();
    }
  }
}
