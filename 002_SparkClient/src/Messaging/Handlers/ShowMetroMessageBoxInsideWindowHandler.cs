/*
 * Shows a Metro-style message box as a popup and stores the user's choice on the message. The
 * handler resolves the message box view with a view model initialized from the message's text,
 * title, buttons, image and close timeout. It shows the box over the sender's docked window, or
 * over the main window when the sender is not a view model. If showing fails before the popup is
 * opened, it shows the box once over the main window. The view model's Ok and Cancel are the enter
 * and escape actions. Afterwards the view model's Result is copied back into the message, and the
 * control is released.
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

    internal class ShowMetroMessageBoxInsideWindowHandler :
        AbstractMessageHandler<ShowMetroMessageBoxInsideWindow>, INeedSafeSubscription
    {
        #region Fields

        private readonly IMessageBroker broker;
        private readonly IUserControlResolver userControlResolver;
        private readonly IDockableWindowsManagerFactory dockableWindowsManagerFactory;
        private readonly IKeyboard keyboard;

        #endregion

        #region Constructors and Destructors

        public ShowMetroMessageBoxInsideWindowHandler(
            IMessageBroker broker,
            IUserControlResolver userControlResolver,
            IDockableWindowsManagerFactory dockableWindowsManager,
            IKeyboard keyboard)
        {
            this.broker = broker;
            this.userControlResolver = userControlResolver;
            this.dockableWindowsManagerFactory = dockableWindowsManager;
            this.keyboard = keyboard;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowMetroMessageBoxInsideWindow message)
        {
            // Captured by the initializer below. The callbacks and the Result read at the end all
            // use this instance.
            MetroMessageBoxInsideWindowViewModel viewModel = null;

            var metroMessageBox = userControlResolver
                .GetUserControl<MetroMessageBoxInsideWindowView, MetroMessageBoxInsideWindowViewModel>(
                    vm =>
                    {
                        vm.Initialize(message.Message, message.Title, message.Buttons, message.Image, message.CloseTimeoutInSeconds);
                        viewModel = vm;
                    });

            var shown = false;
            try
            {
                var dockingManager = this.dockableWindowsManagerFactory.Create();
                var senderModel = sender as AbstractViewModel;
                if (senderModel != null)
                {
                    var window = dockingManager.GetWindowOfContent(senderModel);
                    dockingManager.SetViewLockedForOpenMessage(senderModel, false);
                    try
                    {
                        // The box takes the window's Width and Height, not its ActualWidth and
                        // ActualHeight. If window is null, reading Width throws before shown is
                        // set, which sends control to the main-window fallback in the catch block.
                        metroMessageBox.Width = window.Width;
                        shown = true;
                        MetroMessagePopupView.Show(this.broker, this.keyboard, metroMessageBox, window, window.Width, window.Height, () => viewModel.CanOk, viewModel.Ok, () => viewModel.CanCancel, viewModel.Cancel);
                    }
                    finally
                    {
                        // The view lock is restored whether Show returns normally or throws.
                        dockingManager.SetViewLockedForOpenMessage(senderModel, true);
                    }
                }
                else if (Application.Current.MainWindow != null)
                {
                    dockingManager.SetViewLockedForOpenMessage(null, false);
                    try
                    {
                        // The same sizing as above is used, taken from the main window.
                        metroMessageBox.Width = Application.Current.MainWindow.Width;
                        shown = true;
                        MetroMessagePopupView.Show(this.broker, this.keyboard, metroMessageBox, Application.Current.MainWindow, Application.Current.MainWindow.Width, Application.Current.MainWindow.Height, () => viewModel.CanOk, viewModel.Ok, () => viewModel.CanCancel, viewModel.Cancel);
                    }
                    finally
                    {
                        dockingManager.SetViewLockedForOpenMessage(null, true);
                    }
                }
            }
            catch (Exception)
            {
                // The catch block never rethrows. A failure after shown was set is swallowed, and
                // execution goes on to read the result.
                if (!shown && Application.Current.MainWindow != null)
                {
                    metroMessageBox.Width = Application.Current.MainWindow.Width;
                    MetroMessagePopupView.Show(this.broker, this.keyboard, metroMessageBox, Application.Current.MainWindow, Application.Current.MainWindow.Width, Application.Current.MainWindow.Height, () => viewModel.CanOk, viewModel.Ok, () => viewModel.CanCancel, viewModel.Cancel);
                }
            }

            // Writing Result onto the message is how the choice becomes available to the code that
            // broadcast it.
            message.Result = viewModel.Result;

            // The control is released only when this point is reached; an exception escaping the
            // fallback Show skips it.
            if (metroMessageBox != null)
            {
                userControlResolver.Release(metroMessageBox);
            }
        }

        #endregion
    }
}
