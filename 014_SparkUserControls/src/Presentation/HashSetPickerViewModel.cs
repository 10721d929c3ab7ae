/*
 * Abstract base for a dialog that shows a list of item view models and is closed with Ok or
 * Cancel. A derived class supplies the title, the grid header and the Ok action, and fills the
 * list by calling Initialize. Cancel closes the view by broadcasting a CloseViewRequest through
 * the message broker.
 */
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System.Collections.Generic;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.DAL;

namespace Spark.UserControls.Presentation
{
    public abstract class HashSetPickerViewModel : AbstractViewModel
    {
        private bool disposed = false;

        public HashSetPickerViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            :base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The factory gives each instance its own empty list, so ItemVMs is never null before
            // Initialize is called.
            SetInitialPropertyValue(() => ItemVMs, () => new List<HashSetPickerItemViewModel>());
        }

        public abstract string Title { get; }

        public abstract string ValueDataGridHeader { get; }

        public abstract void Ok();

        /// <summary>
        /// Protected so that only a derived class can set the items. The passed sequence replaces
        /// the current one as it is, without copying.
        /// </summary>
        protected void Initialize(IEnumerable<HashSetPickerItemViewModel> items)
        {
            ItemVMs = items;
        }

        public IEnumerable<HashSetPickerItemViewModel> ItemVMs
        {
            get { return GetPropertyValue(() => ItemVMs); }
            set { SetPropertyValue(() => ItemVMs, value); }
        }

        /// <summary>
        /// Always true, so Ok and Cancel are never disabled.
        /// </summary>
        public bool CanOk
        {
            get { return true; }
        }

        public bool CanCancel
        {
            get { return true; }
        }

        /// <summary>
        /// Only a close request is broadcast. Items are left unchanged and no Ok logic runs.
        /// </summary>
        public void Cancel()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
