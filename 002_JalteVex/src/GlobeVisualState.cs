/*
 * Globe visibility states, with transition states between disabled and enabled.
 */
using UnityEngine;

public enum GlobeVisualState
{
    disabled,
    transitionIn,
    enabled,
    transitionOut
}
