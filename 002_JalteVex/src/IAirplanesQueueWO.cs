/// <summary>
/// Contract for objects that expose their AirplanesQueue through a getter.
/// </summary>
public interface IAirplanesQueueWO
{
    AirplanesQueue GetAirplanesQueue();
}
