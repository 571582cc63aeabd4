/*
 * Plain per-airplane stats record: identity, starting airport, a route as strings, and integer
 * occupancy, income, cost and profit figures.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsAirplanesData {
    public int planeId;
    public string planeName;
    public string startAirport;
    public List<string> route;
    public int occupancy;
    public int income;
    public int fuelCost;
    public int repairsCost;
    public int delaysCost;
    public int profit;

    public StatsAirplanesData() {
    }
}
