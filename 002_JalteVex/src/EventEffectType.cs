/// <summary>
/// Kinds of event effect; None is the zero default and is separate from Neutral.
/// </summary>
public enum EventEffectType
{
    None,
    Neutral,
    Positive,
    Negative
}
