/*
 * Gives the atomic live control a view-model with no logic of its own. It takes eleven services
 * and passes them all to AtomicPtzViewModel, and all of its behaviour comes from that base.
 */
namespace Spark.UserControls.Presentation
{
    using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
    #region Using directives

    using Spark.Cameras.Services;
    using Spark.Membership;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Windows.Presentation.ComponentModel;
    using Spark.UserControls.Services;
    using Spark.DAL;

    #endregion

    /// <summary>
    /// ViewModel for the atomic Live Control
    /// </summary>
    public class AtomicLiveViewModel : AtomicPtzViewModel
    {
        /// <summary>
        /// The base constructor takes the parameters in a different order from this one, so a new
        /// dependency has to be added in both lists and kept aligned by type.
        /// </summary>
        public AtomicLiveViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IMembershipFactory membershipFactory,
            IViewModelResolver viewModelResolver,
            Spark.UserControls.IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            ISystemTouchSupported systemTouchSupported,
            IBufferingMonitor bufferingMonitor,
            IInitializeParametersResolver initializeParametersResolver,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported,
            viewModelResolver, cameraHealthMonitorFactory, membershipFactory, bufferingMonitor, initializeParametersResolver, commonSettingsFactory)
        {
        }

    }
}
