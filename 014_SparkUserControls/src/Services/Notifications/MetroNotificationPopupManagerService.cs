/*
 * Shows notification toasts as owned WPF windows stacked down the right edge of the primary
 * screen, and keeps the stack closed up as toasts move, resize or close. toastViews holds the
 * toasts in display order, and each toast's position depends only on the one before it. Moving a
 * toast raises its LocationChanged, so adjusting the next toast cascades down the whole stack.
 */
using Spark.UserControls.Presentation;
using System;
using System.Collections.Generic;
using System.Linq;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls.Services.Notifications
{
    public class MetroNotificationPopupManagerService : IMetroNotificationPopupManagerService
    {
        /// <summary>
        /// Vertical gap between consecutive toasts, also used when shifting the stack after a
        /// close.
        /// </summary>
        private static readonly double MINIMUM_NOTIFICATIONS_DISTANCE = 20.0;
        private static readonly double FIRST_NOTIFICATIONS_TOP_DISTANCE = 50.0;

        private class Notification
        {
            public Guid NotificationGuid { get; set; }
            public System.Windows.Window ToastView { get; set; }
        }

        private readonly IViewResolver viewResolver;
        private readonly List<Notification> toastViews = new List<Notification>();

        public MetroNotificationPopupManagerService(IViewResolver viewResolver)
        {
            this.viewResolver = viewResolver;
        }

        #region IMetroNotificationPopupManagerService Members

        public void ShowNotification(Guid notificationGuid, string message, Action notificationHandlerAction)
        {
            // Guids must be unique among open toasts; a repeated guid throws
            // InvalidOperationException before any window is created.
            if (this.toastViews.Exists(n => n.NotificationGuid == notificationGuid))
            {
                throw new InvalidOperationException();
            }

            var toastView = this.viewResolver.GetView<MetroNotificationToastView, MetroNotificationToastViewModel>
            (
                vm => vm.Initialize(message, notificationHandlerAction)
            );

            if (this.toastViews.Count > 0)
            {
                var previousToast = this.toastViews[this.toastViews.Count - 1].ToastView;

                // Each new toast goes below the last one: with the last at Top 50 and ActualHeight
                // 100 it lands at 170. Left keeps its right edge 20 units inside the working area,
                // e.g. 1920 − 300 − 20 = 1600 for a 300-wide toast.
                toastView.Top = previousToast.Top + previousToast.ActualHeight + MINIMUM_NOTIFICATIONS_DISTANCE;
                toastView.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - toastView.Width - 20.0;
            }
            else
            {
                toastView.Top = FIRST_NOTIFICATIONS_TOP_DISTANCE;
                toastView.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - toastView.Width - 20.0;
            }

            // Registered before the handlers are attached and the window is shown, so any event
            // the toast raises finds it in the list.
            this.toastViews.Add(new Notification() { NotificationGuid = notificationGuid, ToastView = toastView });

            toastView.Owner = System.Windows.Application.Current.MainWindow;
            toastView.LocationChanged += toastView_LocationChanged;
            toastView.SizeChanged += toastView_SizeChanged;
            toastView.Closed += toastView_Closed;

            toastView.Show();
        }

        /// <summary>
        /// Unknown guids are ignored; the list entry is removed later by toastView_Closed, not
        /// here.
        /// </summary>
        public void CloseNotification(Guid notificationGuid)
        {
            var notification = this.toastViews.FirstOrDefault(n => n.NotificationGuid == notificationGuid);
            if (notification != null)
            {
                notification.ToastView.Close();
            }
        }

        #endregion

        #region toastViews Helpers Methods

        /// <summary>
        /// Moves only the toast right after the changed one. After a removal it shifts up by the
        /// closed toast's height plus the gap; otherwise it is placed just below the changed toast.
        /// Its own LocationChanged then repeats this for the next toast, and the last toast has no
        /// follower to move.
        /// </summary>
        private void UpdateFollowingToastViewsLocation(System.Windows.Window changedToast, bool removed = false)
        {
            if (changedToast != null)
            {
                var index = this.toastViews.FindIndex(n => n.ToastView == changedToast);
                if (index >= 0 && index < this.toastViews.Count - 1)
                {
                    var nextToast = this.toastViews[index + 1].ToastView;

                    if (removed)
                    {
                        nextToast.Top -= (changedToast.ActualHeight + MINIMUM_NOTIFICATIONS_DISTANCE);
                    }
                    else
                    {
                        nextToast.Top = changedToast.Top + changedToast.ActualHeight + MINIMUM_NOTIFICATIONS_DISTANCE;
                    }
                }
            }
        }

        private void toastView_LocationChanged(object sender, EventArgs e)
        {
            UpdateFollowingToastViewsLocation(sender as System.Windows.Window);
        }

        private void toastView_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                UpdateFollowingToastViewsLocation(sender as System.Windows.Window);
            }
        }

        /// <summary>
        /// Followers are shifted before removal because UpdateFollowingToastViewsLocation finds the
        /// next toast through the closed toast's index.
        /// </summary>
        private void toastView_Closed(object sender, EventArgs e)
        {
            var toastView = sender as System.Windows.Window;
            UpdateFollowingToastViewsLocation(toastView, true);

            var index = this.toastViews.FindIndex(n => n.ToastView == toastView);
            this.toastViews.RemoveAt(index);
        }

        #endregion
    }
}
