/*
 * Extends the PTZ camera live view with two commands that both stop the stream and are enabled
 * only while CanStop is true; Close also asks for the camera's document to be closed, identified
 * by its content id.
 */
using System;
using Spark.Cameras.Services;
using Spark.DAL;
using Spark.Membership;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls.Presentation
{
    public class CameraLiveViewModel : AbstractPtzCameraLiveViewModel
    {
        public CameraLiveViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IConventionsHandler conventions, IRenderingPerfomanceMonitor renderingPerformanceMonitor,
                                   ISystemTouchSupported systemTouchSupported,
                                   IViewModelResolver viewModelResolver,
                                   ICameraHealthMonitorFactory cameraHealthMonitorFactory, IMembershipFactory membershipFactory, IBufferingMonitor bufferingMonitor,
                                   IInitializeParametersResolver initializeParametersResolver,
                                   ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, membershipFactory, bufferingMonitor, initializeParametersResolver, commonSettingsFactory)
        {
            // Hide stops the stream and keeps the document open, so it can be shown again later.
            this.HideCommand = DelegateCommand.Create()
                    .OnExecute(o => this.Stop())
                    .OnCanExecute(o => this.CanStop);

            this.CloseCommand = DelegateCommand.Create()
                    .OnExecute(o =>
                               {
                                   this.Stop();
                                   // Stop runs first, so the stream is already stopped if parsing
                                   // the id fails; new Guid throws when ContentId is null or is
                                   // not a GUID string, and then no close request is broadcast.
                                   this.broker.Broadcast(this, new Utils.Messaging.CloseDocumentRequested(new Guid(this.ContentId)));
                               })
                    .OnCanExecute(o => this.CanStop);
        }
    }
}
