/// <summary>
/// Named history counts for StatsHelper.GetAirplaneData; PROFIT is the 5 flights the airplane
/// cards average their profit over.
/// </summary>
public static class AEStatsEnum
{
    public const int PROFIT = 5;
}
