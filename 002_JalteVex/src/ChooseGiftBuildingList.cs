/*
 * The building tab's list. UpdateList creates one row per distinct building info and sets its
 * amount to the number of entries with the same FullName. A row's click is forwarded through
 * BuildingChosen with a texture key built from the store id. The SetCopy methods relabel the rows
 * that already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChooseGiftBuildingList : BaseInventoryListView<ChooseGiftBuildingListItem, AirportEntitySharedInfo>
{
    public Action<AEStoreItem, string> BuildingChosen;

    public override void UpdateList(IEnumerable<AirportEntitySharedInfo> items)
    {
        DestroyOldItems();

        var processedItems = new List<AirportEntitySharedInfo>();

        foreach(var item in items) {

            // Duplicates are skipped by equality, while Amount counts entries by FullName. For [X,
            // X, Y], this makes rows X with 2 and Y with 1.
            if(processedItems.Contains(item)) 
            {
                continue;
            }

            processedItems.Add(item);

            var gift = GetItem();
            gift.Amount = items.Count(i => i.FullName == item.FullName);
            gift.Building = item;
            gift.GiftButtonClicked += OnBuildingChosen;
        }
    }

    private void OnBuildingChosen(AEStoreItem building)
    {
        // The texture key matches the one the building row uses for its image.
        BuildingChosen.Invoke(building, "Graphic_Building_" + building.Storeid);
    }

    public void SetCopyForRequesting()
    {
        foreach(var item in Items) {
            item.SetCopyForRequesting();
        }
    }

    public void SetCopyForGifting()
    {
        foreach(var item in Items) {
            item.SetCopyForGifting();
        }
    }
}
