/// <summary>
/// Callback that reports a store item type, an item key and an amount for an inventory change.
/// </summary>
public delegate void InventoryChangedEvent(AEStoreItemType type,string Key,int amount);
