using System;
using System.Threading;
using Spark.Cameras;
using Spark.Cameras.Services;
using Spark.Sdk.Cameras.VirtualPtz;
using Spark.Utils.MVVM.Behaviour;
using Spark.UserControls.Behaviour;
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

        /// <summary>The camera as a PTZ camera; null when it drives no PTZ.</summary>
        protected IVirtualPtzCamera ptzCamera;

        protected Thread ptzCommandsThread;
        protected ManualResetEvent ptzCommandsThreadStopEvent;

        protected override void SetCamera(ICamera newCamera)
        {
            base.SetCamera(newCamera);
            this.ptzCamera = newCamera as IVirtualPtzCamera;
        }

        #region ptz commands thread

        protected virtual bool IsPtzCommandsThreadRunning
        {
            get { return this.ptzCommandsThread != null && this.ptzCommandsThread.IsAlive; }
        }

        /// <summary>Starts the thread that follows the camera's PTZ position.</summary>
        protected virtual void StartPtzCommandsThread()
        {
            this.ptzCommandsThreadStopEvent = new ManualResetEvent(false);
            this.ptzCommandsThread = new Thread(PtzCommandsThreadMain);
            this.ptzCommandsThread.Name = "PtzCommandsThread";
            this.ptzCommandsThread.IsBackground = true;
            this.ptzCommandsThread.Start();
        }

        protected virtual void StopPtzCommandsThread()
        {
            if (IsPtzCommandsThreadRunning)
            {
                this.ptzCommandsThreadStopEvent.Set();
                this.ptzCommandsThread.Join(1500);
            }
            this.ptzCommandsThread = null;
        }

        private void PtzCommandsThreadMain()
        {
            var stopEvent = this.ptzCommandsThreadStopEvent;
            while (stopEvent != null && !stopEvent.WaitOne(PtzPositionPollInterval))
            {
                var camera = this.ptzCamera;
                if (camera != null && camera.IsPlaying)
                {
                    try
                    {
                        SetPtzPosition(camera.GetPosition());
                    }
                    catch (Exception)
                    {
                        // the camera may be unreachable meanwhile: the next round reads it again
                    }
                }
            }
        }

        private const int PtzPositionPollInterval = 500;

        protected virtual void SetPtzPosition(MoveTo ptzPosition) { }

        protected virtual void onPtzPositionChanged() { }

        #endregion

        #region ptz moves

        public virtual void Move(int? x, int? y, MoveMethod moveMethod)
        {
            if (this.ptzCamera != null)
            {
                this.ptzCamera.Move(x, y, moveMethod);
            }
        }

        public virtual void MoveTo(int? w, int? h, int? x, int? y, Reference reference, MoveToMethod moveMethod = MoveToMethod.Instant, int t = 1)
        {
            if (this.ptzCamera != null)
            {
                this.ptzCamera.MoveTo(w, h, x, y, reference, moveMethod, t);
            }
        }

        #endregion

        #region mouse, touch and joystick (the PTZ tiles give them their meaning)

        public virtual bool CanEnablePtzZoomBox { get { return false; } }
        public virtual void EnablePtzZoomBox() { }
        public virtual void ImageSizeChangedHandler(object o) { }
        public virtual bool CanMouseWheel { get { return false; } }
        public virtual void MouseWheel(MouseWheelBehaviourArgs args) { }
        public virtual void Pinch() { }
        public virtual bool CanMouseLeftButtonDown { get { return false; } }
        public virtual void MouseLeftButtonDown(MouseLeftButtonDownBehaviourArgs args) { }
        public virtual bool CanMouseLeftButtonUp { get { return false; } }
        public virtual void MouseLeftButtonUp() { }
        public virtual bool CanMouseMove { get { return false; } }
        public virtual void MouseMove(MouseMoveBehaviourArgs args) { }
        public virtual void MouseRightButtonDown(MouseRightButtonDownBehaviourArgs args) { }
        public virtual void MouseRightButtonUp() { }
        public virtual bool CanResetPtzZoom { get { return false; } }
        public virtual void ResetPtzZoom() { }
        public virtual bool CanJoystickLeftButtonMouseDown { get { return false; } }
        public virtual void JoystickLeftButtonMouseDown() { }
        public virtual bool CanJoystickRightButtonMouseDown { get { return false; } }
        public virtual void JoystickRightButtonMouseDown() { }
        public virtual bool CanJoystickTopButtonMouseDown { get { return false; } }
        public virtual void JoystickTopButtonMouseDown() { }
        public virtual bool CanJoystickBottomButtonMouseDown { get { return false; } }
        public virtual void JoystickBottomButtonMouseDown() { }
        public virtual void PtzSliderZoom(SliderValueBehaviourArgs args) { }
        public virtual void MouseDownOnOverview(OverviewMouseDownBehaviourArgs args) { }
        public virtual bool CanMouseDown { get { return false; } }
        public virtual void MouseDown(MouseDownBehaviourArgs args) { }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopPtzCommandsThread();
            }
            base.Dispose(disposing);
        }
    }
}
