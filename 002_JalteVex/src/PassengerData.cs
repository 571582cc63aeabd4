using System;

/// <summary>
/// Delegate for different handlers to come up with a message when PassengerState is changing.
/// </summary>
public delegate void PassengerStateEvent(PassengerWO sender, PassengerState oldState, PassengerState targetState);

/// <summary>
/// List of (observable) passenger states.
/// </summary>
[Serializable]
public enum PassengerState
{
    /// <summary>
    /// Shares many names with AirplaneState but not values: isFlying is 8 here and 5 there.
    /// </summary>
    idle,
    enteringAirport,
    atTerminal,
    atGate,
    inGateQueue,
    isBoarding,
    taxiToRunway,
    isDeparting,
    isFlying,
    inAirQueue,
    isDescending,
    isLanding,
    taxiToDropOff,
    atDropOff,
    atBagageBelts,
    isLeaving
}
