using System;
using UnityEngine;

/// <summary>
/// Splits UTC time into fixed windows of length saleTimeSpan. Each window is one sale.
/// </summary>
public abstract class BaseSaleManager<T> : MonoBehaviour {
    /// <summary>
    /// The time between two different sales.
    /// </summary>
    protected TimeSpan saleTimeSpan;

    public abstract void OnSaleUsed();

    public abstract bool IsSaleAvailable();

    public TimeSpan GetSaleTimeLeft() {
        // Time until the current window ends. This is negative only if the clock moves during the
        // call.
        return GetSaleStartDate().Add(saleTimeSpan) - DateTime.UtcNow;
    }

    public long GetSaleStartTimestamp() {
        return GetSaleStartDate().ToFileTime();
    }

    public long GetSaleEndTimestamp() {
        return GetSaleEndDate().ToFileTime();
    }

    /// <summary>
    /// Unique sale seed, based on the year, day, hour and minutes of the sale timestamp, so the same seed will be generated every time
    /// for each unique sale.
    /// </summary>
    /// <returns>The sale seed.</returns>
    protected int GetSaleSeed() {
        DateTime date = GetSaleStartDate();
        // Each part has its own place in the number, so distinct windows give distinct seeds.
        int seed = ((date.Year * 366 + date.DayOfYear) * 24 + date.Hour) * 60 + date.Minute;

        return seed;
    }

    protected DateTime GetSaleStartDate() {
        // Floor rounds down to a multiple of saleTimeSpan, giving the window's start. The span
        // must be set in Start before this is called.
        return DateTime.UtcNow.Floor(saleTimeSpan);
    }

    protected DateTime GetSaleEndDate() {
        return GetSaleStartDate() + saleTimeSpan;
    }
}
