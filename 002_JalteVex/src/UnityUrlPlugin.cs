/*
 * Lazily created singleton that, on Android only, fetches the current Unity activity and a Java
 * class, then calls that class's static getActivities method and splits its result into lines.
 */
using System;
using UnityEngine;

public class UnityUrlPlugin
{
	private static UnityUrlPlugin _instane;
	public UnityUrlPlugin()
	{
		try
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// Off Android, or if the lookup throws, both handles stay null, so GetURL returns
				// null.
				using( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
				{
					obj_Activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
					classHandle = new AndroidJavaClass("com.you.UnityUrlPlugin");
					return;
				}
			}
		}
		catch (Exception error)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.CRUCIAL, error.Message + error.StackTrace);
		}
	}
	public static UnityUrlPlugin Instance
	{
		get
		{
			if (_instane == null) {
				_instane = new UnityUrlPlugin();
			}
			return _instane;
		}
	}
	
	AndroidJavaClass classHandle = null;
	
	AndroidJavaObject obj_Activity = null;
		
	public string[] GetURL()
	{
		if (classHandle != null && obj_Activity != null)
		{
			try
			{
				// A failed Java call is caught and logged, and GetURL then returns null.
				return classHandle.CallStatic<string>("getActivities", obj_Activity).Split('\n');
			}
			catch (Exception error)
			{
				BRAROZA.Log.DoError(BRAROZA.DebugPriority.CRUCIAL, error.Message + error.StackTrace);
			}
		}
		return null;
	}
}
