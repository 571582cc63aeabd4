/*
 * Holds four saveable passenger-wave counters, split into a normal pair and a transfer pair;
 * Dispose resets each of them to zero.
 */
using JalteVex.Garvavik;

[System.Serializable()]
public class PassengersWaveData
{
    [Savable()]
    public float normalFloatCount = 0.0f;
    [Savable()]
    public float normalFloorCount = 0.0f;
    [Savable()]
	public float transferFloatCount = 0.0f;
    [Savable()]
    public float transferFloorCount = 0.0f;

    internal void Dispose()
    {
        normalFloatCount = 0.0f;
        normalFloorCount = 0.0f;
        transferFloatCount = 0.0f;
        transferFloorCount = 0.0f;
    }
}
