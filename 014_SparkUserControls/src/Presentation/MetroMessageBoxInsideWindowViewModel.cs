using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Spark.DAL;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// The message box shown inside a window (ShowMetroMessageBoxInsideWindow): message, title, image and the
    /// buttons asked for. A button, Enter (Ok) or Escape (Cancel) sets Result and closes the popup; with a close
    /// timeout the box closes by itself as Escape would.
    /// </summary>
    public class MetroMessageBoxInsideWindowViewModel : AbstractViewModel
    {
        private MessageBoxButton buttons;
        private Timer closeTimer;
        private bool disposed;

        public MetroMessageBoxInsideWindowViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => Message, string.Empty);
            SetInitialPropertyValue(() => Title, string.Empty);
            SetInitialPropertyValue(() => Image, MessageBoxImage.None);
            SetInitialPropertyValue(() => Result, MessageBoxResult.None);

            YesCommand = DelegateCommand.Create().OnExecute(o => Yes());
            NoCommand = DelegateCommand.Create().OnExecute(o => No());
            OkCommand = DelegateCommand.Create().OnExecute(o => Ok());
            CancelCommand = DelegateCommand.Create().OnExecute(o => Cancel());
        }

        public void Initialize(string message, string title, MessageBoxButton buttons, MessageBoxImage image, uint closeTimeoutInSeconds)
        {
            this.buttons = buttons;
            Message = message;
            Title = title;
            Image = image;
            Result = MessageBoxResult.None;

            OnPropertyChanged(() => IsYesVisible);
            OnPropertyChanged(() => IsNoVisible);
            OnPropertyChanged(() => IsOkVisible);
            OnPropertyChanged(() => IsCancelVisible);

            if (closeTimeoutInSeconds > 0)
            {
                closeTimer = new Timer(closeTimeoutInSeconds * 1000.0) { AutoReset = false };
                closeTimer.Elapsed += (s, e) => dispatcher.SafeAccess(Cancel, () => !disposed);
                closeTimer.Start();
            }
        }

        public string Message
        {
            get { return GetPropertyValue(() => Message); }
            private set { SetPropertyValue(() => Message, value); }
        }

        public string Title
        {
            get { return GetPropertyValue(() => Title); }
            private set { SetPropertyValue(() => Title, value); }
        }

        public MessageBoxImage Image
        {
            get { return GetPropertyValue(() => Image); }
            private set { SetPropertyValue(() => Image, value); }
        }

        /// <summary>The button chosen; None until one is.</summary>
        public MessageBoxResult Result
        {
            get { return GetPropertyValue(() => Result); }
            private set { SetPropertyValue(() => Result, value); }
        }

        public bool IsYesVisible
        {
            get { return buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel; }
        }

        public bool IsNoVisible
        {
            get { return IsYesVisible; }
        }

        public bool IsOkVisible
        {
            get { return buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel; }
        }

        public bool IsCancelVisible
        {
            get { return buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel; }
        }

        public ICommand YesCommand { get; private set; }
        public ICommand NoCommand { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public void Yes()
        {
            Close(MessageBoxResult.Yes);
        }

        public void No()
        {
            Close(MessageBoxResult.No);
        }

        public bool CanOk
        {
            get { return true; }
        }

        /// <summary>Enter: the affirmative button of the box (Yes where there is no OK).</summary>
        public void Ok()
        {
            Close(IsYesVisible ? MessageBoxResult.Yes : MessageBoxResult.OK);
        }

        public bool CanCancel
        {
            get { return true; }
        }

        /// <summary>Escape: Cancel where the box has it, else No, else OK.</summary>
        public void Cancel()
        {
            Close(IsCancelVisible ? MessageBoxResult.Cancel : IsNoVisible ? MessageBoxResult.No : MessageBoxResult.OK);
        }

        private void Close(MessageBoxResult result)
        {
            if (closeTimer != null)
            {
                closeTimer.Stop();
            }

            Result = result;
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && closeTimer != null)
                {
                    closeTimer.Dispose();
                    closeTimer = null;
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
