using Spark.Cameras.Services;
using Spark.DAL;
using Spark.Membership;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>Base of the legacy camera live tiles that drive PTZ.</summary>
    public abstract class AbstractPtzCameraLiveViewModel : AbstractCameraLiveViewModel
    {
        protected readonly IInitializeParametersResolver initializeParametersResolver;

        protected AbstractPtzCameraLiveViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IMembershipFactory membershipFactory,
            IBufferingMonitor bufferingMonitor,
            IInitializeParametersResolver initializeParametersResolver,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, membershipFactory, bufferingMonitor, commonSettingsFactory)
        {
            this.initializeParametersResolver = initializeParametersResolver;
        }
    }
}
