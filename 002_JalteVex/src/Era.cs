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
}
