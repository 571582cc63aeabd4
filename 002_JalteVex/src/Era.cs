using System;

/// <summary>
/// Stores the different types of era values. This can also be used as an index
/// </summary>
[Serializable]
public enum Era
{
    /// <summary>
    /// Used as an index, so Pioneers is 0 and Modern is 3.
    /// </summary>
    Pioneers,
    Global,
    Jet,
    Modern,
    /// <summary>
    /// Not a playable era and past the end of the era tables; WeatherManager skips its weather
    /// refresh for it.
    /// </summary>
    Tutorial,
}
