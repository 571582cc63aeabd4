/// <summary>
/// Callback that receives a list of all IAPObject items at once.
/// </summary>
public delegate void MultipleIapResponse(System.Collections.Generic.List<IAPObject> allItems);
