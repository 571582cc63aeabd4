/// <summary>
/// Callback that carries the inventory, an amount, and the reason for the soft currency change.
/// </summary>
public delegate void InventoryEvent(InventoryData inventory, int amount, ChangeSoftCurrencyType type);
