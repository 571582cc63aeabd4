/// <summary>
/// Callback that receives a local id string and an integer amount, returning nothing.
/// </summary>
public delegate void SellEvent(string localId, int amount);
