/*
 * Serializable store item categories and the kinds of visual a store item can use.
 */
using UnityEngine;
using System;

[Serializable]
public enum AEStoreItemType
{
    Miscellaneous,
    Airplanes,
    Airports,
    Buildings,
    Template,
    Gift,
    Rows
}

[Serializable]
public enum AEStoreVisualType
{
    None,
    Texture,
    GameObject
}
