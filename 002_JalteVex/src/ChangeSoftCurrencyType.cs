/// <summary>
/// Reasons for a change of the soft currency.
/// </summary>
public enum ChangeSoftCurrencyType
{
    /// <summary>
    /// generic is 0, the value of a reason that was never set.
    /// </summary>
    generic,
    tickets,
    reward,
    fuel,
    maintenance,
    fuelPenalty,
    happinessPenalty,
    initial
}
