using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Factories;
using Spark.Client.Presentation;
using Spark.Client.Presentation.ComponentModel;
using Spark.UserControls.Services.Notifications;
using Spark.Utils;
using Spark.Utils.CryptoService;
using Spark.Utils.Messaging;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    /// <summary>
    /// The notification center over the client SDK's offline client (the factory builds it as 003's
    /// ClientSdkFactory builds its export clients).
    /// </summary>
    public class NotificationCenterServiceTests
    {
        private class OfflineClientSdkFactory : AbstractClientSdkFactory
        {
            private readonly WindsorContainer container = new WindsorContainer();

            public OfflineClientSdkFactory()
            {
                container.Kernel.AddFacility<TypedFactoryFacility>();
                container.Register(
                    Component.For<IWindsorContainer>().Instance(container),
                    Component.For<ISimmetricCryptoService>().ImplementedBy<AesCryptoService>(),
                    Component.For<ResourcesFactory>().LifestyleSingleton(),
                    Component.For<ModulesFactory>().LifestyleSingleton(),
                    Component.For<NodesFactory>().LifestyleSingleton(),
                    Component.For<PlayersFactory>().LifestyleSingleton(),
                    Component.For<ClientFactory>().LifestyleSingleton());
            }

            protected override IClientSdk CreateCore()
            {
                var client = container.Resolve<ClientFactory>().Create();
                clients.Add(client);
                return client;
            }

            protected override IClientSdk CreateProtocolCore()
            {
                return CreateCore();
            }

            protected override IClientSdk CreateExportCore()
            {
                return CreateCore();
            }

            protected override void ReleaseCore()
            {
                container.Dispose();
            }
        }

        [Fact]
        public void A_notification_is_signaled_once_and_dismissed_once()
        {
            var signaled = new List<Notification>();
            var dismissed = new List<Notification>();
            var notification = new Notification(NotificationlLevel.Warning, "Disk almost full");

            using (var factory = new OfflineClientSdkFactory())
            using (var center = new NotificationCenterService(factory, new MessageBroker(null)))
            {
                center.OnNotificationSignaled += (s, e) => signaled.Add(e.NotificationSignaled);
                center.OnNotificationDismissed += (s, e) => dismissed.Add(e.NotificationSignaled);

                center.SignalNotification(notification);
                center.SignalNotification(notification);

                Assert.Equal(new[] { notification }, signaled);
                Assert.Equal(new[] { notification }, center.TotalNotifications);

                center.DismissNotification(notification);
                center.DismissNotification(notification);

                Assert.Equal(new[] { notification }, dismissed);
                Assert.Empty(center.TotalNotifications);
            }
        }

        [Fact]
        public void A_missing_notification_is_not_signaled()
        {
            var signaled = 0;

            using (var factory = new OfflineClientSdkFactory())
            using (var center = new NotificationCenterService(factory, new MessageBroker(null)))
            {
                center.OnNotificationSignaled += (s, e) => signaled++;

                center.SignalNotification(null);

                Assert.Equal(0, signaled);
                Assert.Empty(center.TotalNotifications);
            }
        }

        /// <summary>
        /// The client's notification center pane adds a signaled notification through the dispatcher; one dismissed before that
        /// queued add has run is not shown, the others are.
        /// </summary>
        [Fact]
        public void A_notification_dismissed_before_its_queued_add_runs_is_not_shown()
        {
            var broker = new MessageBroker(null);
            var queued = new List<Action>();
            var dispatcher = Fakes.Fake<ISmartDispatcher>(new Dictionary<string, Func<object[], object>>
            {
                { "SafeAccessAsync", a => { var action = (Action)a[0]; var evaluator = (Func<bool>)a[1]; queued.Add(() => { if (evaluator()) action(); }); return null; } },
            });
            var notification = new Notification(NotificationlLevel.Warning, "Disk almost full");
            var kept = new Notification(NotificationlLevel.Info, "Export completed");

            using (var factory = new OfflineClientSdkFactory())
            using (var center = new NotificationCenterService(factory, broker))
            using (var pane = new NotificationCenterViewModel(broker, dispatcher, null, null, center,
                new DelegateViewModelResolver(() => new NotificationViewModel(broker, dispatcher, null, null, center))))
            {
                center.SignalNotification(notification);
                center.SignalNotification(kept);
                center.DismissNotification(notification);
                queued.ForEach(action => action());

                Assert.Equal(new[] { kept.Id }, pane.Notifications.Select(n => n.Id));
                Assert.Equal(1, pane.NotificationsCount);
            }
        }

        [Fact]
        public void A_disposed_center_ignores_a_purge_setting_change()
        {
            var broker = new MessageBroker(null);

            using (var factory = new OfflineClientSdkFactory())
            {
                new NotificationCenterService(factory, broker).Dispose();

                Assert.Null(Record.Exception(() => broker.Dispatch(this, new ActiveNotificationPurgeChanged(true))));
            }
        }
    }
}
