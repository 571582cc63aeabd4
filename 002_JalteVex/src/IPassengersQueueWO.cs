/// <summary>
/// Contract for objects that expose their PassengersQueue through a getter.
/// </summary>
public interface IPassengersQueueWO
{
    PassengersQueue GetPassengersQueue();
}
