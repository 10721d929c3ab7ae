using System;

namespace Spark.UserControls.Services.Notifications
{
    public interface IMetroNotificationPopupManagerService
    {
        void ShowNotification(Guid notificationGuid, string message, Action notificationHandlerAction);

        void CloseNotification(Guid notificationGuid);
    }
}
