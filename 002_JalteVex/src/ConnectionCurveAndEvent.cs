/// <summary>
/// Curve interpolation kinds, and a delegate that passes a connection's forward and backward data.
/// </summary>
[System.Serializable]
public enum CurveType
{
    bezier,
    cardinal
}

public delegate void ConnectionEvent(ConnectionData connForward, ConnectionData connBackwards);
