/// <summary>
/// Set by PlatformPerformanceWatchdog; optimal is 0, the value before the watchdog has run.
/// </summary>
public enum PlatformPerformanceIndex
{
    optimal,
    insufficientScreenRes,
    insufficientHardware,
    fallbackRequired
}
