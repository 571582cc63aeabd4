/// <summary>
/// Callback that receives, as an array, the product IDs of purchases that failed.
/// </summary>
public delegate void FailedPurchasesEvent(string[] productIDs);
