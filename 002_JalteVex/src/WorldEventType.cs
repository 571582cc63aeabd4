/// <summary>
/// None is 0, the previous event type of a WorldEventManager that has spawned no event yet, so that no type is
/// excluded from the first pick.
/// </summary>
public enum WorldEventType
{
    None,
    Hurricane,
    BigEvent,
    Airshow,
    Stranded
}
