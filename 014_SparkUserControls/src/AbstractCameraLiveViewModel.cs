using Spark.Cameras.Services;
using Spark.DAL;
using Spark.Membership;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>Base of the legacy camera live tiles: a camera tile with membership and buffering monitor.</summary>
    public abstract class AbstractCameraLiveViewModel : AbstractCameraViewModel
    {
        protected readonly IMembershipFactory membershipFactory;
        protected readonly IBufferingMonitor bufferingMonitor;

        protected AbstractCameraLiveViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IMembershipFactory membershipFactory,
            IBufferingMonitor bufferingMonitor,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, commonSettingsFactory)
        {
            this.membershipFactory = membershipFactory;
            this.bufferingMonitor = bufferingMonitor;
        }
    }
}
