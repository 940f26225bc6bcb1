using System;
using UnityEngine;

/// <summary>
/// Reminder scheduling shell; scheduling first cancels by id, so each NotificationId holds at most
/// one pending reminder, and cancelling an id with nothing scheduled does nothing.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    public enum NotificationId
    {
        /// <summary>
        /// None is the default value, so an unset id is distinguishable from Test and DailyNag.
        /// </summary>
        None,
        Test = 1,
        DailyNag
    }

    [Zenject.Inject]
    ILocalizationManager LocalizationManager { get; set; }

    public void ScheduleLocalNotification(NotificationId notificationId, DateTime notifyDateTime, string message)
    {
        // Cancel any potentially existing notification similar to this one
        // Sometimes notifications get duplicated, because of the way we are constantly
        // incrementing energy points and re-scheduling the 'next day' notification
        // we can get infinite numbers of notifications that stack up, so this code
        // helps eliminate them
        CancelLocalNotification(notificationId);
    }

    public void CancelLocalNotification(NotificationId notificationId)
    {
    }
}
