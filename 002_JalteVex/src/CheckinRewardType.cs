/*
 * Serializable kinds of check-in reward; none is the zero default.
 */
using System;

[Serializable]
public enum CheckinRewardType
{
    none,
    city,
    credits,
    airplane
}
