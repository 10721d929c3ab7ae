using System.Collections.Generic;

namespace Spark.UserControls.Services.Notifications
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs args);

    public interface INotificationCenterService
    {
        event NotificationEventHandler OnNotificationSignaled;

        event NotificationEventHandler OnNotificationDismissed;

        void SignalNotification(Notification notificationToSignal);

        void DismissNotification(Notification notificationToDismiss);

        IEnumerable<Notification> TotalNotifications { get; }
    }
}
