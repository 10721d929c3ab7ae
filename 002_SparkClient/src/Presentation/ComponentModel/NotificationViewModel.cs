using log4net;
using Spark.DAL;
using Spark.UserControls;
using Spark.UserControls.Services.Notifications;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Topics.Radical.Observers;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// A viewmodel of a notification object
    /// </summary>
    internal class NotificationViewModel : AbstractViewModel
    {
        /// <summary>
        /// The log instance
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof(NotificationViewModel));

        /// <summary>
        /// The notification center service
        /// </summary>
        private readonly INotificationCenterService notificationCenterService;

        /// <summary>
        /// The notication this viewmodel represents
        /// </summary>
        private Notification n;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationViewModel" /> class.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">The system touch supported.</param>
        /// <param name="commonSettingsFactory">The common settings factory.</param>
        /// <param name="notificationCenterService">The notification center service</param>
        public NotificationViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory, INotificationCenterService notificationCenterService)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.notificationCenterService = notificationCenterService;

            this.SetInitialPropertyValue(() => this.TimeZoneInfo, TimeZoneInfo.Local);
            this.SetInitialPropertyValue(() => this.Occurence, DateTime.MinValue);
            this.SetInitialPropertyValue(() => this.Level, NotificationlLevel.Info);
            this.SetInitialPropertyValue(() => this.Message, string.Empty);
            this.SetInitialPropertyValue(() => this.Id, Guid.Empty);
            this.SetInitialPropertyValue(() => this.NotificationHandlerAction, () => null);

            PropertyObserver.For(this).Observe(vm => vm.SelectedCulture).Changed += (s, e) =>
                {
                    this.OnPropertyChanged(() => this.Occurence);
                };
        }


        #region Properties

        /// <summary>
        /// Determines whether this instance can dismiss notification.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can dismiss notification; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDismissNotification
        {
            get { return this.n != null; }
        }

        /// <summary>
        /// Dismisses the notification.
        /// </summary>
        public void DismissNotification()
        {
            if (this.n == null)
            {
                this.log.Error("Failed to dismiss current notification because it is NULL.");
            }

            this.notificationCenterService.DismissNotification(this.n);
        }

        /// <summary>
        /// Initializes the specified viewmodel
        /// from a job message.
        /// </summary>
        /// <param name="n"></param>
        public void Initialize(Notification n)
        {
            this.n = n;

            this.Occurence = n.Occurence;
            this.Id = n.Id;
            this.Level = n.Level;
            this.Message = n.Message;
            this.NotificationHandlerAction = n.NotificationHandlerAction;
        }

        /// <summary>
        /// Gets or sets the notification handler.
        /// </summary>
        /// <value>
        /// The notification handler action.
        /// </value>
        public Action NotificationHandlerAction
        {
            get { return this.GetPropertyValue(() => this.NotificationHandlerAction); }
            set { this.SetPropertyValue(() => this.NotificationHandlerAction, value); }
        }

        /// <summary>
        /// Gets/Sets the level of the job
        /// </summary>
        public NotificationlLevel Level
        {
            get { return this.GetPropertyValue(() => this.Level); }
            set { this.SetPropertyValue(() => this.Level, value); }
        }

        /// <summary>
        /// Gets/Sets the date/time the job has been signaled
        /// </summary>
        public DateTime Occurence
        {
            get
            {
                return this.GetPropertyValue(() => this.Occurence);
            }
            set
            {
                value = value.SpecifyTimeZone(TimeZoneInfo);
                this.SetPropertyValue(() => this.Occurence, value);
            }
        }

        /// <summary>
        /// Gets the time zone the notification occurs in.
        /// </summary>
        /// <value>
        /// The time zone info.
        /// </value>
        public TimeZoneInfo TimeZoneInfo
        {
            get { return this.GetPropertyValue(() => this.TimeZoneInfo); }
            set { this.SetPropertyValue(() => this.TimeZoneInfo, value); }
        }

        /// <summary>
        /// Gets/Sets the unique id of the job
        /// </summary>
        public Guid Id
        {
            get { return this.GetPropertyValue(() => this.Id); }
            set { this.SetPropertyValue(() => this.Id, value); }
        }

        /// <summary>
        /// Gets/Sets the message of the job
        /// </summary>
        public string Message
        {
            get { return this.GetPropertyValue(() => this.Message); }
            set { this.SetPropertyValue(() => this.Message, value); }
        }

        /// <summary>
        /// Determines whether this instance [can show notification details].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can show notification details]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanShowNotificationDetails
        {
            get { return this.NotificationHandlerAction != null; }
        }

        /// <summary>
        /// Shows the notification details.
        /// </summary>
        public void ShowNotificationDetails()
        {
            this.NotificationHandlerAction?.Invoke();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Calculates the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A signed number representing the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(this.Level,
                                              this.Message,
                                              this.Occurence,
                                              this.Id,
                                              this.NotificationHandlerAction);
        }

        /// <summary>
        /// Determines whether this instance and another specified object <see cref="NotificationViewModel" />, have the same value.
        /// </summary>
        /// <param name="obj">The <see cref="NotificationViewModel" /> to compare to this instance.</param>
        /// <returns>
        ///   <c>true</c> if the value of the value parameter is the same as the value of this instance; otherwise, <c>false</c>. If value is <c>null</c>, the method returns <c>false.</c>
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            var other = (NotificationViewModel)obj;
            return this.Level == other.Level
                && string.Equals(this.Message, other.Message)
                && this.Occurence == other.Occurence
                && this.Id == other.Id
                && object.Equals(this.NotificationHandlerAction, other.NotificationHandlerAction);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString()
        {
            return string.Format("({0}) [{1}] {2} @{3}", Id, Level, Message, Occurence.ToString("u"));
        }
        #endregion
    }
}
