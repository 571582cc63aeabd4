/*
 * Queues effect notifications, releases them one at a time on a timer, then updates each one every
 * frame and destroys it when done. ShowEffectNotification clones the template, picks a sprite by
 * type and adds the clone to wantedNotifications. Update moves one queued item to
 * activeNotifications every 2.6 s and removes any whose IsDone is set.
 */
using UnityEngine;
using System.Collections.Generic;

//This class handles all the effect notifications - when something is happening to happiness, money and remove plane
public class EffectNotificationView : MonoBehaviour
{
    public enum NotificationType {
        Happiness,
        Money,
        RemovePlane
    }

    [SerializeField]
    private EffectNotification templateNotification;

    [SerializeField]
    private Sprite HappinessEffectImage;
    [SerializeField]
    private Sprite MoneyEffectImage;
    [SerializeField]
    private Sprite RemovePlaneEffectImage;

    private float notificationTimer;
    private float notificationDelay = 2.6f;
    private float showNotificationTime = 3;

    private List<EffectNotification> wantedNotifications = new List<EffectNotification>();
    private List<EffectNotification> activeNotifications = new List<EffectNotification>();

    //controller that handle when you get happiness/money or remove a plane
    public void ShowEffectNotification(Vector3 worldPosition, NotificationType type, string text, string color)
    {
        EffectNotification notification = Instantiate(templateNotification);
        // Parenting under the template's parent with worldPositionStays set to false places the
        // clone in the same UI container as the template.
        notification.transform.SetParent(templateNotification.transform.parent, false);
        notification.transform.localScale = Vector3.one;

        // Stays null for a type not listed below, which leaves the notification without a sprite.
        Sprite image = null;
        switch (type)
        {
            case NotificationType.Happiness:
                image = HappinessEffectImage;
                break;
            case NotificationType.Money:
                image = MoneyEffectImage;
                break;
            case NotificationType.RemovePlane:
                image = RemovePlaneEffectImage;
                break;
        }

        notification.Set(worldPosition, text, color, image);
        wantedNotifications.Add(notification);

        //start right away if no notifications are active
        if (activeNotifications.Count == 0)
        {
            // Setting the timer to the delay makes the next Update release a notification at once
            // instead of waiting 2.6 s.
            notificationTimer = notificationDelay;
        }
    }

    private void Update()
    {
        if (wantedNotifications.Count > 0)
        {
            notificationTimer += Time.deltaTime;

            if (notificationTimer > notificationDelay)
            {
                notificationTimer = 0;
                AddToActiveNotifications();
            }
        }

        int i = activeNotifications.Count;
        // Walks the list backwards so that RemoveAt does not shift items that have not yet been
        // visited.
        while (--i > -1)
        {
            EffectNotification notification = activeNotifications[i];

            if (notification.IsDone)
            {
                activeNotifications.RemoveAt(i);

                Destroy(notification.gameObject);
            }
            else
            {
                notification.UpdateElement();
            }
        }
    }

    private void AddToActiveNotifications()
    {
        //take last in list
        EffectNotification notification = wantedNotifications[wantedNotifications.Count - 1];
        // Taking the last item makes the queue last-in first-out, so the newest waiting
        // notification shows first.
        wantedNotifications.RemoveAt(wantedNotifications.Count - 1);
        activeNotifications.Add(notification);

        notification.gameObject.SetActive(true);
        notification.Show(showNotificationTime);
    }
}
