/*
 * Keeps the active notifications and announces each one that is signaled or dismissed through
 * events. A timer checks every 60 seconds and dismisses notifications older than
 * Settings.Default.PurgeNotificationTimeInterval minutes. The timer is started and stopped by
 * ActiveNotificationPurgeChanged broker messages and by SDK connection changes, never by the
 * constructor. Losing the connection also dismisses every notification. The timer's Elapsed
 * handler runs on a thread-pool thread separate from callers of Signal and Dismiss, which is why
 * the collection is synchronized.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.DAL.Properties;
using Spark.Utils.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Services.Notifications
{
    public class NotificationCenterService : INotificationCenterService, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NotificationCenterService));

        /// <summary>
        /// Shared by callers and the timer thread; membership tests use Notification.Equals, which
        /// is reference equality.
        /// </summary>
        private readonly System.Collections.Generic.SynchronizedCollection<Notification> notifications;
        private readonly IClientSdk clientSdk;
        private readonly IMessageBroker broker;


        #region Auto Dismiss Notification Setup

        private Timer purgeNotificationTimer;

        #endregion

        public NotificationCenterService(IClientSdkFactory clientSdkFactory, IMessageBroker broker)
        {
            this.broker = broker;
            this.notifications = new System.Collections.Generic.SynchronizedCollection<Notification>();
            this.clientSdk = clientSdkFactory.Create();
            this.clientSdk.OnConnectionStatusChanged += ClientSdk_OnConnectionStatusChanged;
            
            this.purgeNotificationTimer = new Timer();
            // Interval in milliseconds, giving one check per minute, so a notification can outlive
            // the configured age by up to about a minute.
            this.purgeNotificationTimer.Interval = 60 * 1000;
            this.purgeNotificationTimer.Elapsed += this.PurgeNotificationTimer_Elapsed;

            // This broker message toggles purging at runtime, independent of the saved setting
            // checked on connection changes.
            this.broker.Subscribe<ActiveNotificationPurgeChanged>(this, InvocationModel.Default,
                (s, m) =>
                {
                    if (m.ActiveNotificationPurge)
                    {
                        purgeNotificationTimer?.Start();
                    }
                    else
                    {
                        purgeNotificationTimer?.Stop();
                    }
                });

            this.disposed = false;
        }

        /// <summary>
        /// Null args are ignored, as are all statuses other than Disconnected and Identified.
        /// </summary>
        private void ClientSdk_OnConnectionStatusChanged(object sender, ConnectionStatusArgs args)
        {
            if (args == null) return;
            switch (args.NewConnectionStatus)
            {
                case ConnectionStatus.Disconnected:
                {
                    // The timer is stopped here, and started on Identified, only when the saved
                    // setting enables purging; with purging off, only broker messages control it.
                    if (Settings.Default.ActiveNotificationPurge)
                    {
                        purgeNotificationTimer?.Stop();
                    }

                    // ToList takes a snapshot because DismissNotification removes items from the
                    // collection being enumerated; each dismissal raises OnNotificationDismissed.
                    TotalNotifications?.ToList().ForEach(n => DismissNotification(n));
                }
                break;
                case ConnectionStatus.Identified:
                {
                    if (Settings.Default.ActiveNotificationPurge)
                    {
                        purgeNotificationTimer?.Start();
                    }
                }
                break;
            }
        }

        public event NotificationEventHandler OnNotificationSignaled;

        public event NotificationEventHandler OnNotificationDismissed;

        private void FireOnNotificationSignaled(NotificationEventArgs args)
        {
            if (this.OnNotificationSignaled != null)
            {
                this.OnNotificationSignaled(this, args);
            }
        }

        private void FireOnNotificationDismissed(NotificationEventArgs args)
        {
            if (this.OnNotificationDismissed != null)
            {
                this.OnNotificationDismissed(this, args);
            }
        }

        #region INotificationCenterService Members
        
        /// <summary>
        /// A notification not in the list is logged and ignored without raising an event;
        /// OnNotificationDismissed fires only after a successful removal.
        /// </summary>
        public void DismissNotification(Notification notificationToDismiss)
        {
            if (!notifications.Contains(notificationToDismiss))
            {
                log.Error
                (
                    $"Failed to dismiss notification: {notificationToDismiss}. " +
                    "No notification in the list has the specified guid."
                );
                return;
            }

            if (!notifications.Remove(notificationToDismiss))
            {
                log.Error
                (
                    $"Failed to dismiss notification: {notificationToDismiss}."
                );
                return;
            }

            FireOnNotificationDismissed(new NotificationEventArgs(notificationToDismiss));
        }

        /// <summary>
        /// Null or already present notifications are logged and rejected; otherwise the
        /// notification is added and OnNotificationSignaled is raised synchronously on the calling
        /// thread.
        /// </summary>
        public void SignalNotification(Notification notificationToSignal)
        {
            if (notificationToSignal == null)
            {
                log.Error("Failed to signal new notification. Notification to signal is NULL.");
                return;
            }

            if (notifications.Contains(notificationToSignal))
            {
                log.Error($"Failed to signal the notification: {notificationToSignal}. The notification has already been signaled.");
                return;
            }

            notifications.Add(notificationToSignal);

            FireOnNotificationSignaled(new NotificationEventArgs(notificationToSignal));
        }

        /// <summary>
        /// Exposes the live collection, not a copy; code that dismisses while iterating must
        /// snapshot it first, as both internal callers do.
        /// </summary>
        public IEnumerable<Notification> TotalNotifications => notifications;

        #endregion

        #region Auto Dismiss Notification Handling

        /// <summary>
        /// Iterates a snapshot so dismissals inside the loop do not change the sequence being
        /// enumerated. Age compares both times in UTC. With an interval of 30, a notification
        /// created 31 minutes ago is logged and dismissed, while one created 29 minutes ago waits
        /// for a later tick.
        /// </summary>
        private void PurgeNotificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (TotalNotifications != null)
            {
                foreach (var notification in TotalNotifications.ToArray())
                {
                    var elapsedTimeInMinutes = (DateTime.Now.ToUniversalTime() - notification.Occurence.ToUniversalTime())
                        .TotalMinutes;

                    if (elapsedTimeInMinutes >= Settings.Default.PurgeNotificationTimeInterval)
                    {
                        log.Info
                        (
                            $"Dismissing notification: {notification}. The elapsed time {elapsedTimeInMinutes} [m] " +
                            $"is greater than the value {Settings.Default.PurgeNotificationTimeInterval} [m]."
                        );

                        DismissNotification(notification);
                    }
                }
            }
        }

        #endregion

        #region IDisposable Implementation

        private bool disposed;

        /// <summary>
        /// Stops and unhooks the timer before disposing it so no further ticks are scheduled, then
        /// detaches from the SDK and the broker; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                if (this.purgeNotificationTimer != null)
                {
                    this.purgeNotificationTimer.Stop();
                    this.purgeNotificationTimer.Elapsed -= this.PurgeNotificationTimer_Elapsed;
                    this.purgeNotificationTimer.Dispose();
                }

                if (this.clientSdk != null)
                {
                    this.clientSdk.OnConnectionStatusChanged -= ClientSdk_OnConnectionStatusChanged;
                }

                this.broker?.Unsubscribe(this);

                this.disposed = true;
            }
        }

        #endregion
    }
}
