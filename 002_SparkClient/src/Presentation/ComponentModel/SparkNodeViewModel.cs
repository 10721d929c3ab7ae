using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Base of the device list's nodes (recorders, CIAS nodes): a device tree item with the address it is shown and sorted by.
    /// </summary>
    public abstract class SparkNodeViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        protected SparkNodeViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
        }

        public string IpAddress
        {
            get { return GetPropertyValue(() => IpAddress); }
            protected set { SetPropertyValue(() => IpAddress, value); }
        }
    }
}
