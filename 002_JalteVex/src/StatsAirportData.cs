/*
 * Plain per-airport stats record holding name and key, used and total gates, waiting passengers,
 * three classification ratings, and integer income, cost and profit amounts.
 */
using UnityEngine;

public class StatsAirportData {
    public string name;
    public string key;
    public int usedGates;
    public int totalGates;
    public int waitingPassengers;
    public LandingCapacityClassification landingCapacity;
    public PopularityClassification popularity;
    public LuxuryClassification luxury;
    public int income;
    public int repairCost;
    public int delayCost;
    public int compensationCost;
    public int profit;
    public int fuelCost;

    public StatsAirportData() {
    }
}
