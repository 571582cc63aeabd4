/// <summary>
/// The name is the prefix of a complete score identifier ("action_..."), see ScoreData; none adds
/// no prefix.
/// </summary>
public enum ScoreDataType
{
    none,
    action,
    badge,
    checkin
}
