/// <summary>
/// The transaction is null when the call failed.
/// </summary>
public delegate void TransactionHandler(bool succesfull, TradeTransaction transaction);
