/*
 * Handles ShowMetroNotificationToastViewRequest messages by passing the message's
 * NotificationGuid, text and NotificationHandlerAction unchanged to ShowNotification on the
 * injected popup manager service. The Guid is the same kind of value the close handler later
 * passes to CloseNotification.
 */
using Topics.Radical.Messaging;
using Topics.Radical.ComponentModel.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Services.Notifications;

namespace Spark.UserControls.Messaging.Handlers
{
    public class ShowMetroNotificationPopupRequestHandler : AbstractMessageHandler<ShowMetroNotificationToastViewRequest>, INeedSafeSubscription
    {
        private readonly IMetroNotificationPopupManagerService notificationManagerService;

        public ShowMetroNotificationPopupRequestHandler(IMetroNotificationPopupManagerService notificationManagerService)
        {
            this.notificationManagerService = notificationManagerService;
        }


        public override void Handle(object sender, ShowMetroNotificationToastViewRequest message)
        {
            notificationManagerService.ShowNotification(message.NotificationGuid, message.Message, message.NotificationHandlerAction);
        }
    }
}
