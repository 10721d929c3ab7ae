/*
 * Keeps an observable list of notification view models in step with a notification center service,
 * for a dockable tool pane. The constructor subscribes to the service's signaled and dismissed
 * events. Each handler matches notifications by Id and then queues the add or remove on the
 * dispatcher, together with a condition delegate. Initialize loads the notifications the service
 * already holds, so call it once after construction. Every add, remove or reset of the collection
 * recomputes NotificationsCount, which also raises a change notice for CanDismissAllNotifications.
 * Dispose unhooks these handlers and sets a flag that the queued work's conditions read.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using log4net;
using Topics.Radical.Linq;
using Spark.Client.Presentation.ComponentModel;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Services.Notifications;
using Topics.Radical.ComponentModel.Messaging;
using Spark.DAL;

namespace Spark.Client.Presentation
{
    internal class NotificationCenterViewModel : AbstractDockableToolViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (NotificationCenterViewModel));
        private readonly INotificationCenterService notificationCenterService;
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Set once in Dispose and read by the conditions passed to SafeAccessAsync, so queued
        /// collection changes depend on the view model still being live.
        /// </summary>
        private bool disposed;

        public NotificationCenterViewModel(IMessageBroker broker,
                                           ISmartDispatcher dispatcher,
                                           ISystemTouchSupported systemTouchSupported,
                                           ICommonSettingsFactory commonSettingsFactory,
                                           INotificationCenterService notificationCenterService,
                                           IViewModelResolver viewModelResolver)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.notificationCenterService = notificationCenterService;
            // These two subscriptions are removed again in Dispose; the handlers route list
            // changes through the dispatcher.
            this.notificationCenterService.OnNotificationDismissed += NotificationCenterService_OnNotificationDismissed;
            this.notificationCenterService.OnNotificationSignaled += NotificationCenterService_OnNotificationSignaled;

            SetInitialPropertyValue(() => Title, Strings.Notifications);
            SetInitialPropertyValue(() => ContentId, Docking.ToolPanesContentIds.NotificationCenter.ToString());
            SetInitialPropertyValue(() => IsBlinking, false);
            SetInitialPropertyValue(() => MinHeight, 500.0);
            SetInitialPropertyValue(() => MinWidth, 400.0);
            // The CollectionChanged handler below is attached to this instance only, so
            // NotificationsCount tracks this collection.
            SetInitialPropertyValue(() => Notifications, new ObservableCollection<NotificationViewModel>());
            SetInitialPropertyValue(() => NotificationsCount, 0);

            Notifications.CollectionChanged += Notifications_CollectionChanged;

            broker.Subscribe<Messaging.BlinkNotificationCenterViewRequest>(this,
                                                                       InvocationModel.Safe,
                                                                       (s, m) =>
                                                                           {
                                                                               // Setting true and then false in one call leaves the
                                                                               // value false; a binding sees only the transitions
                                                                               // that the setter raises in between.
                                                                               IsBlinking = true;
                                                                               IsBlinking = false;
                                                                           });

            // NotificationsCount drives CanDismissAllNotifications, so each count change must also
            // notify that derived property.
            GetPropertyMetadata(() => NotificationsCount).AddCascadeChangeNotifications(() => CanDismissAllNotifications);

            disposed = false;
        }

        /// <summary>
        /// Adds view models for notifications the service already holds; the signaled handler only
        /// covers notifications raised later.
        /// </summary>
        public void Initialize()
        {
            updateNotifications();
        }

        public bool CanDismissAllNotifications
        {
            get { return NotificationsCount > 0; }
        }

        public void DismissAllNotifications()
        {
            if (notificationCenterService == null)
                return;

            // Copying into an array first means the loop does not enumerate TotalNotifications
            // while DismissNotification runs on each entry. The list is not changed here; removals
            // arrive through the dismissed handler.
            var allNotifications = notificationCenterService.TotalNotifications.ToArray();

            foreach (var notification in allNotifications)
            {
                notificationCenterService.DismissNotification(notification);
            }
        }


        public bool IsBlinking
        {
            get { return GetPropertyValue(() => IsBlinking); }
            set { SetPropertyValue(() => IsBlinking, value); }
        }


        public int NotificationsCount
        {
            get { return GetPropertyValue(() => NotificationsCount); }
            set { SetPropertyValue(() => NotificationsCount, value); }
        }


        public ObservableCollection<NotificationViewModel> Notifications
        {
            get { return GetPropertyValue(() => Notifications); }
            set { SetPropertyValue(() => Notifications, value); }
        }

        private void NotificationCenterService_OnNotificationSignaled(object sender, NotificationEventArgs args)
        {
            var notification = args.NotificationSignaled;
            if (Notifications == null)
            {
                return;
            }

            // The duplicate Id check runs before dispatching, so a notification already shown is
            // not added twice.
            if (Notifications.Any(n => n.Id.Equals(notification.Id)))
            {
                return;
            }

            // The condition passed with the work requires that the view model is not disposed and
            // that the service still holds the notification.
            dispatcher.SafeAccessAsync(() =>
                                           {
                                               var notVm = viewModelResolver.GetViewModel<NotificationViewModel>(v => v.Initialize(notification));
                                               Notifications.Add(notVm);
                                           },
                                       () => !disposed && notificationCenterService.TotalNotifications.Contains(notification));
        }

        private void NotificationCenterService_OnNotificationDismissed(object sender, NotificationEventArgs args)
        {
            var notification = args.NotificationSignaled;
            // The null-conditional yields null when the collection is null, and FirstOrDefault
            // yields null when no view model has this Id; either case returns with nothing to
            // remove.
            var vm = Notifications?.FirstOrDefault(n => n.Id.Equals(notification.Id));

            if (vm == null)
            {
                return;
            }

            dispatcher.SafeAccessAsync(() =>
                                           {
                                               // Remove returns false if the view model is no
                                               // longer in the list; that case is logged, and the
                                               // view model is released through the resolver in
                                               // both cases.
                                               if (!Notifications.Remove(vm))
                                               {
                                                   log.Error($"Failed to remote notification with message {vm.Message}.");
                                               }
                                               viewModelResolver.Release(vm);
                                           },
                                       () => !disposed);
        }

        private void Notifications_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace leave the count unchanged, so they are ignored. For example, adding
            // a third notification raises Add, the count becomes 3, and CanDismissAllNotifications
            // is notified as true.
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                NotificationsCount = Notifications.Count();
            }
        }

        /// <summary>
        /// Adds directly on the calling thread and skips any Id already present. For example, if
        /// the service holds Ids 1 and 2 and 1 is listed, only 2 is added.
        /// </summary>
        private void updateNotifications()
        {
            var notifications = notificationCenterService.TotalNotifications;

            foreach (var notification in notifications)
            {
                if (Notifications == null || Notifications.Any(n => n.Id.Equals(notification.Id)))
                {
                    continue;
                }

                var notVm = viewModelResolver.GetViewModel<NotificationViewModel>(v => v.Initialize(notification));
                Notifications.Add(notVm);
            }

            // Raised even when nothing was added, so bindings read the current count after
            // Initialize.
            OnPropertyChanged(() => NotificationsCount);
        }

        /// <summary>
        /// Repeated calls do nothing once the flag is set. The managed path unhooks the service and
        /// collection handlers and then calls base.Dispose(true); otherwise base.Dispose(false)
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Note disposing has been done.
                disposed = true;

                if (disposing)
                {
                    // Dispose managed resources
                    if (notificationCenterService != null)
                    {
                        notificationCenterService.OnNotificationDismissed -= NotificationCenterService_OnNotificationDismissed;
                        notificationCenterService.OnNotificationSignaled -= NotificationCenterService_OnNotificationSignaled;
                    }

                    if (Notifications != null)
                    {
                        Notifications.CollectionChanged -= Notifications_CollectionChanged;
                    }

                    base.Dispose(true);
                    return;
                }

                base.Dispose(false);
            }
        }
    }
}
