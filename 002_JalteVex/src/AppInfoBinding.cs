/*
 * Asks a native iOS plugin for the app version; other platforms skip the call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AppInfoBinding
{
	[DllImport("__Internal")]
	private static extern void _getAppVersion();


	public static void getAppVersion(){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			_getAppVersion();
		}
	}
}
