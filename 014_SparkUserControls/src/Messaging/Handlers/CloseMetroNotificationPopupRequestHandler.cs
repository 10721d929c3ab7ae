/*
 * Handles CloseMetroNotificationToastViewRequest messages by passing each message's
 * NotificationGuid to CloseNotification on the injected popup manager service. The handler keeps
 * no state beyond that service reference.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Services.Notifications;
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging.Handlers
{
    public class CloseMetroNotificationPopupRequestHandler : AbstractMessageHandler<CloseMetroNotificationToastViewRequest>, INeedSafeSubscription
    {
        private readonly IMetroNotificationPopupManagerService notificationManagerService;

        /// <summary>
        /// The service comes only from this constructor, and Handle dereferences it on every
        /// message.
        /// </summary>
        public CloseMetroNotificationPopupRequestHandler(IMetroNotificationPopupManagerService notificationManagerService)
        {
            this.notificationManagerService = notificationManagerService;
        }

        public override void Handle(object sender, CloseMetroNotificationToastViewRequest message)
        {
            notificationManagerService.CloseNotification(message.NotificationGuid);
        }
    }
}
