/// <summary>
/// A list of the different types of airports that could be built from modular components
/// </summary>
public enum ModularAirportType
{
    /// <summary>
    /// groundPlane is 0, the value of an unset airport type.
    /// </summary>
    groundPlane,
    farm,
    hill,
    skyScraper
}
