/*
 * A view model for an unreachable-device display that exposes one bindable Message. The
 * constructor presets Message to the localized "device is unreachable" text, and callers may
 * replace it through the setter, which raises change notification through the base property store.
 */
using Spark.Localization;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{
    public class UnreachableDeviceViewModel : AbstractViewModel
    {
        public UnreachableDeviceViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The initial value lets a bound view show text before anyone sets Message.
            SetInitialPropertyValue(() => this.Message, Strings.DeviceIsUnreachable);
        }

        #region Properties

        public string Message
        {
            get { return this.GetPropertyValue(() => this.Message); }
            set { this.SetPropertyValue(() => this.Message, value); }
        }

        #endregion
    }
}
