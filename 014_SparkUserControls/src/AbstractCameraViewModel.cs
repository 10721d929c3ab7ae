using System;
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
        }

        /// <summary>The status of the camera's media source, as its status events report it.</summary>
        public MediaSourceStatus MediaSourceStatus
        {
            get { return GetPropertyValue(() => MediaSourceStatus); }
            protected set { SetPropertyValue(() => MediaSourceStatus, value); }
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
