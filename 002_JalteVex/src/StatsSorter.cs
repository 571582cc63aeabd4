/*
 * Sorts the rows of the airplane, airport and route stats tables in place by a column header
 * string. Each public Handle method maps a header to one private method that calls List.Sort with
 * an ascending CompareTo on a single field. It then reverses the whole list when asked, which
 * turns ascending into descending. A header the switch does not know leaves the list in its
 * incoming order, though the reverse still applies. The StatsHelper coroutines call these after
 * building each list and before passing it to the callback. List.Sort is unstable, so rows with
 * equal keys may swap places between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds no state and every member is static, so the coroutines call it without an instance.
/// </summary>
public class StatsSorter
{
    /// <summary>
    /// Orders planes by their first destination only, so planes starting at the same airport keep
    /// no set order among themselves. A plane with no destinations has startAirport set to an empty
    /// string by StatsHelper, and the empty string sorts ahead of every other key.
    /// </summary>
    static void SortOnRoute(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate(StatsAirplanesData x, StatsAirplanesData y) { return x.startAirport.CompareTo(y.startAirport); });
    }
    /// <summary>
    /// Occupancy is stored as a rounded whole percent, so 62.4 and 61.6 percent both become 62 and
    /// compare as equal.
    /// </summary>
    static void SortOnOccupancy(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.occupancy.CompareTo(y.occupancy); });
    }
    static void SortOnIncome(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.income.CompareTo(y.income); });
    }
    /// <summary>
    /// Cost fields are stored negated, so ascending order puts the biggest cost first: a fuel cost
    /// of -300 sorts before -50. The repair and delay sorts below behave the same way.
    /// </summary>
    static void SortOnFuel(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.fuelCost.CompareTo(y.fuelCost); });
    }
    static void SortOnRepair(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.repairsCost.CompareTo(y.repairsCost); });
    }
    static void SortOnDelays(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.delaysCost.CompareTo(y.delaysCost); });
    }
    /// <summary>
    /// Profit is income plus the negated costs, so the ascending sort starts with the least
    /// profitable or most loss-making plane.
    /// </summary>
    static void SortOnProfit(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.profit.CompareTo(y.profit); });
    }
    /// <summary>
    /// Sorts on the localized plane name, and string.CompareTo compares by the current culture, so
    /// the order can differ between languages.
    /// </summary>
    static void SortOnAlphabet(ref List<StatsAirplanesData> airplanesData)
    {
        airplanesData.Sort(delegate (StatsAirplanesData x, StatsAirplanesData y) { return x.planeName.CompareTo(y.planeName); });
    }
    /// <summary>
    /// Ranks airports by gates in use only; two airports with the same used count but different
    /// totals have no set order.
    /// </summary>
    static void SortOnUsedGates(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.usedGates.CompareTo(y.usedGates); });
    }

    static void SortOnTotalGates(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.totalGates.CompareTo(y.totalGates); });
    }

    /// <summary>
    /// Waiting passengers are read from current airport state, not averaged from flight history
    /// like the money columns.
    /// </summary>
    static void SortOnPassengers(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.waitingPassengers.CompareTo(y.waitingPassengers); });
    }

    static void SortOnCapacity(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.landingCapacity.CompareTo(y.landingCapacity); });
    }

    static void SortOnPopularity(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.popularity.CompareTo(y.popularity); });
    }

    static void SortOnLuxury(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.luxury.CompareTo(y.luxury); });
    }
    static void SortOnIncome(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.income.CompareTo(y.income); });
    }
    /// <summary>
    /// Airport repair, fuel, delay and compensation costs are negated like the airplane ones, so
    /// each of these sorts lists the largest cost first.
    /// </summary>
    static void SortOnRepair(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.repairCost.CompareTo(y.repairCost); });
    }


    static void SortOnFuel(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.fuelCost.CompareTo(y.fuelCost); });
    }

    static void SortOnDelays(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.delayCost.CompareTo(y.delayCost); });
    }

    static void SortOnCompensation(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.compensationCost.CompareTo(y.compensationCost); });
    }

    static void SortOnProfit(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.profit.CompareTo(y.profit); });
    }
    /// <summary>
    /// Airport rows sort on their key, not on the full name stored in name, so the visible names
    /// may not read alphabetically.
    /// </summary>
    static void SortOnAlphabet(ref List<StatsAirportData> airportsData)
    {
        airportsData.Sort(delegate (StatsAirportData x, StatsAirportData y) { return x.key.CompareTo(y.key); });
    }
    /// <summary>
    /// The plane count per route comes from the symmetric dictionary in StatsHelper, where a plane
    /// flying A to B also counts for B to A, so both directions of a route carry the same count.
    /// </summary>
    static void SortOnPlanes(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.numberOfPlanes.CompareTo(y.numberOfPlanes); });
    }
    static void SortOnOccupancy(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.occupancy.CompareTo(y.occupancy); });
    }
    static void SortOnIncome(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.income.CompareTo(y.income); });
    }
    static void SortOnFuel(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.fuelCost.CompareTo(y.fuelCost); });
    }
    static void SortOnRepairs(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.repairsCost.CompareTo(y.repairsCost); });
    }
    static void SortOnDelays(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.delaysCost.CompareTo(y.delaysCost); });
    }
    static void SortOnCompensation(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.compensationCost.CompareTo(y.compensationCost); });
    }
    static void SortOnProfit(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.profit.CompareTo(y.profit); });
    }
    /// <summary>
    /// Route rows are ordered by start airport alone; routes leaving the same airport keep no set
    /// order regardless of their destination.
    /// </summary>
    static void SortOnAlphabet(ref List<StatsRouteData> routesData)
    {
        routesData.Sort(delegate (StatsRouteData x, StatsRouteData y) { return x.startAirport.CompareTo(y.startAirport); });
    }
    /// <summary>
    /// Sorts route rows by the given header; header strings must match the case labels exactly,
    /// since a string switch compares ordinally and is case sensitive.
    /// </summary>
    public static void HandleRouteSorting(string statsHeader, ref List<StatsRouteData> routesData, bool reverse)
    {
        // No default case: an unmatched header skips sorting and only the reverse step runs.
        switch (statsHeader)
        {
            case "Planes":
                SortOnPlanes(ref routesData);
                break;
            case "Occupancy":
                SortOnOccupancy(ref routesData);
                break;
            case "Income":
                SortOnIncome(ref routesData);
                break;
            case "Fuel":
                SortOnFuel(ref routesData);
                break;
            case "Repairs":
                SortOnRepairs(ref routesData);
                break;
            case "Delays":
                SortOnDelays(ref routesData);
                break;
            case "Compensation":
                SortOnCompensation(ref routesData);
                break;
            case "Profit":
                SortOnProfit(ref routesData);
                break;
            case "Connection":
                SortOnAlphabet(ref routesData);
                break;
        }

        // Reversing after an ascending sort gives descending order, and it flips rows with equal
        // keys as well.
        if (reverse)
        {
            routesData.Reverse();
        }
    }
    /// <summary>
    /// Sorts airplane rows by header; StatsHelper passes Type by default, which sorts by plane
    /// name.
    /// </summary>
    public static void HandleAirplaneSorting(string statsHeader, ref List<StatsAirplanesData> airplanesData, bool reverse)
    {
        switch (statsHeader)
        {
            // The airplane "Connection" header sorts by start airport, as the route one does.
            case "Connection":
                SortOnRoute(ref airplanesData);
                break;
            case "Occupancy":
                SortOnOccupancy(ref airplanesData);
                break;
            case "Income":
                SortOnIncome(ref airplanesData);
                break;
            case "Fuel":
                SortOnFuel(ref airplanesData);
                break;
            case "Repairs":
                SortOnRepair(ref airplanesData);
                break;
            case "Delays":
                SortOnDelays(ref airplanesData);
                break;
            case "Profit":
                SortOnProfit(ref airplanesData);
                break;
            // Type sorts by the localized name built from the plane's key.
            case "Type":
                SortOnAlphabet(ref airplanesData);
                break;
        }

        if (reverse)
        {
            airplanesData.Reverse();
        }
    }
    /// <summary>
    /// Sorts owned-airport rows by header, with Airport as the StatsHelper default; unmatched
    /// headers leave the incoming order.
    /// </summary>
    public static void HandleAirportSorting(string statsHeader, ref List<StatsAirportData> airportsData, bool reverse)
    {
        switch (statsHeader)
        {
            case "Gates":
                SortOnUsedGates(ref airportsData);
                break;
            case "Passengers":
                SortOnPassengers(ref airportsData);
                break;
            case "Capacity":
                SortOnCapacity(ref airportsData);
                break;
            case "Popularity":
                SortOnPopularity(ref airportsData);
                break;
            case "Luxury":
                SortOnLuxury(ref airportsData);
                break;
            case "Income":
                SortOnIncome(ref airportsData);
                break;
            case "Repairs":
                SortOnRepair(ref airportsData);
                break;
            case "Fuel":
                SortOnFuel(ref airportsData);
                break;
            case "Delays":
                SortOnDelays(ref airportsData);
                break;
            case "Compensation":
                SortOnCompensation(ref airportsData);
                break;
            case "Profit":
                SortOnProfit(ref airportsData);
                break;
            case "Airport":
                SortOnAlphabet(ref airportsData);
                break;
        }

        if (reverse)
        {
            airportsData.Reverse();
        }
    }
}
