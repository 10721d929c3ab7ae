/*
 * Wraps one AlarmStatusType value as a selectable list entry that starts as New, unselected and
 * with an empty name. Initialize stores the status and builds the display Name from it with
 * ToStatusString. Status and Name therefore only match when both are set through Initialize.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class AlarmStatusViewModel : AbstractViewModel
    {
        private bool disposed;

        public AlarmStatusViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            // New stays the status until Initialize replaces it.
            SetInitialPropertyValue(() => Status, AlarmStatusType.New);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => Name, "");
        }

        /// <summary>
        /// Setting Status on its own does not refresh Name, so use this method to keep the two
        /// matched.
        /// </summary>
        public void Initialize(AlarmStatusType alarmStatus)
        {
            Status = alarmStatus;
            Name = alarmStatus.ToStatusString();
        }

        public AlarmStatusType Status
        {
            get { return GetPropertyValue(() => Status); }
            set { SetPropertyValue(() => Status, value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }
        
        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        /// <summary>
        /// Only marks the object as disposed. base.Dispose is called every time, even when the flag
        /// is already set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			if (!disposed)
			{
				disposed = true;
			}

			base.Dispose(disposing);
        }
    }
}
