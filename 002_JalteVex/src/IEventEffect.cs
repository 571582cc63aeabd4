/// <summary>
/// Contract for an event effect: display labels, an Execute action, and the kind of effect.
/// </summary>
public interface IEventEffect
{
    string Label { get; }
    string NotificationLabel { get; }

    void Execute();
    EventEffectType GetEffectType();
}
