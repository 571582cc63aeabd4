/*
 * Declares an event delegate whose sender is a Unity MonoBehaviour.
 */
using UnityEngine;

public delegate void GRPEvent(MonoBehaviour sender);
