using System;

/// <summary>
/// good is 0, the value of a new airport (AirportWO.Dispose resets it to good, as it resets its other enums to
/// their first values); none is an airport without weather; unknown marks "no exception set".
/// The names are used in audio and dictionary keys ("ATC_" + name, "Weather_" + name).
/// </summary>
[Serializable]
public enum WeatherCondition
{
    good,
    rain,
    snow,
    fog,
    none,
    unknown
}
