/*
 * Static logging helpers that forward to BRAROZA.Log with a "[user] " prefix. A global enabled
 * switch and a per-user filter decide what gets through. GetUserName always returns "all", so
 * until CurrentUser is set, every message passes.
 */
using UnityEngine;
using BRAROZA;

// Messages at a single location.
public static class Utils
{
	static string _currentUser;

	public static string CurrentUser
	{
		get 
		{
			// Null or empty values, including an empty string assigned through the setter, fall
			// back to "all".
			if(_currentUser == null || _currentUser == string.Empty)
			{
				_currentUser = GetUserName();
			}
			return _currentUser;
		}
		set
		{
			_currentUser = value;
		}
	}
	public static bool enabled = true;

	public static void Log(object o, UtilsLogUser user = UtilsLogUser.all)
	{
		if (!enabled)
		{
			return;
		}
		// A message passes if it is tagged for all users, if CurrentUser is "all", or if the enum
		// name exactly matches CurrentUser (case-sensitive).
		if (user == UtilsLogUser.all || CurrentUser == "all" || CurrentUser == user.ToString())
		{	
			// Unity objects are also passed as the context argument, so the log entry can point at
			// them.
			if (o is UnityEngine.Object)
			{
				BRAROZA.Log.Do(BRAROZA.DebugPriority.Log, GetPrefix() + o.ToString(), (UnityEngine.Object)o);
			}
			else
			{
				BRAROZA.Log.Do(BRAROZA.DebugPriority.Log, GetPrefix() + o.ToString());
			}
		}
	}
	
	public static void LogWarning(object o, UtilsLogUser user = UtilsLogUser.all)
	{
		if (!enabled)
		{
			return;
		}
		if (user == UtilsLogUser.all || CurrentUser == "all" || CurrentUser == user.ToString())
		{	
			if (o is UnityEngine.Object)
			{
				BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, GetPrefix() + o.ToString(), (UnityEngine.Object)o);
			}
			else
			{
				BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Warning, GetPrefix() + o.ToString());
			}
		}
	}
	
	public static void LogError(object o, UtilsLogUser user = UtilsLogUser.all)
	{
		if (!enabled)
		{
			return;
		}
		if (user == UtilsLogUser.all || CurrentUser == "all" || CurrentUser == user.ToString())
		{	
			if (o is UnityEngine.Object)
			{
				BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, GetPrefix() + o.ToString(), (UnityEngine.Object)o);
			}
			else
			{
				BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, GetPrefix() + o.ToString());
			}
		}
	}
	
	public static string GetUserName()
	{
		string username = "all";

		return username.ToLower();
	}
	
	static string GetPrefix()
	{
		// Uses GetUserName, not CurrentUser, so the prefix reads "[all] " even when CurrentUser
		// has been changed.
		return "[" + GetUserName() + "] ";
	}
}
