using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Utils.Extensions;
using System.Net;
using Spark.Cameras.Messaging;
using Spark.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Cameras;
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
            SetInitialPropertyValue(() => Encoders, new ObservableCollection<MediaSourceEncoderViewModel>());
            SetInitialPropertyValue(() => SelectedEncoder, () => null);
            SetInitialPropertyValue(() => TimeZoneInfo, TimeZoneInfo.Local);
            SetInitialPropertyValue(() => ZoomLevel, 1d);
            SetInitialPropertyValue(() => TopLeftZoommedSource, new Point(0d, 0d));
            SetInitialPropertyValue(() => IsInRecording, false);
            SetInitialPropertyValue(() => ErrorMessage, string.Empty);
            SetInitialPropertyValue(() => CriticalErrorMessage, string.Empty);
            SetInitialPropertyValue(() => MediaSourceErrorMessage, string.Empty);
            SetInitialPropertyValue(() => SdkErrorMessage, string.Empty);
            SetInitialPropertyValue(() => FullFrame, () => null);

            GetPropertyMetadata(() => SelectedEncoder).OnChanged(pvc => CascadeNotificationSelectedEncoderChanged(pvc.OldValue, pvc.NewValue));
            GetPropertyMetadata(() => IsInRecording).OnChanged(pvc => CascadeNotificationIsInRecording(pvc.OldValue));
            GetPropertyMetadata(() => IsToolbarVisible).OnChanged(pvc => IsToolBarVisibleChanged(this, EventArgs.Empty));

            if (this.broker != null)
            {
                this.broker.Subscribe<ExportProcessDisconnectFromCameraHighQualityEncoders>(this, InvocationModel.Safe, (s, m) => ExportProcessDisconnectFromCameraHighQualityEncodersHandler(m));
            }
        }

        #region properties

        /// <summary>The camera device of the tile (client SDK).</summary>
        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            protected set { SetPropertyValue(() => Device, value); }
        }

        /// <summary>The encoders of the camera the tile can show.</summary>
        public ObservableCollection<MediaSourceEncoderViewModel> Encoders
        {
            get { return GetPropertyValue(() => Encoders); }
            protected set { SetPropertyValue(() => Encoders, value); }
        }

        public MediaSourceEncoderViewModel SelectedEncoder
        {
            get { return GetPropertyValue(() => SelectedEncoder); }
            set { SetPropertyValue(() => SelectedEncoder, value); }
        }

        /// <summary>The stream of the selected encoder.</summary>
        public IStream CurrentStream
        {
            get { return SelectedEncoder != null ? SelectedEncoder.Stream : null; }
        }

        /// <summary>Whether the camera is a supported model of the Spark brand.</summary>
        public bool IsSparkCamera
        {
            get
            {
                if (Device == null || string.IsNullOrWhiteSpace(Device.ProductCode))
                {
                    return false;
                }

                var cameraModelId = SupportedCameras.GetCameraModelIdByProductCode(Device.ProductCode);
                return cameraModelId != Guid.Empty && SupportedCameras.GetCameraBrandByCameraModelId(cameraModelId).CameraBrandId == SupportedCameras.CameraBrandIds.SPARK;
            }
        }

        public TimeZoneInfo TimeZoneInfo
        {
            get { return GetPropertyValue(() => TimeZoneInfo); }
            protected set { SetPropertyValue(() => TimeZoneInfo, value); }
        }

        public double ZoomLevel
        {
            get { return GetPropertyValue(() => ZoomLevel); }
            set { SetPropertyValue(() => ZoomLevel, value); }
        }

        /// <summary>The top left corner of the zoomed part of the image (pan and zoom).</summary>
        public Point TopLeftZoommedSource
        {
            get { return GetPropertyValue(() => TopLeftZoommedSource); }
            set { SetPropertyValue(() => TopLeftZoommedSource, value); }
        }

        /// <summary>The frame shown last.</summary>
        public ImageSource FullFrame
        {
            get { return GetPropertyValue(() => FullFrame); }
            set { SetPropertyValue(() => FullFrame, value); }
        }

        /// <summary>Time of the last frame shown, in the camera's time zone.</summary>
        public DateTime FrameTime
        {
            get { return GetPropertyValue(() => FrameTime); }
            protected set { SetPropertyValue(() => FrameTime, value); }
        }

        /// <summary>Time of the last frame shown.</summary>
        public DateTime UtcFrameTime
        {
            get { return GetPropertyValue(() => UtcFrameTime); }
            protected set { SetPropertyValue(() => UtcFrameTime, value); }
        }

        public bool IsInRecording
        {
            get { return GetPropertyValue(() => IsInRecording); }
            protected set { SetPropertyValue(() => IsInRecording, value); }
        }

        public bool ArePlaybackPerformancesCritical
        {
            get { return GetPropertyValue(() => ArePlaybackPerformancesCritical); }
            protected set { SetPropertyValue(() => ArePlaybackPerformancesCritical, value); }
        }

        public bool IsPlaying
        {
            get { return this.camera != null && this.camera.IsPlaying; }
        }

        public bool IsPaused
        {
            get { return this.camera != null && this.camera.IsPaused; }
        }

        public bool IsPausing
        {
            get { return this.camera != null && this.camera.IsPausing; }
        }

        public bool IsStopped
        {
            get { return this.camera == null || this.camera.IsStopped; }
        }

        public bool IsStoppedEndStream
        {
            get { return this.camera != null && this.camera.IsStoppedEndStream; }
        }

        public bool IsEndOfStream
        {
            get { return this.camera != null && this.camera.IsEndOfStream; }
        }

        #endregion

        #region errors

        public string ErrorMessage
        {
            get { return GetPropertyValue(() => ErrorMessage); }
            protected set { SetPropertyValue(() => ErrorMessage, value); }
        }

        public bool IsInError
        {
            get { return GetPropertyValue(() => IsInError); }
            protected set { SetPropertyValue(() => IsInError, value); }
        }

        public bool IsInCriticalError
        {
            get { return GetPropertyValue(() => IsInCriticalError); }
            protected set { SetPropertyValue(() => IsInCriticalError, value); }
        }

        public string CriticalErrorMessage
        {
            get { return GetPropertyValue(() => CriticalErrorMessage); }
            protected set { SetPropertyValue(() => CriticalErrorMessage, value); }
        }

        public bool IsCameraUnreachable
        {
            get { return GetPropertyValue(() => IsCameraUnreachable); }
            protected set { SetPropertyValue(() => IsCameraUnreachable, value); }
        }

        public bool IsMediaSourceInError
        {
            get { return GetPropertyValue(() => IsMediaSourceInError); }
            protected set { SetPropertyValue(() => IsMediaSourceInError, value); }
        }

        public uint MediaSourceErrorCode
        {
            get { return GetPropertyValue(() => MediaSourceErrorCode); }
            protected set { SetPropertyValue(() => MediaSourceErrorCode, value); }
        }

        public string MediaSourceErrorMessage
        {
            get { return GetPropertyValue(() => MediaSourceErrorMessage); }
            protected set { SetPropertyValue(() => MediaSourceErrorMessage, value); }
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

        /// <summary>Records an error of a client SDK command; shows it in a message box when asked.</summary>
        protected virtual void SetSdkError(string message, bool signalErrorWithMessageBox = false)
        {
            SdkErrorMessage = message;
            IsSdkInError = true;
            EvaluateErrors();

            if (signalErrorWithMessageBox)
            {
                this.broker.Dispatch(this, new ShowMetroMessageBoxInsideWindow(message, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error, 0u));
            }
        }

        protected virtual void ResetSdkError()
        {
            IsSdkInError = false;
            SdkErrorMessage = string.Empty;
            EvaluateErrors();
        }

        protected virtual void ResetMediaSourceError()
        {
            IsMediaSourceInError = false;
            MediaSourceErrorCode = 0u;
            MediaSourceErrorMessage = string.Empty;
            EvaluateErrors();
        }

        #endregion

        #region initialization

        /// <summary>Shows the camera of the parameters with the encoder they name (or the first one).</summary>
        public virtual void Initialize(CameraViewModelInitializeParameters parameters)
        {
            Device = parameters.Camera;

            Encoders.Clear();
            if (Device != null)
            {
                FillEncodersList();
            }

            SelectedEncoder = Encoders.FirstOrDefault(e => e.Uid == parameters.EncoderUid) ?? Encoders.FirstOrDefault();
        }

        protected bool IsEncoderSupported(Guid encoderUid)
        {
            return Encoders.Any(e => e.Uid == encoderUid);
        }

        #endregion

        /// <summary>The status of the camera's media source, as its status events report it.</summary>
        public MediaSourceStatus MediaSourceStatus
        {
            get { return GetPropertyValue(() => MediaSourceStatus); }
            protected set { SetPropertyValue(() => MediaSourceStatus, value); }
        }

        /// <summary>Sets the camera the tile plays and follows its status.</summary>
        protected virtual void SetCamera(ICamera newCamera)
        {
            DetachMediaSourceEventHandlers();

            this.camera = newCamera;

            if (this.camera != null)
            {
                AttachMediaSourceEventHandlers();
                MediaSourceStatus = this.camera.Status;
            }
            else
            {
                MediaSourceStatus = MediaSourceStatus.Uninitialized;
            }
        }

        protected virtual void AttachMediaSourceEventHandlers()
        {
            this.camera.OnStatusChanged += mediaSource_OnStatusChanged;
            this.camera.OnStart += mediaSource_OnStart;
            this.camera.OnStop += mediaSource_OnStop;
            this.camera.OnError += mediaSource_OnError;
            this.camera.OnNewVideoFrameBuffer += mediaSource_OnNewVideoFrameBuffer;
            this.camera.OnPlaybackCriticalPerformances += mediaSource_OnPlaybackCriticalPerformances;
        }

        protected virtual void DetachMediaSourceEventHandlers()
        {
            if (this.camera == null)
            {
                return;
            }

            this.camera.OnStatusChanged -= mediaSource_OnStatusChanged;
            this.camera.OnStart -= mediaSource_OnStart;
            this.camera.OnStop -= mediaSource_OnStop;
            this.camera.OnError -= mediaSource_OnError;
            this.camera.OnNewVideoFrameBuffer -= mediaSource_OnNewVideoFrameBuffer;
            this.camera.OnPlaybackCriticalPerformances -= mediaSource_OnPlaybackCriticalPerformances;
        }

        protected virtual void mediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            this.dispatcher.SafeAccess(() =>
            {
                MediaSourceStatus = e.NewStatus;
                OnPropertyChanged(() => IsPlaying);
                OnPropertyChanged(() => IsPaused);
                OnPropertyChanged(() => IsPausing);
                OnPropertyChanged(() => IsStopped);
                OnPropertyChanged(() => CanPause);
                OnPropertyChanged(() => CanStop);
            });
        }

        public virtual bool CanRecordingControls
        {
            get { return false; }
        }

        #region virtuals the camera tiles override

        /// <summary>Fills <see cref="Encoders"/> with the encoders of the camera.</summary>
        protected virtual void FillEncodersList()
        {
        }

        protected virtual void CascadeNotificationSelectedEncoderChanged(MediaSourceEncoderViewModel oldValue, MediaSourceEncoderViewModel newValue)
        {
        }

        protected virtual void CascadeNotificationIsInRecording(bool oldValue)
        {
        }

        protected virtual void IsToolBarVisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>Sums up the camera's errors: unreachable or SDK errors are critical, media source errors are not.</summary>
        protected virtual void EvaluateErrors()
        {
            if (IsCameraUnreachable)
            {
                CriticalErrorMessage = string.Format(Strings.CameraIsUnreachable, Device != null ? Device.Name : string.Empty);
            }
            else if (IsSdkInError)
            {
                CriticalErrorMessage = SdkErrorMessage;
            }
            else if (IsMediaSourceInError)
            {
                ErrorMessage = MediaSourceErrorMessage;
            }

            IsInCriticalError = IsCameraUnreachable || IsSdkInError;
            IsInError = IsMediaSourceInError;
        }

        protected virtual void ExportProcessDisconnectFromCameraHighQualityEncodersHandler(ExportProcessDisconnectFromCameraHighQualityEncoders message)
        {
        }

        protected virtual void CameraReady()
        {
            IsCameraUnreachable = false;
            EvaluateErrors();
        }

        protected virtual void CameraUnreachable()
        {
            IsCameraUnreachable = true;
            EvaluateErrors();
        }

        protected virtual void ManageSdkSparkSdkException(SparkSdkException exception, bool signalErrorWithMessageBox = false)
        {
            if (exception != null)
            {
                SetSdkError(exception.Message, signalErrorWithMessageBox);
            }
        }

        protected virtual void ManageSdkWebException(WebException exception, bool signalErrorWithMessageBox = false)
        {
            if (exception != null)
            {
                SetSdkError(exception.Message, signalErrorWithMessageBox);
            }
        }

        protected virtual void mediaSource_OnStart(object sender, EventArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => ResetMediaSourceError(), () => true);
        }

        protected virtual void mediaSource_OnStop(object sender, EventArgs e)
        {
        }

        protected virtual void mediaSource_OnError(object sender, MediaSourceErrorArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                MediaSourceErrorCode = e.ErrorCode;
                MediaSourceErrorMessage = StringsResource.GetErrorMessage(e.ErrorCode, e.ErrorDescription);
                IsMediaSourceInError = true;
                EvaluateErrors();
            }, () => true);
        }

        protected virtual void mediaSource_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e)
        {
            var utcFrameTime = e.Buffer.UtcFrameTime;
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                UtcFrameTime = utcFrameTime;
                FrameTime = utcFrameTime.SpecifyTimeZone(TimeZoneInfo);
            }, () => true);
        }

        protected virtual void mediaSource_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e)
        {
            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () => ArePlaybackPerformancesCritical = true, () => true);
        }

        protected virtual void ResetPlaybackCriticalPerformances()
        {
            if (this.camera != null)
            {
                this.camera.ResetPlaybackCriticalPerformances();
            }
        }

        #endregion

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

        public virtual bool CanPause
        {
            get { return this.camera != null && this.camera.IsPauseSupported && this.camera.IsPlaying; }
        }

        public virtual void Pause()
        {
            if (this.camera != null)
            {
                this.camera.Pause();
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
            if (disposing)
            {
                DetachMediaSourceEventHandlers();
            }
            base.Dispose(disposing);
        }
    }
}
