/*
 * Serializable package kinds: building packs, soft currency or hard currency.
 */
using System;

[Serializable]
public enum PackageType
{
    BuildingPack,
    SoftCurrency,
    HardCurrency
}
