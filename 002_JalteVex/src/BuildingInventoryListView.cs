/*
 * Rebuilds the building inventory list with one row per distinct building and its owned count,
 * using a separate template for buildings that depend on another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the list showing in inventory
/// </summary>
public class BuildingInventoryListView : BaseInventoryListView<BuildingInventoryListItem, AirportEntitySharedInfo> 
{
    [SerializeField] private BuildingInventoryListItem upgradeTemplateItem;
    [SerializeField] private Text noBuildingsText;

	private void Start()
	{
		upgradeTemplateItem.gameObject.SetActive (false);
	}
    
    public override void UpdateList(IEnumerable<AirportEntitySharedInfo> items)
    {
		DestroyOldItems();
		
		var uniqueBuildings = new List<AirportEntitySharedInfo> ();
		
		foreach (AirportEntitySharedInfo building in items) {
			// Duplicates are skipped by equality, while the count comes from matching EntityType;
			// for input A, A, B the list gets two rows, and A shows 2x.
			if (uniqueBuildings.Contains (building))
                continue;

            BuildingInventoryListItem item = null;
            
            if (!building.isMainBuilding && building.dependencies.Count > 0) {
                item = CreateUpgradeItem();
            }else{
                item = GetItem();    
            }

			item.Building = building;

            item.Amount = items.Count (b => b.EntityType == building.EntityType);

			uniqueBuildings.Add (building);
		}
    }

    private BuildingInventoryListItem CreateUpgradeItem()
    {
        BuildingInventoryListItem clone = Object.Instantiate<BuildingInventoryListItem>(upgradeTemplateItem);
        // Parented under the template's parent with its local layout kept, so the clone sits in
        // the same list.
        clone.transform.SetParent(upgradeTemplateItem.transform.parent, false);
        clone.gameObject.SetActive(true);
        AddItem(clone);
        return clone;
    }

	private void Update ()
	{
		// Checked every frame so the empty message shows whenever no rows exist.
		noBuildingsText.gameObject.SetActive (ItemCount <= 0);
	}
}
