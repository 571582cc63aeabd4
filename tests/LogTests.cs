using System;
using System.IO;
using BRAROZA;
using Xunit;

public class LogTests
{
	[Fact]
	public void PrintsAtOrBelowThresholdAndDropsAbove()
	{
		// Console.Out and Log.Priority are process-wide. Both are restored in the finally block so
		// other tests are not affected.
		var old = Console.Out;
		var output = new StringWriter();
		var oldPriority = Log.Priority;
		Console.SetOut(output);
		try
		{
			Log.Priority = DebugPriority.Warning;
			Log.Do(DebugPriority.High, "kept-high");
			Log.Do(DebugPriority.Medium, "kept-medium");
			Log.Do(DebugPriority.Low, "dropped-low");
		}
		finally
		{
			Console.SetOut(old);
			Log.Priority = oldPriority;
		}
		// The captured text is read only after Console.Out has been restored.
		Assert.Contains("kept-high", output.ToString());
		Assert.Contains("kept-medium", output.ToString());
		Assert.DoesNotContain("dropped-low", output.ToString());
	}
}
