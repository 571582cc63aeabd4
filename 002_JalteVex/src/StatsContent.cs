/*
 * Holds the column layout for the three stats tabs: a static constructor builds one StatsData list
 * each for route, fleet and airport, and GetStatsDataByStatsTab hands out the matching list. The
 * string constants name the column headers, and the lists repeat those same texts as literals.
 * Each column has a title, picture path, x position, alignment, width and field type, with x
 * positions rising left to right within each tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsContent {
    /// <summary>
    /// Header names for the stats columns; ROUTE and CONNECTION hold the same text, so either
    /// matches the same header.
    /// </summary>
    public const string TYPE = "Type";
    public const string CONNECTION = "Connection";
    public const string AIRPORT = "Airport";
    public const string PLANES = "Planes";
    public const string OCCUPANCY = "Occupancy";
    public const string INCOME = "Income";
    public const string FUEL = "Fuel";
    public const string REPAIRS = "Repairs";
    public const string DELAYS = "Delays";
    public const string COMPENSATION = "Compensation";
    public const string PROFIT = "Profit";
    public const string ROUTE = "Connection";
    public const string GATES = "Gates";
    public const string PASSENGERS = "Passengers";
    public const string CAPACITY = "Capacity";
    public const string POPULARITY = "Popularity";
    public const string LUXURY = "Luxury";

    #region Route
    /// <summary>
    /// Shared by every caller; built once in the static constructor.
    /// </summary>
    private static List<StatsData> route;
    #endregion

    #region Fleet
    private static List<StatsData> fleet;
    #endregion

    #region Airport
    private static List<StatsData> airport;
    #endregion

    /// <summary>
    /// Runs once before the first use of the class. No column passes the income argument, so every
    /// income flag is false. The airport tab gets Bar and Stars field types for capacity, luxury
    /// and popularity, while the route and fleet tabs use only Text and Money.
    /// </summary>
    static StatsContent() {
        route = new List<StatsData> {
            new StatsData("Connection", "stats_connection", 25, TextAnchor.MiddleLeft, 100, StatisticsListField.Type.Text),
            new StatsData("Planes", "stats_airplanes", 125, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Text),
            new StatsData("Occupancy", "stats_seats", 200, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Text),
            new StatsData("Income", "stats_income", 300, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Fuel", "stats_fuel", 400, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Repairs", "stats_repair", 475, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Delays", "stats_delay", 550, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Compensation", "stats_compensation", 625, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Profit", "stats_profit", 725, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
        };

        fleet = new List<StatsData> {
            new StatsData("Type", "stats_airplanes", 50, TextAnchor.MiddleLeft, 400, StatisticsListField.Type.Text),
            new StatsData("Connection", "stats_connection", 200, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Text),
            new StatsData("Occupancy", "stats_seats", 275, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Text),
            new StatsData("Income", "stats_income", 375, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Fuel", "stats_fuel", 475, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Repairs", "stats_repair", 550, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Delays", "stats_delay", 625, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Profit", "stats_profit", 725, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
        };

        airport = new List<StatsData> {
            new StatsData("Airport", "stats_ABC", 110, TextAnchor.MiddleLeft, 400, StatisticsListField.Type.Text),
            new StatsData("Capacity", "stats_capacity", 270, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Bar),
            new StatsData("Popularity", "stats_popularity", 345, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Stars),
            new StatsData("Luxury", "stats_luxury", 420, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Bar),
            new StatsData("Delays", "stats_delay", 750, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
            new StatsData("Compensation", "stats_compensation", 825, TextAnchor.MiddleCenter, 100, StatisticsListField.Type.Money),
        };
    }

    /// <summary>
    /// Returns the same list instance on every call, so a caller that changes it changes it for
    /// later callers too; any tab other than the three listed gets null.
    /// </summary>
    public static List<StatsData> GetStatsDataByStatsTab(StatsTab tab) {
        switch (tab) {
            case StatsTab.airport:
                return airport;

            case StatsTab.fleet:
                return fleet;
                
            case StatsTab.route:
                return route;

            default:
                return null;
        }
    }
}
