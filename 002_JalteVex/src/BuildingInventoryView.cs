/*
 * Drives the building inventory panel on top of BaseInventoryView. Opening subscribes to inventory
 * removals, hides the currency view and the airport controls, and rebuilds the list from inventory
 * keys; closing undoes each of these steps. Open shows the panel first, so the list is filled
 * before SelectBuilding searches it, and then either highlights the owned row or falls back to the
 * shop.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;
using Object = UnityEngine.Object;

/// <summary>
/// Inherits from BaseInventoryView for inherited intialization UI elements
/// Shows the building inventory view
/// </summary>
public class BuildingInventoryView : BaseInventoryView
{
	[SerializeField] private BuildingInventoryListView list;

    public void Open(AirportEntitySharedInfo building)
	{
		Show();
		SelectBuilding(building);
	}

	/// <summary>
	/// Called when the inventory opens and closes
	/// </summary>
	protected override void OnOpen()
	{
        
		AMCore.Instance.inventoryData.OnItemRemoved += OnItemRemoved;
		AMCore.Instance.UI.HudView.CurrencyView.Hide();
		AMCore.Instance.UI.AirportInspectorView.HideControls(false);
		UpdateContent();
	}

	protected override void OnClose()
	{
        
		AMCore.Instance.inventoryData.OnItemRemoved -= OnItemRemoved;
		AMCore.Instance.UI.HudView.CurrencyView.Show();
		AMCore.Instance.UI.AirportInspectorView.ShowControls();
		
	}

	private void OnItemRemoved(AEStoreItemType type, string Key, int amount)
	{
		// Removals of the Airplanes type do not affect this list, so they skip the refresh.
		if (type == AEStoreItemType.Airplanes) return;
		UpdateContent();
	}

    // launches shop
	protected override void OnShopButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play (AudioType.SFX,"GenericButton");
        AMCore.Instance.UI.BuildingShopView.Show();
    }
    
    /// <summary>
    /// Retrieves the information from the inventory and updates the list view in the main inventory
    /// </summary>
    private void UpdateContent()
    {
		var BuildingList = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
		var inventoryList = new List<AirportEntitySharedInfo>();
		
		// Inventory holds type names as strings; each is matched against EntityType.ToString(),
		// and First throws if a name has no shared info.
		AMCore.Instance.inventoryData.Buildings.ForEach(s=>inventoryList.Add(BuildingList.First(a=> a.EntityType.ToString() == s)));

		list.UpdateList (inventoryList);
	}
    
    private void SelectBuilding(AirportEntitySharedInfo building)
    {
        var item = list.Items.FirstOrDefault(a => a.Building == building);

        // The building is not owned, so the shop opens with that building selected instead.
        if(item == null){
        
            AMCore.Instance.UI.BuildingShopView.Show();
            AMCore.Instance.UI.BuildingShopView.SelectBuilding(building, true);
		
        }else{
		
            var scrollRect = list.GetComponentInChildren<ScrollRect>();
            var itemPosition = GetNormalizedPositionOfItem(item.GetComponent<RectTransform>());

            item.transform.DOKill(false);
            // Resets any tilt left by a killed punch so the new punch starts upright.
            item.transform.rotation = Quaternion.identity;

            // Scrolls only when the row is more than 0.1 away in normalized position, and then
            // delays the punch by 0.3 s so it plays during the scroll.
            if(Mathf.Abs(itemPosition - scrollRect.verticalNormalizedPosition) > 0.1f) {
                DOTween.To(
                    () => { return scrollRect.verticalNormalizedPosition; },
                    newPosition => { scrollRect.verticalNormalizedPosition = newPosition; },
                    itemPosition,
                    0.5f
                ).SetEase(Ease.OutExpo);

                item.transform.DOPunchRotation(new Vector3(0, 0, 1)*3, 0.5f, 10, 1).SetDelay(0.3f);
            }
            else{
                item.transform.DOPunchRotation(new Vector3(0, 0, 1)*3, 0.5f, 10, 1);
            }
            
        }
	}

	private float GetNormalizedPositionOfItem(RectTransform obj)
	{
	    var scrollRect = list.GetComponentInChildren<ScrollRect>();
	    float value;

		// Adds the row's vertical offset to its sibling fraction, scales by 1000 and inverts. For
		// anchorMin.y 0, y -500 and index 2 of 10 children: 500 + 0.2 = 500.2, divided by 1000
		// gives 0.5002, and 1 - 0.5002 = 0.4998, which is then clamped to 0..1.
		value  = scrollRect.GetComponent<RectTransform>().anchorMin.y - obj.anchoredPosition.y;
		value += (float)obj.transform.GetSiblingIndex()/(float)scrollRect.content.transform.childCount;

		value /= 1000f;
		value = Mathf.Clamp(1 - value, 0f, 1f);

		return value;

	}
}
