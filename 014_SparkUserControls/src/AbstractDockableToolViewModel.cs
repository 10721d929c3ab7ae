using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls
{
    /// <summary>
    /// A dockable view model the docking manager keeps among its tools: shown or hidden in its anchor rather than closed.
    /// </summary>
    public abstract class AbstractDockableToolViewModel : AbstractDockableViewModel
    {
        protected AbstractDockableToolViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => DockingItemCategory, DockingItemCategory.Tool);
            SetInitialPropertyValue(() => DockingRegion, DockingRegions.Tools);
            SetInitialPropertyValue(() => IsVisible, true);
        }

        public bool IsVisible
        {
            get { return GetPropertyValue(() => IsVisible); }
            set { SetPropertyValue(() => IsVisible, value); }
        }
    }
}
