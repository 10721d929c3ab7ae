using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spark.Cameras;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.Tools.Ptz;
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
using Size = System.Windows.Size;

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

            ptzPosition = new MoveTo();
            lastPtzPosition = new MoveTo();
            ptzPositionLockObject = new object();
            isMovingVectorEnable = true;

            SetInitialPropertyValue(() => IsVirtualPtzActive, false);
            SetInitialPropertyValue(() => PtzOverviewViewModel, () => null);
            SetInitialPropertyValue(() => IsPtzOverviewVisible, false);
            SetInitialPropertyValue(() => ImageControlSize, Size.Empty);
            SetInitialPropertyValue(() => TileSize, Size.Empty);
            SetInitialPropertyValue(() => PtzSliderValue, 2.0);
            SetInitialPropertyValue(() => PtzSliderMaximumValue, 0.0);
            SetInitialPropertyValue(() => IsZoomSliderVisible, false);
            SetInitialPropertyValue(() => IsShowPtzMoveButtons, false);
            SetInitialPropertyValue(() => IsOpenStreamStatistics, false);
            SetInitialPropertyValue(() => PtzMovingVectorModule, 0.0);
            SetInitialPropertyValue(() => IsPtzMovingVectorVisible, false);
            SetInitialPropertyValue(() => IsPtzZoomBoxVisible, false);
            SetInitialPropertyValue(() => PtzZoomBoxLeft, 0.0);
            SetInitialPropertyValue(() => PtzZoomBoxTop, 0.0);
            SetInitialPropertyValue(() => PtzZoomBoxWidth, 0.0);
            SetInitialPropertyValue(() => PtzZoomBoxHeight, 0.0);
            SetInitialPropertyValue(() => PtzZoomBoxRight, 0.0);
            SetInitialPropertyValue(() => PtzZoomBoxBottom, 0.0);

            if (broker != null)
            {
                broker.Subscribe<ShowTextOnSnapshotImage>(this, InvocationModel.Default, (s, m) =>
                {
                    this.isTextOnSnapshotImageVisible = m.IsTextOnSnapshotImageVisible;
                    this.textPosition = m.TextPosition;
                });
            }
        }

        protected const string VIRTULPTZ_STRING = "VirtualPTZ";
        protected const double PINCH_ZOOM_VALUE = 0.1;

        #region ptz state

        /// <summary>The sensor of the camera: its resolution is the full frame the PTZ window moves in.</summary>
        protected Sensor sensorInfo;

        /// <summary>The PTZ window the camera reported last, and the one before it.</summary>
        protected MoveTo ptzPosition;
        protected MoveTo lastPtzPosition;
        protected object ptzPositionLockObject;

        /// <summary>The image control that shows the video, and its parent.</summary>
        protected Image sourceImage;
        protected Point imageTopLeftPointOnTheParent;
        protected Point imageBottomRight;

        /// <summary>The continuous move the PTZ commands thread sends (speeds in percent, -100..100).</summary>
        protected int xSpeedForMoveLinear;
        protected int ySpeedForMoveLinear;
        /// <summary>Sends the continuous move again even when its speeds did not change.</summary>
        protected volatile bool forceMove;
        protected volatile bool ptzIsLeftMouseButtonPressed;

        protected Point ptzMouseDownPoint;
        protected double ptzCurrentMouseXPosition;
        protected double ptzCurrentMouseYPosition;
        protected Point gridMousePosition;
        protected bool isMovingVectorEnable;
        protected bool isMovingVectorActive;
        protected UIElement mouseDownInitialSource;
        protected bool ptzSliderZoomIsEnabled;

        protected uint fingerCount;
        protected TouchPoint touchPointOfFinger1;
        protected TouchPoint touchPointOfFinger2;
        protected double touchPointDistance;

        /// <summary>Whether the snapshot carries the camera name and time, and where (ShowTextOnSnapshotImage).</summary>
        protected bool isTextOnSnapshotImageVisible;
        protected System.Drawing.ContentAlignment textPosition;

        /// <summary>True while the camera drives a virtual PTZ.</summary>
        public bool IsVirtualPtzActive
        {
            get { return GetPropertyValue(() => IsVirtualPtzActive); }
            protected set { SetPropertyValue(() => IsVirtualPtzActive, value); }
        }

        /// <summary>The overview of the full sensor frame, with the PTZ window as its thumb.</summary>
        public PtzOverviewViewModel PtzOverviewViewModel
        {
            get { return GetPropertyValue(() => PtzOverviewViewModel); }
            protected set { SetPropertyValue(() => PtzOverviewViewModel, value); }
        }

        public bool IsPtzOverviewVisible
        {
            get { return GetPropertyValue(() => IsPtzOverviewVisible); }
            set { SetPropertyValue(() => IsPtzOverviewVisible, value); }
        }

        /// <summary>The size of the image control that shows the video.</summary>
        public Size ImageControlSize
        {
            get { return GetPropertyValue(() => ImageControlSize); }
            set { SetPropertyValue(() => ImageControlSize, value); }
        }

        public Size TileSize
        {
            get { return GetPropertyValue(() => TileSize); }
            set { SetPropertyValue(() => TileSize, value); }
        }

        public double PtzSliderValue
        {
            get { return GetPropertyValue(() => PtzSliderValue); }
            set { SetPropertyValue(() => PtzSliderValue, value); }
        }

        public double PtzSliderMaximumValue
        {
            get { return GetPropertyValue(() => PtzSliderMaximumValue); }
            set { SetPropertyValue(() => PtzSliderMaximumValue, value); }
        }

        public bool IsZoomSliderVisible
        {
            get { return GetPropertyValue(() => IsZoomSliderVisible); }
            set { SetPropertyValue(() => IsZoomSliderVisible, value); }
        }

        public bool IsShowPtzMoveButtons
        {
            get { return GetPropertyValue(() => IsShowPtzMoveButtons); }
            set { SetPropertyValue(() => IsShowPtzMoveButtons, value); }
        }

        public bool IsOpenStreamStatistics
        {
            get { return GetPropertyValue(() => IsOpenStreamStatistics); }
            set { SetPropertyValue(() => IsOpenStreamStatistics, value); }
        }

        /// <summary>The length of the vector from the image centre to the mouse while the mouse drives the PTZ.</summary>
        public double PtzMovingVectorModule
        {
            get { return GetPropertyValue(() => PtzMovingVectorModule); }
            protected set { SetPropertyValue(() => PtzMovingVectorModule, value); }
        }

        public bool IsPtzMovingVectorVisible
        {
            get { return GetPropertyValue(() => IsPtzMovingVectorVisible); }
            set { SetPropertyValue(() => IsPtzMovingVectorVisible, value); }
        }

        public bool IsPtzZoomBoxVisible
        {
            get { return GetPropertyValue(() => IsPtzZoomBoxVisible); }
            set { SetPropertyValue(() => IsPtzZoomBoxVisible, value); }
        }

        public double PtzZoomBoxLeft
        {
            get { return GetPropertyValue(() => PtzZoomBoxLeft); }
            set { SetPropertyValue(() => PtzZoomBoxLeft, value); }
        }

        public double PtzZoomBoxTop
        {
            get { return GetPropertyValue(() => PtzZoomBoxTop); }
            set { SetPropertyValue(() => PtzZoomBoxTop, value); }
        }

        public double PtzZoomBoxWidth
        {
            get { return GetPropertyValue(() => PtzZoomBoxWidth); }
            set { SetPropertyValue(() => PtzZoomBoxWidth, value); }
        }

        public double PtzZoomBoxHeight
        {
            get { return GetPropertyValue(() => PtzZoomBoxHeight); }
            set { SetPropertyValue(() => PtzZoomBoxHeight, value); }
        }

        public double PtzZoomBoxRight
        {
            get { return GetPropertyValue(() => PtzZoomBoxRight); }
            set { SetPropertyValue(() => PtzZoomBoxRight, value); }
        }

        public double PtzZoomBoxBottom
        {
            get { return GetPropertyValue(() => PtzZoomBoxBottom); }
            set { SetPropertyValue(() => PtzZoomBoxBottom, value); }
        }

        /// <summary>PTZ commands go to the camera only while it drives a virtual PTZ.</summary>
        protected virtual bool CanSendPtzCommands
        {
            get { return this.ptzCamera != null && IsVirtualPtzActive; }
        }

        /// <summary>The mouse drives the PTZ along the vector from the image centre: its length sets the speed.</summary>
        protected virtual void UpdatePtzMovingVector(double x, double y)
        {
            PtzMovingVectorModule = Math.Sqrt(x * x + y * y);
            IsPtzMovingVectorVisible = true;
        }

        /// <summary>Ends the continuous move: the PTZ commands thread sends the stop.</summary>
        protected virtual void StopPtzContinuousMove()
        {
            ptzIsLeftMouseButtonPressed = false;
            xSpeedForMoveLinear = 0;
            ySpeedForMoveLinear = 0;
            PtzMovingVectorModule = 0;
        }

        #endregion

        #region snapshot helpers

        /// <summary>The image scaled to width x height, drawn inside a margin.</summary>
        protected static BitmapFrame CreateResizedImage(ImageSource source, int width, int height, int margin)
        {
            var rect = new Rect(margin, margin, width - margin * 2, height - margin * 2);

            var group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
            group.Children.Add(new ImageDrawing(source, rect));

            var drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawDrawing(group);
            }

            var resizedImage = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
            resizedImage.Render(drawingVisual);
            return BitmapFrame.Create(resizedImage);
        }

        /// <summary>The image with the text written on it at the given corner or side.</summary>
        protected BitmapSource AddTextToImage(BitmapSource image, string text, System.Drawing.ContentAlignment position)
        {
            double width = image.PixelWidth;
            double height = image.PixelHeight;
            double margin = Math.Max(4, height / 100);

            var formattedText = new FormattedText(text, SelectedCultureInfo ?? CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), Math.Max(12, height / 40), Brushes.White);

            double x;
            switch (position)
            {
                case System.Drawing.ContentAlignment.TopCenter:
                case System.Drawing.ContentAlignment.MiddleCenter:
                case System.Drawing.ContentAlignment.BottomCenter:
                    x = (width - formattedText.Width) / 2;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                case System.Drawing.ContentAlignment.MiddleRight:
                case System.Drawing.ContentAlignment.BottomRight:
                    x = width - formattedText.Width - margin;
                    break;
                default:
                    x = margin;
                    break;
            }

            double y;
            switch (position)
            {
                case System.Drawing.ContentAlignment.MiddleLeft:
                case System.Drawing.ContentAlignment.MiddleCenter:
                case System.Drawing.ContentAlignment.MiddleRight:
                    y = (height - formattedText.Height) / 2;
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                case System.Drawing.ContentAlignment.BottomCenter:
                case System.Drawing.ContentAlignment.BottomRight:
                    y = height - formattedText.Height - margin;
                    break;
                default:
                    y = margin;
                    break;
            }

            var drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(image, new Rect(0, 0, width, height));
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null,
                    new Rect(x - margin / 2, y, formattedText.Width + margin, formattedText.Height));
                drawingContext.DrawText(formattedText, new Point(x, y));
            }

            var imageWithText = new RenderTargetBitmap(image.PixelWidth, image.PixelHeight, 96, 96, PixelFormats.Pbgra32);
            imageWithText.Render(drawingVisual);
            return imageWithText;
        }

        #endregion

        /// <summary>The camera as a PTZ camera; null when it drives no PTZ.</summary>
        protected IVirtualPtzCamera ptzCamera;

        protected Thread ptzCommandsThread;
        protected ManualResetEvent ptzCommandsThreadStopEvent;

        protected override void SetCamera(ICamera newCamera)
        {
            StopPtzCommandsThread();

            base.SetCamera(newCamera);
            this.ptzCamera = newCamera as IVirtualPtzCamera;

            this.sensorInfo = null;
            if (this.ptzCamera != null && this.ptzCamera.IsVirtualPtzSupported)
            {
                try
                {
                    this.sensorInfo = this.ptzCamera.GetSensorInfo();
                }
                catch (Spark.Sdk.SparkSdkException sparkSdkException)
                {
                    ManageSdkSparkSdkException(sparkSdkException);
                }
                catch (System.Net.WebException webException)
                {
                    ManageSdkWebException(webException);
                }
            }

            IsVirtualPtzActive = this.sensorInfo != null && this.sensorInfo.Resolution != null;

            if (IsVirtualPtzActive)
            {
                if (PtzOverviewViewModel == null && this.viewModelResolver != null)
                {
                    PtzOverviewViewModel = this.viewModelResolver.GetViewModel<PtzOverviewViewModel>();
                }
                if (PtzOverviewViewModel != null)
                {
                    PtzOverviewViewModel.FullFrameImageSize = new Size(this.sensorInfo.Resolution.Width, this.sensorInfo.Resolution.Height);
                }
                StartPtzCommandsThread();
            }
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
            int lastX = 0, lastY = 0, round = 0;
            while (stopEvent != null && !stopEvent.WaitOne(PtzCommandsInterval))
            {
                var camera = this.ptzCamera;
                if (camera == null || !camera.IsPlaying)
                {
                    continue;
                }

                // the continuous move: the speeds while the mouse or a joystick button drives it, else the stop
                bool moving = ptzIsLeftMouseButtonPressed || IsPtzMovingVectorVisible;
                int x = moving ? xSpeedForMoveLinear : 0;
                int y = moving ? ySpeedForMoveLinear : 0;
                if (forceMove || x != lastX || y != lastY)
                {
                    forceMove = false;
                    lastX = x;
                    lastY = y;
                    Move(x, y, MoveMethod.Linear);
                }

                if (++round % (PtzPositionPollInterval / PtzCommandsInterval) == 0)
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

        private const int PtzCommandsInterval = 100;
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
                if (PtzOverviewViewModel != null && this.viewModelResolver != null)
                {
                    this.viewModelResolver.Release(PtzOverviewViewModel);
                }
            }
            base.Dispose(disposing);
        }
    }
}
