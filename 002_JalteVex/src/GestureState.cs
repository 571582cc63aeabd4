/// <summary>
/// Serializable touch gesture states, with READY as the zero default.
/// </summary>
[System.Serializable]
public enum GestureState
{
    READY, 
    TAP, 
    DRAG, 
    ZOOM, 
    ROTATE,
    DOUBLE_TAP,
    LONG_PRESS
}
