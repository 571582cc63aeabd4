/*
 * Turns the social trading manager's trade transactions into store items. GetStoreItems copies the
 * transaction list and looks up each transaction's storeKey in the store library. It wraps each
 * item found in an AEGiftItem that carries the transaction. It then titles the item with localized
 * "request from" or "gift from" text naming the sender. StoreGiftInfo groups per-gift data such as
 * the item key, amount, thumbnail, recipient and sending state.
 */
using UnityEngine;
using System.Collections.Generic;
using BRAROZA;

public class StoreGiftInfo
{
    public string itemKey;
    public int amount;
    public Texture2D thumb;
    public int friendIndex;
    public GiftSendingState sendingState;
    public string friendName;
    public string friendID;
}

public class StoreGiftHelper
{
    public static List<AEStoreItem> GetStoreItems()
    {
        List<AEStoreItem> giftList = new List<AEStoreItem>();
        List<TradeTransaction> transactionList = new List<TradeTransaction>();

        List<TradeTransaction> transactions = DalneRix.Instance.socialNetworkingManager.socialTradingManager.Transactions();

        transactionList.AddRange(transactions);

        for (int i = 0; i < transactionList.Count; i++)
        {
            TradeTransaction trans = transactionList[i];

            // A null entry means the key is unknown; that transaction is logged and skipped, so
            // the result can be shorter than the transaction list.
            AEStoreItem data = AMCore.Instance.libraries.storeLibrary[trans.storeKey];
            if (data == null)
            {
                Log.DoWarning(DebugPriority.Medium, "Trying to get gift with name: " + trans.storeKey);
                continue;
            }
            AEStoreItem item = new AEGiftItem(data);
            (item as AEGiftItem).transaction = trans;
            // The Friend variable fills the sender's user name into the localized template.
            DictionaryTextVariable[] vars = new DictionaryTextVariable[] { new DictionaryTextVariable("Friend", trans.fromUserName) };
            if (trans.isRequest)
                item.Title = DictionaryDeserializer.GetDynamicText("RequestFrom", vars);
            else
                item.Title = DictionaryDeserializer.GetDynamicText("GiftFrom", vars);

            giftList.Add(item);
        }

        return giftList;
    }



}
