using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Media;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.Sdk;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Cameras.Services;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the legacy camera tiles (001's <see cref="ICamera"/>): the camera whose media source the tile
    /// plays, its status, and stopping it.
    /// </summary>
    public abstract class AbstractCameraViewModel : AbstractTileBaseViewModel
    {
        protected readonly IConventionsHandler conventions;
        protected readonly IRenderingPerfomanceMonitor renderingPerformanceMonitor;
        protected readonly IViewModelResolver viewModelResolver;
        protected readonly ICameraHealthMonitorFactory cameraHealthMonitorFactory;

        protected ICamera camera;

        protected AbstractCameraViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.conventions = conventions;
            this.renderingPerformanceMonitor = renderingPerformanceMonitor;
            this.viewModelResolver = viewModelResolver;
            this.cameraHealthMonitorFactory = cameraHealthMonitorFactory;

            SetInitialPropertyValue(() => MediaSourceStatus, MediaSourceStatus.Uninitialized);
            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => CurrentStream, () => null);
            SetInitialPropertyValue(() => FullFrame, () => null);
            SetInitialPropertyValue(() => FrameTime, DateTime.MinValue);
            SetInitialPropertyValue(() => IsSdkInError, false);
            SetInitialPropertyValue(() => SdkErrorMessage, string.Empty);
        }

        /// <summary>The camera device the tile shows.</summary>
        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            protected set { SetPropertyValue(() => Device, value); }
        }

        /// <summary>The camera's stream (encoder) the tile shows.</summary>
        public IStream CurrentStream
        {
            get { return GetPropertyValue(() => CurrentStream); }
            protected set { SetPropertyValue(() => CurrentStream, value); }
        }

        /// <summary>The frame shown last.</summary>
        public ImageSource FullFrame
        {
            get { return GetPropertyValue(() => FullFrame); }
            set { SetPropertyValue(() => FullFrame, value); }
        }

        /// <summary>The time of the frame shown last.</summary>
        public DateTime FrameTime
        {
            get { return GetPropertyValue(() => FrameTime); }
            protected set { SetPropertyValue(() => FrameTime, value); }
        }

        public bool IsSdkInError
        {
            get { return GetPropertyValue(() => IsSdkInError); }
            protected set { SetPropertyValue(() => IsSdkInError, value); }
        }

        public string SdkErrorMessage
        {
            get { return GetPropertyValue(() => SdkErrorMessage); }
            protected set { SetPropertyValue(() => SdkErrorMessage, value); }
        }

        /// <summary>The status of the camera's media source, as its status events report it.</summary>
        public MediaSourceStatus MediaSourceStatus
        {
            get { return GetPropertyValue(() => MediaSourceStatus); }
            protected set { SetPropertyValue(() => MediaSourceStatus, value); }
        }

        /// <summary>Takes the camera device and the stream (encoder) the tile shows.</summary>
        public virtual void Initialize(CameraViewModelInitializeParameters parameters)
        {
            Device = parameters.Camera;
            CurrentStream = Device == null ? null
                : Device.VideoInputs.SelectMany(vi => vi.VideoStreams).FirstOrDefault(vs => vs.Uid == parameters.EncoderUid);
        }

        /// <summary>A camera SDK command failed: the tile shows the error, and a message box when asked.</summary>
        protected virtual void ManageSdkSparkSdkException(SparkSdkException exception, bool signalErrorWithMessageBox = false)
        {
            if (exception == null)
            {
                return;
            }
            this.dispatcher.SafeAccess(() => SetSdkError(exception.Message, signalErrorWithMessageBox));
        }

        /// <summary>A camera SDK request failed on the network: the tile shows the error, and a message box when asked.</summary>
        protected virtual void ManageSdkWebException(WebException exception, bool signalErrorWithMessageBox = false)
        {
            if (exception == null)
            {
                return;
            }
            this.dispatcher.SafeAccess(() => SetSdkError(exception.Message, signalErrorWithMessageBox));
        }

        protected virtual void SetSdkError(string message, bool signalErrorWithMessageBox)
        {
            SdkErrorMessage = message;
            IsSdkInError = true;
            if (signalErrorWithMessageBox)
            {
                this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(message, Spark.Localization.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        /// <summary>Sets the camera the tile plays and follows its status.</summary>
        protected virtual void SetCamera(ICamera newCamera)
        {
            if (this.camera != null)
            {
                this.camera.OnStatusChanged -= mediaSource_OnStatusChanged;
            }

            this.camera = newCamera;

            if (this.camera != null)
            {
                this.camera.OnStatusChanged += mediaSource_OnStatusChanged;
                MediaSourceStatus = this.camera.Status;
            }
            else
            {
                MediaSourceStatus = MediaSourceStatus.Uninitialized;
            }
        }

        protected virtual void mediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            this.dispatcher.SafeAccess(() => MediaSourceStatus = e.NewStatus);
        }

        public virtual bool CanStop
        {
            get { return this.camera != null && !this.camera.IsStopped && !this.camera.IsStopping; }
        }

        public virtual void Stop()
        {
            if (this.camera != null)
            {
                this.camera.Stop();
            }
        }

        public virtual void WaitForStop()
        {
            if (this.camera != null)
            {
                this.camera.WaitForStop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.camera != null)
            {
                this.camera.OnStatusChanged -= mediaSource_OnStatusChanged;
            }
            base.Dispose(disposing);
        }
    }
}
