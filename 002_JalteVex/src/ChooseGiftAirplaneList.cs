/*
 * The airplane tab's list. UpdateList creates one row per distinct airplane info and gives it the
 * number of entries sharing its Key as the amount. A row's click is forwarded through
 * AirplaneChosen with a texture key built from the store id. The SetCopy methods relabel the rows
 * that already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChooseGiftAirplaneList : BaseInventoryListView<ChooseGiftAirplaneListItem, AirplaneSharedInfo>
{
    public Action<AEStoreItem, string> AirplaneChosen;

    public override void UpdateList(IEnumerable<AirplaneSharedInfo> items)
    {
        DestroyOldItems();

        var processedItems = new List<AirplaneSharedInfo>();

        foreach(var item in items) {

            // Duplicates are skipped by equality, while Amount counts entries by Key. For [A, A,
            // B], this makes rows A with 2 and B with 1.
            if(processedItems.Contains(item))
            {
                continue;
            }

            processedItems.Add(item);

            ChooseGiftAirplaneListItem gift = GetItem();
            gift.Amount = items.Count(i => i.Key == item.Key);
            gift.Airplane = item;
            gift.GiftButtonClicked += OnAirplaneChosen;
        }
    }

    private void OnAirplaneChosen(AEStoreItem airplane)
    {
        // The texture key matches the one the row uses for its own image.
        AirplaneChosen.Invoke(airplane, "Graphic_AirplaneState_" + airplane.Storeid + "_Unlock");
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
