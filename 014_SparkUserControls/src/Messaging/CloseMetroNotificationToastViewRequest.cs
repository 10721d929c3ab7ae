using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// This class is used to send to messanger a request on closing MetroNotificationToast view by Notification Handle context
    /// </summary>
    public class CloseMetroNotificationToastViewRequest
    {
        public CloseMetroNotificationToastViewRequest(Guid notificationGuid)
        {
            NotificationGuid = notificationGuid;
        }

        public Guid NotificationGuid { get; private set; }
    }
}
