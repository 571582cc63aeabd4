using System;

/// <summary>
/// Cheapest to dearest; the ticket price slider value is the integer value (0..4).
/// </summary>
[Serializable]
public enum TicketPriceIndicator
{
    cheap,
    discount,
    normal,
    expensive,
    vip
}
