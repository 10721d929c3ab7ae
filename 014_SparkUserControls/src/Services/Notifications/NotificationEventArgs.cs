/*
 * Carries the notification that was signaled or dismissed to handlers of
 * NotificationCenterService's events.
 */
using System;

namespace Spark.UserControls.Services.Notifications
{
    #region Events

    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(Notification notificationSignaled)
        {
            NotificationSignaled = notificationSignaled;
        }

        public Notification NotificationSignaled { get; private set; }
    }

    #endregion
}
