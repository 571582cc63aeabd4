using System;

public static class DateTimeExtension
{
	/// <summary>
	/// Rounds date down to a whole multiple of span counted from DateTime.MinValue, keeping its
	/// Kind; e.g. 14:47 floored to 1 hour gives 14:00.
	/// </summary>
	public static DateTime Floor(this DateTime date, TimeSpan span)
	{
		return new DateTime(date.Ticks - date.Ticks % span.Ticks, date.Kind);
	}
}
