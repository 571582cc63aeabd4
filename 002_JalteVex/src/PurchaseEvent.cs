/// <summary>
/// Receives the local store id and the IAP object it was bought as (null for a local purchase).
/// </summary>
public delegate void PurchaseEvent(string localId, IAPObject iap);
