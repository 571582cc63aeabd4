/*
 * Serializable camera modes, including entering, exiting and switching airports.
 */
using System;

[Serializable]
public enum CameraMode
{
    DEFAULT,
    TRANSITION,
    PLACEMENT,
    LOOKAT,
    ENTER_AIRPORT,
    EXIT_AIRPORT,
    SWITCH_AIRPORT
};
