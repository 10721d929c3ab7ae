/*
 * Shows the framework element carried by a ShowFrameworkElementInsideMetroWindow message as a
 * popup over a window. The popup goes over the sender's docked window when the sender is a view
 * model, otherwise over the main window. The message's enter and escape callbacks are wired to the
 * popup. While the popup is open, the dockable windows manager's view lock for the sender, or for
 * null, is released and is restored in a finally block. The content is released back to the user
 * control resolver in every case.
 */
namespace Spark.Client.Messaging.Handlers
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Spark.Client.Presentation.Docking;
    using Spark.Client.Service;
    using Spark.UserControls;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation;
    using Spark.UserControls.Services;
    using Spark.Utils.MVVM;

    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Messaging;

    internal class ShowFrameworkElementInsideMetroWindowHandler :
        AbstractMessageHandler<ShowFrameworkElementInsideMetroWindow>, INeedSafeSubscription
    {
        #region Fields

        private readonly IMessageBroker broker;
        private readonly IUserControlResolver userControlResolver;
        private readonly IDockableWindowsManagerFactory dockableWindowsManagerFactory;
        private readonly IKeyboard keyboard;

        #endregion

        #region Constructors and Destructors

        public ShowFrameworkElementInsideMetroWindowHandler(IMessageBroker broker, IUserControlResolver userControlResolver, IDockableWindowsManagerFactory dockableWindowsManager, IKeyboard keyboard)
        {
            this.broker = broker;
            this.userControlResolver = userControlResolver;
            this.dockableWindowsManagerFactory = dockableWindowsManager;
            this.keyboard = keyboard;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowFrameworkElementInsideMetroWindow message)
        {
            var shown = false;
            try
            {
                // The manager is created per message and is used both to find the sender's window
                // and to toggle its lock.
                var dockingManager = this.dockableWindowsManagerFactory.Create();
                var senderModel = sender as AbstractViewModel;
                if (senderModel != null)
                {
                    var window = dockingManager.GetWindowOfContent(senderModel);
                    // The lock is lifted only for the duration of the popup. The finally block
                    // sets it back to true even when showing fails.
                    dockingManager.SetViewLockedForOpenMessage(senderModel, false);
                    try
                    {
                        // Without a window of its own the popup falls back to the main window below.
                        shown = window != null;
                        // If window is null, shown stays false, and reading window.ActualWidth
                        // throws before the popup is shown. The catch block then turns that into a
                        // show over the main window.
                        MetroMessagePopupView.Show(broker, this.keyboard, message.Content, window, window.ActualWidth, window.ActualHeight, message.CanEnterCallback, message.EnterCallback, message.CanEscapeCallback, message.EscapeCallback);
                    }
                    finally
                    {
                        dockingManager.SetViewLockedForOpenMessage(senderModel, true);
                    }
                }
                else if (Application.Current.MainWindow != null)
                {
                    // With no view-model sender, the lock call is made with null for the duration
                    // of the main-window popup.
                    dockingManager.SetViewLockedForOpenMessage(null, false);
                    try
                    {
                        // shown is set before Show, so a failure raised while the popup is
                        // displayed is rethrown rather than shown a second time.
                        shown = true;
                        MetroMessagePopupView.Show(broker, this.keyboard, message.Content, Application.Current.MainWindow, Application.Current.MainWindow.ActualWidth, Application.Current.MainWindow.ActualHeight, message.CanEnterCallback, message.EnterCallback, message.CanEscapeCallback, message.EscapeCallback);
                    }
                    finally
                    {
                        dockingManager.SetViewLockedForOpenMessage(null, true);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown only when a popup was already attempted. Otherwise it
                // falls through to a single retry over the main window.
                if (shown)
                {
                    throw;
                }

                // The retry is skipped when there is no main window, and in that case the
                // exception is swallowed.
                if (Application.Current.MainWindow != null && Application.Current.MainWindow != null)
                {
                    MetroMessagePopupView.Show(broker, this.keyboard, message.Content, Application.Current.MainWindow, Application.Current.MainWindow.ActualWidth, Application.Current.MainWindow.ActualHeight, message.CanEnterCallback, message.EnterCallback, message.CanEscapeCallback, message.EscapeCallback);
                }
            }
            finally
            {
                // The content is released in finally, so it happens after a normal close, after a
                // rethrow and after the fallback.
                var userControl = message.Content;
                if (userControl != null)
                {
                    userControlResolver.Release(userControl);
                }
            }
        }

        #endregion
    }
}
