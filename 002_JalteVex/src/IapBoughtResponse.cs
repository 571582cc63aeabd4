/// <summary>
/// Callback for a bought in-app item that receives its StoreTransactionData.
/// </summary>
public delegate void IapBoughtResponse(StoreTransactionData transactionData);
