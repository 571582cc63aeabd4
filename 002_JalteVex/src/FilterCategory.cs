/*
 * Serializable filter categories; none is the zero default.
 */
using System;

[Serializable]
public enum FilterCategory
{
    none,
    luxury,
    maintenance,
    moneyMaker,
    popularity,
    runwayExtended,
    runway,
    happiness
}
