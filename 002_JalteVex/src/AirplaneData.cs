/*
 * Declares airplane event delegates and the serializable enums for an airplane's life-cycle
 * states, the reasons it waits in the air queue, its boarding priority, and graded ratings for
 * distance, health, gate activity, gate happiness and landing capacity.
 */
using UnityEngine;
using System;

public delegate void GenericAirplaneEvent(AirplaneWO sender, float data);

public delegate void AirplaneStateEvent(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState);

[Serializable]
public enum AirplaneState
{
    idle,
    taxiToGate,
    atGate,
    taxiToRunway,
    isDeparting,
    isFlying,
    inAirQueue,
    isDescending,
    isLanding,
    taxiToDropOff,
    atDropOff,
    taxiToMaintenance,
    atMaintenance,
    taxiToDeicing,
    atDeicing,
    /// <summary>
    /// This member holds value 15 so that gotoDiversionAirport keeps 16; because Unity serializes
    /// enums by number, removing or moving a member shifts stored states.
    /// </summary>
    unused,
    gotoDiversionAirport
}

[Serializable]
public enum AirplaneInAirQueueReason
{
    none,
    notEnoughCapacity,
    ranwaysOccupied,
    needsReinforcedRunway,
	needsReinforcedRunwayLong
}

[Serializable]
public enum AirplaneBordingPriority
{
    fixedTime,
    maxCapacity
}

[Serializable]
public enum DistanceClassification
{
    shortHaul,
    mediumHaul,
    longHaul
}

[Serializable]
public enum HealthClassification
{
    broke,
    poor,
    normal,
    fresh,
    flawless
}

[Serializable]
public enum GateActivityClassification
{
    empty,
    few,
    normal,
    crowded
}

[Serializable]
public enum GateHappinessClassification
{
    angry,
    unhappy,
    normal
}

[Serializable]
public enum LandingCapacityClassification
{
    shortage,
    scarcity,
    even,
    abundant,
    excess
}
