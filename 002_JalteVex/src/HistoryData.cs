/*
 * Holds per-flight records for saving, with every field marked Savable, next to a plain holder for
 * averaged values.
 */
using UnityEngine;
using JalteVex.Garvavik;

//**********************************************//
// DATA
//**********************************************//

[Savable]
public class FlightData
{
    [Savable]
    public int airplaneId;
    [Savable]
    public string airplaneKey;
    [Savable]
    public float departureTime;
    [Savable]
    public string startAirport;
    [Savable]
    public string destinationAirport;
    [Savable]
    public int amountOfPassengers;
    [Savable]
    public int income;
    [Savable]
    public int fuelCost;
    [Savable]
    public int maintenanceCost;
    [Savable]
    public int penaltyCost;
    [Savable]
    public int leavingPassengersCost;
}

/// <summary>
/// Not marked Savable; its float fields can hold fractional averages of the integer flight values,
/// plus an occupancy figure.
/// </summary>
public class AverageFlightData
{
    public float amountOfPassengers;
    public float income;
    public float fuelCost;
    public float maintenanceCost;
    public float penaltyCost;
    public float leavingPassengersCost;
    public float occupancy;
}
