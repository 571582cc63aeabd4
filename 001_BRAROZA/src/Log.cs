/*
 * Gates Unity console output by severity: a call logs only when its priority is at or below the
 * shared static threshold, and the message is prefixed with the priority name.
 */
using UnityEngine;
 
namespace BRAROZA
{
 
	/// <summary>
	/// Only four values exist, from None as 0 to All as 3, and every other name is an alias of one
	/// of them.
	/// </summary>
	public enum DebugPriority {None, Critical, Warning, All,
		Nothing = None,
		CRITICAL = Critical, _1_Critical = Critical, Emergency = Critical, CRUCIAL = Critical, Error = Critical, ERROR = Critical, DescriptiveError = Critical, bugFound = Critical,
		High = Critical, HIGH = Critical, high = Critical, MAJOR = Critical, Important = Critical, important = Critical,
		_3_Warning = Warning, Warn = Warning, warning = Warning, Medium = Warning, MEDIUM = Warning, medium = Warning, MED = Warning, Mid = Warning, standard = Warning,
		Low = All, LOW = All, low = All, Info = All, info = All, Informative = All, Message = All, MESSAGE = All, Log = All, CONSOLE = All, Sparse = All, System = All,
		Subsystem = All, Debug = All, DEBUG = All, DevOnly = All, Developer = All, Development = All, Experimental = All, Verbose = All}
	public static class Log 
	{
		/// <summary>
		/// Shared threshold: with Warning, Critical and Warning messages print and All messages are
		/// dropped, while None still passes calls made with None.
		/// </summary>
		public static DebugPriority Priority = DebugPriority.All;
		public static void Do(DebugPriority priority, object message, Object context = null)
		{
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
