/*
 * Schedules and cancels one Android local notification with localized title and text, always under
 * the same id so that a cancel reaches the scheduled one.
 */
using UnityEngine;
using System;
using BRAROZA;

public class LocalNotificationHelper : MonoBehaviour 
{
	static int ANDROID_NOTIFICATION_ID= 1337;

	public void AskAllPermissions( )  
	{
		Log.Do(DebugPriority.CONSOLE, "Local Notif Helper - Asking all permissions",null);
	}


	public void CancelDiamondNotification()
	{
		LocalNotificationAndroid.CancelNotification(ANDROID_NOTIFICATION_ID);
	}

	public void SetDiamondNotification(DateTime fireDate)
	{
		// The delay is fireDate minus now; a fireDate two hours ahead gives a two-hour TimeSpan.
		LocalNotificationAndroid.SendNotification(
			ANDROID_NOTIFICATION_ID,
			fireDate.Subtract(DateTime.Now), 
			DictionaryDeserializer.GetText("DefaultSharingTitle",true), 
			DictionaryDeserializer.GetText("DiamondShop_Notification",true) );
	}

	void Update () 
	{
	}
}
