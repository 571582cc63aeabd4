/// <summary>
/// Game layer type.
/// </summary>
public enum GameLayerType
{
    transition,
    world,
    airport
}

/// <summary>
/// Game layer Transition. Indicates in each point of the transition (sequence) the camera is.
/// </summary>
public enum GameLayerTransitionState
{
    /// <summary>
    /// idle is 0; the steps that follow are listed world to airport and back.
    /// </summary>
    idle,
    exitWorld,
    enterAirport,
    exitAirport,
    enterWorld,
    transitionPoint
}

/// <summary>
/// Game layer transition type.
/// </summary>
public delegate void GameLayerEvent(GameLayerType currentGameLayer);
