/// <summary>
/// Callback for hard currency events that carries an integer amount.
/// </summary>
public delegate void HardCurrencyEvent(int amount);
