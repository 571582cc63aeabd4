// Stand-in for the Android local-notification plugin (class LocalNotificationAndroid): keeps the scheduled
// notifications in a list (for tests) and logs; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotificationAndroid
{
    public class ScheduledNotification
    {
        public int Id;
        public DateTime FireTime;
        public string Title;
        public string Message;
    }

    /// <summary>The notifications scheduled and not cancelled (stand-in record).</summary>
    public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new ScheduledNotification { Id = id, FireTime = DateTime.Now + delay, Title = title, Message = message });
        Debug.Log("[LocalNotification stand-in] scheduled " + id + " in " + delay + ": " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Debug.Log("[LocalNotification stand-in] cancelled " + id);
    }
}
