using System;

/// <summary>
/// none is 0, the value of an airport without weather; unknown marks "no exception set".
/// The names are used in audio and dictionary keys ("ATC_" + name, "Weather_" + name).
/// </summary>
[Serializable]
public enum WeatherCondition
{
    none,
    good,
    rain,
    snow,
    fog,
    unknown
}
