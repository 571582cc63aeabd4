using System;

/// <summary>
/// How PassengersController runs its passenger state machine.
/// </summary>
[Serializable]
public enum PassengerStatemachineThreading
{
    singleThread
}
