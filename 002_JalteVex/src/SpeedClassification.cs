using System;

/// <summary>
/// Slowest to fastest; used as an index (AirplaneStateSettings.cruisingSpeedClassifications) and
/// as a bar count.
/// </summary>
[Serializable]
public enum SpeedClassification
{
    snail,
    turtle,
    rabbit,
    ram,
    cheetah
}
