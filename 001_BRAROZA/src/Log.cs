using UnityEngine;
 
namespace BRAROZA
{
 
	/// <summary>
	/// Declaration order matters; comparisons rely on None &lt; Critical &lt; Warning &lt; All.
	/// </summary>
	public enum DebugPriority {None, Critical, Warning, All}
	public static class Log 
	{
		public static DebugPriority Priority = DebugPriority.All;
		public static void Do(DebugPriority priority, object message, Object context = null)
		{
			// Enum order sets importance: a message prints when its level is at or below the
			// threshold, so threshold None shows only None-tagged messages and All shows
			// everything.
			if(priority<= Priority)
				Debug.Log("("+priority +"): " + message, context);
		}
 
		public static void DoWarning(DebugPriority priority, object message, Object context = null)
		{
			if(priority <= Priority)
				Debug.LogWarning("("+priority +"): " + message, context);
		}
		public static void DoError(DebugPriority priority, object message, Object context = null)
		{
			if(priority <= Priority)
				Debug.LogError("("+priority +"): " + message, context);
		}
	}
}
