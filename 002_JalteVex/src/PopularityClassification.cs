using System;

/// <summary>
/// Ordered from worst to best like the other classification enums; GameStatsHelper maps a 0..1
/// ratio onto the indices 0..4, so normal (2) is the middle.
/// </summary>
[Serializable]
public enum PopularityClassification
{
    disliked,
    unpopular,
    normal,
    popular,
    beloved
}
