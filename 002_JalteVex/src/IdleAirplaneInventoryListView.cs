/*
 * Builds the hangar list with one row per distinct airplane model, showing how many times that
 * model appears in the input. It also shows the empty notice each frame while no rows exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class IdleAirplaneInventoryListView : BaseInventoryListView<IdleAirplaneInventoryListItem, AirplaneSharedInfo> {
  [SerializeField]
  private Text noAirplanesText;

  public override void UpdateList(IEnumerable<AirplaneSharedInfo> items) {
    this.DestroyOldItems();

    List<AirplaneSharedInfo> addedList = new List<AirplaneSharedInfo>();

    foreach (AirplaneSharedInfo airplane in items) {
      // Input A, B, A yields two rows, A with 2x and B with 1x, because later copies are skipped
      // after the first.
      if (addedList.Contains(airplane)) {
        continue;
      }

      IdleAirplaneInventoryListItem item = GetItem();
      item.Airplane = airplane;
      item.Amount = items.Count(a => a == airplane);
      addedList.Add(airplane);
    }
  }

  private void Update() {
    this.noAirplanesText.gameObject.SetActive(this.ItemCount <= 0);
  }
}
