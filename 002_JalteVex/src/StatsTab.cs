/// <summary>
/// StatisticsListView builds one tab per value except none, in this order.
/// </summary>
public enum StatsTab
{
    none,
    airport,
    fleet,
    route
}
