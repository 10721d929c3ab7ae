/*
 * Live view model for a single video input device that adds hide and close commands on top of the
 * live base class. Both commands share the CanStop condition and both stop the stream. The close
 * command also broadcasts a request to close the document whose id is this view model's ContentId.
 */
using System;
using System.Windows;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.Localization;
using Spark.Media;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;

namespace Spark.UserControls.Presentation {
    public class SingleVideoInputDeviceLiveViewModel : AbstractSingleVideoInputDeviceLiveViewModel {

        public SingleVideoInputDeviceLiveViewModel(
            global::Topics.Radical.ComponentModel.Messaging.IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            global::Topics.Radical.Windows.Presentation.ComponentModel.IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            IViewModelResolver viewModelResolver,
            IBlinkingService blinkingService,
            IBufferingMonitor bufferingMonitor,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, conventions, renderingPerformanceMonitor,
                   viewModelResolver, blinkingService, bufferingMonitor, clientSdkFactory, controlKeyboardManager, commonSettingsFactory) {
            // Hide only stops the stream and leaves the document open.
            this.HideCommand = DelegateCommand.Create().OnExecute(o => this.Stop()).OnCanExecute(o => this.CanStop);
            // Stop runs before the broadcast, so the stream is already halted when the close
            // request goes out.
            this.CloseCommand = DelegateCommand.Create().OnExecute(o =>
                                                                        {
                                                                            this.Stop();
                                                                            // ContentId must hold a GUID string. Guid.Parse
                                                                            // throws a FormatException otherwise, or an
                                                                            // ArgumentNullException on null, and by then Stop
                                                                            // has already run. The broker here is the
                                                                            // constructor argument that the lambda captures.
                                                                            broker.Broadcast(this, new CloseDocumentRequested(System.Guid.Parse(ContentId)));
                                                                        }).OnCanExecute(o => this.CanStop);
        }
    }
}
