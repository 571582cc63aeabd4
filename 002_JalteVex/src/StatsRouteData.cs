/*
 * Plain per-route stats record: start and end airports, plane count, occupancy, and integer
 * income, cost and profit amounts.
 */
using UnityEngine;

public class StatsRouteData {
    public string startAirport;
    public string endAirport;
    public int numberOfPlanes;
    public int occupancy;
    public int income;
    public int fuelCost;
    public int repairsCost;
    public int delaysCost;
    public int compensationCost;
    public int profit;

    public StatsRouteData() {
    }
}
