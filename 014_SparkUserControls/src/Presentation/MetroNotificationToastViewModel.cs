using System;
using System.Windows.Input;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// A toast notification: its message, the action that handles it (when given) and closing.
    /// </summary>
    public class MetroNotificationToastViewModel : AbstractViewModel
    {
        private Action notificationHandlerAction;

        public MetroNotificationToastViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => Message, string.Empty);

            HandleNotificationCommand = DelegateCommand.Create().OnExecute(o => HandleNotification()).OnCanExecute(o => CanHandleNotification);
            CloseCommand = DelegateCommand.Create().OnExecute(o => Close());
        }

        public void Initialize(string message, Action notificationHandlerAction)
        {
            Message = message;
            this.notificationHandlerAction = notificationHandlerAction;
            OnPropertyChanged(() => CanHandleNotification);
        }

        public string Message
        {
            get { return GetPropertyValue(() => Message); }
            private set { SetPropertyValue(() => Message, value); }
        }

        public ICommand HandleNotificationCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public bool CanHandleNotification
        {
            get { return notificationHandlerAction != null; }
        }

        /// <summary>Runs the notification's action, then closes the toast.</summary>
        public void HandleNotification()
        {
            notificationHandlerAction?.Invoke();
            Close();
        }

        public void Close()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }
    }
}
