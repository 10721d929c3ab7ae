using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// This class is used to send to messanger a request on showing MetroNotificationToast view by Notification Handle context
    /// </summary>
    public class ShowMetroNotificationToastViewRequest
    {
        public ShowMetroNotificationToastViewRequest(Guid notificationGuid, string message)
        {
            NotificationGuid = notificationGuid;
            Message = message;
            NotificationHandlerAction = null;
        }

        public ShowMetroNotificationToastViewRequest(Guid notificationGuid, string message, Action notificationHandlerAction)
        {
            NotificationGuid = notificationGuid;
            Message = message;
            NotificationHandlerAction = notificationHandlerAction;
        }

        public Guid NotificationGuid { get; private set; }

        public string Message { get; private set; }

        public Action NotificationHandlerAction { get; private set; }
    }
}
