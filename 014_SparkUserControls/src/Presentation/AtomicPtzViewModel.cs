/*
 * Drives a digitally zoomed view of a live camera stream. Wheel, pinch and slider input set a zoom
 * factor between ZOOM_MIN and ZOOM_MAX, plus pixel pan offsets that the view binds to. Mouse
 * drags, joystick buttons and overview clicks become move speeds or absolute MoveTo commands sent
 * to the camera. A background thread, woken through digitalPanWakeUpEvent whenever the
 * frame-buffer handler fires, shifts the digital pan while the camera's reported position sits at
 * a sensor edge. ptzPosition is shared under ptzPositionLockObject and moveX/moveY under
 * moveXandYlock. StartPtzCommandsThread creates the wake event and pan thread;
 * StopPtzCommandsThread signals the shared stop event, waits for both threads and disposes both
 * events.
 */
using log4net;
using Microsoft.Wpf.Interop.DirectX;
using Spark.Cameras;
using Spark.Cameras.Services;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.Sdk;
using Spark.Sdk.Cameras.VirtualPtz;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.UserControls.Services;
using System.Xml.Linq;
using System.Windows.Controls;
using Spark.Media;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Size = System.Windows.Size;
using Mouse = System.Windows.Input.Mouse;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Represents the object CameraLiveViewModel for a high-end camera on live mode.
    /// </summary>
    public class AtomicPtzViewModel : AbstractPtzCameraLiveViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AtomicPtzViewModel"/> class.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="dispatcher">The dispatcher</param>
        /// <param name="conventions">The conventions.</param>
        /// <param name="renderingPerformanceMonitor">The rendering performance monitor.</param>
        /// <param name="systemTouchSupported">ISystemTouchSupported service to determine if system computer is tactile.</param>
        /// <param name="viewModelResolver">The view model resolver.</param>
        /// <param name="cameraHealthMonitorFactory">Camera health monitor factory.</param>
        /// <param name="membershipFactory">Membership factory.</param>
        /// <param name="bufferingMonitor">The buffering monitor service.</param>
        /// <param name="initializeParametersResolver">The initializer parameters resolver</param>
        public AtomicPtzViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
            IConventionsHandler conventions, IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IMembershipFactory membershipFactory, IBufferingMonitor bufferingMonitor, IInitializeParametersResolver initializeParametersResolver,
            DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, membershipFactory, bufferingMonitor, initializeParametersResolver, commonSettingsFactory)
        {
            // The border offset starts at the origin until UpdateBlackBorderCoordinates measures
            // the layout. moveXandYlock must exist before Move, MoveTo or DigitalPan run, because
            // all three lock on it.
            blackBorderXYOffset = new Point();
            isPanOnOverview = false;
            overviewPanPoint = new Point();
            overviewPanPointToSensorPoint = new Point();

            // The slider runs one step above the zoom range because slider = zoom + 1. Zoom 1.0
            // maps to slider 2.0 and zoom 7.0 to slider 8.0; AtomicPtzZoom and the slider observer
            // below use the same offset.
            PtzSliderMaximumValue = ZOOM_MAX + 1;
            moveXandYlock = new object();

            // Seeds the property bag so the getters return these values before any setter runs.
            // Zoom starts at ZOOM_MIN (unzoomed), with no pan and a zero zoom center.
            SetInitialPropertyValue(() => this.AtomicPtzZoomValue, ZOOM_MIN);
            SetInitialPropertyValue(() => this.AtomicPtzDigitalPanXValue, 0.0);
            SetInitialPropertyValue(() => this.AtomicPtzDigitalPanYValue, 0.0);
            SetInitialPropertyValue(() => this.CenterXZoom, 0.0);
            SetInitialPropertyValue(() => this.CenterYZoom, 0.0);
            SetInitialPropertyValue(() => this.IsPtzZoomBoxEnable, false);

            // A new tile size or a change of virtual PTZ state drops the current zoom and pan. The
            // pan offsets are pixel values tied to the old layout. The border coordinates are then
            // measured again for the new layout.
            PropertyObserver.For(this)
                .Observe(m => m.TileSize)
                .Observe(m => m.IsVirtualPtzActive)
                .Changed += (m, p) => {
                    ResetPtzZoom();
                    UpdateBlackBorderCoordinates();
                };

            PropertyObserver.For(this)
                .Observe(m => m.PtzSliderValue)
                .Changed += (m, p) => {

                    // Maps the slider back to a zoom factor with zoom = slider - 1. Slider 2 is
                    // zoom 1.0, so it resets the view. Below 2, zoom is pinned at 1 and
                    // AtomicPtzZoom writes slider 2.0 back, which brings this observer round to
                    // the reset branch.
                    if (this.PtzSliderValue == 2)
                    {
                        ResetPtzZoom();
                    }
                    else if (this.PtzSliderValue < 2)
                    {
                        this.AtomicPtzZoomValue = 1;
                        AtomicPtzZoom();
                    }
                    else if (this.PtzSliderValue > 2)
                    {
                        // Example: slider 4.3 gives Math.Round(4.3 - 2 + 1, 1) = 3.3. The equality
                        // test stops a loop: AtomicPtzZoom writes the slider back, this observer
                        // fires again, sees the same zoom and does nothing.
                        var ptzSliderValue = Math.Round(this.PtzSliderValue - 2 + 1, 1);
                        if (this.AtomicPtzZoomValue != ptzSliderValue)
                        {
                            ZoomImageToCenterPoint(ptzSliderValue);
                        }
                    }
                };
        }
        #endregion

        /// <summary>
        /// No extra setup beyond the base class.
        /// </summary>
        public override void Initialize(CameraViewModelInitializeParameters parameters)
        {
            base.Initialize(parameters);
        }

        /// <summary>
        /// Runs for each frame-buffer notification and sets the manual-reset wake event, so the pan
        /// thread runs DigitalPan. After dispose, or before StartPtzCommandsThread has created the
        /// event, it does nothing. The pan thread resets the event only after DigitalPan returns,
        /// so frames that arrive during one pass add at most one more pass.
        /// </summary>
        private void camera_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e)
        {
            if (disposed)
            {
                return;
            }

            if (digitalPanWakeUpEvent != null)
            {
                digitalPanWakeUpEvent.Set();
            }
        }

        #region Properties

        /// <summary>
        /// Check if user is on mode PTZ box enable.
        /// </summary>
        public bool IsPtzZoomBoxEnable
        {
            get { return this.GetPropertyValue(() => this.IsPtzZoomBoxEnable); }
            set
            {
                // MouseLeftButtonDown and MouseMove only build the zoom box while this is true.
                // MouseLeftButtonUp sets it back to false, so the mode lasts for a single drag.
                this.SetPropertyValue(() => this.IsPtzZoomBoxEnable, value);
            }
        }

        /// <summary>
        /// Returns a speed for the digital pan, depending on the mouse module of movement.
        /// </summary>
        public double SpeedOfDigitalPan
        {
            get
            {
                // Example: a moving vector of module 90 gives 90 / 30 = 3.0. With a module of 0 or
                // less, the getter returns the constant 30 itself, not zero.
                if (this.PtzMovingVectorModule > 0)
                {
                    return this.PtzMovingVectorModule / SPEED_FACTOR_DIGITAL_MOVE_TO;
                }
                return SPEED_FACTOR_DIGITAL_MOVE_TO;
            }
        }

        /// <summary>
        /// Gets or sets the digital pan offset on the X axis.
        /// </summary>
        public double AtomicPtzDigitalPanXValue
        {
            get { return this.GetPropertyValue(() => this.AtomicPtzDigitalPanXValue); }
            set
            {
                // Pixel offset of the zoomed image inside its parent; negative values push the
                // image left. It is written from the UI thread and from the pan thread, which
                // routes its writes through dispatcher.SafeAccess.
                this.SetPropertyValue(() => this.AtomicPtzDigitalPanXValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the digital pan offset on the Y axis.
        /// </summary>
        public double AtomicPtzDigitalPanYValue
        {
            get { return this.GetPropertyValue(() => this.AtomicPtzDigitalPanYValue); }
            set
            {
                // Vertical counterpart of the X offset; negative values push the image up.
                // DigitalPan writes it through the dispatcher in the same way.
                this.SetPropertyValue(() => this.AtomicPtzDigitalPanYValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the digital zoom factor.
        /// </summary>
        public double AtomicPtzZoomValue
        {
            get { return this.GetPropertyValue(() => this.AtomicPtzZoomValue); }
            set
            {
                // ZoomImageToCenterPoint keeps this within ZOOM_MIN..ZOOM_MAX. It is a divisor in
                // UpdateBlackBorderCoordinates and in the snapshot crop, so it must not reach
                // zero.
                this.SetPropertyValue(() => this.AtomicPtzZoomValue, value);
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the zoom center.
        /// </summary>
        public double CenterXZoom
        {
            get { return this.GetPropertyValue(() => this.CenterXZoom); }
            set
            {
                // Only ResetPtzZoom writes these, as the image-space point that appears at the
                // parent's center.
                this.SetPropertyValue(() => this.CenterXZoom, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the zoom center.
        /// </summary>
        public double CenterYZoom
        {
            get { return this.GetPropertyValue(() => this.CenterYZoom); }
            set
            {
                this.SetPropertyValue(() => this.CenterYZoom, value);
            }
        }

        #endregion

        #region Commands

        #region MouseWheel

        /// <summary>
        /// Gets the MouseWheel boolean value.
        /// </summary>
        public override bool CanMouseWheel
        {
            get
            {
                // Wheel zoom, like the button and joystick commands below, is available only while
                // virtual PTZ is active.
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes MouseWheel command.
        /// </summary>
        public override void MouseWheel(MouseWheelBehaviourArgs args)
        {
            if (args != null)
            {
                // Wheel up adds PINCH_ZOOM_VALUE and wheel down subtracts 0.1. Example: zoom 1.0
                // with wheel down gives 0.9, which fails the ZOOM_MIN test, so the call is ignored
                // and the view stays unzoomed.
                double zoomValue = (args.MouseDelta > 0 ? PINCH_ZOOM_VALUE : -0.1) + this.AtomicPtzZoomValue;
                if (zoomValue >= ZOOM_MIN)
                {
                    if (zoomValue > ZOOM_MAX)
                    {
                        zoomValue = ZOOM_MAX;
                    }
                    else if (zoomValue < ZOOM_MIN)
                    {
                        zoomValue = ZOOM_MIN;
                    }
                    else
                    {
                        // Rounding to one decimal keeps the zoom in step with the slider's
                        // one-decimal values. The slider observer then finds the zoom equal and
                        // does not zoom a second time. Example: 2.9000000000000004 becomes 2.9.
                        zoomValue = Math.Round(zoomValue, 1);
                    }
                    ZoomImageToCenterPoint(zoomValue);
                }
            }
        }

        #endregion

        #region Pinch

        /// <summary>
        /// Pinch zoom from two touch points. The finger distance is rounded to whole pixels and
        /// compared with the distance at the last zoom step. Example: fingers at (0,0) and (30,40)
        /// give sqrt(900 + 1600) = 50. With a last distance of 50, distances from 45 to 55 change
        /// nothing, 56 zooms in and 44 zooms out. The stored distance moves only when a step
        /// happens, so slow finger movement adds up until it passes the 5-pixel band.
        /// </summary>
        public override void Pinch()
        {
            if ((touchPointOfFinger1 != null) && (touchPointOfFinger2 != null))
            {
                double valueSquared1 = Math.Round(Math.Pow(touchPointOfFinger2.Position.X - touchPointOfFinger1.Position.X, 2));
                double valueSquared2 = Math.Round(Math.Pow(touchPointOfFinger2.Position.Y - touchPointOfFinger1.Position.Y, 2));
                double result = Math.Round(Math.Sqrt(valueSquared1 + valueSquared2));

                if ((touchPointDistance + 5 < result) || (touchPointDistance - 5 > result))
                {
                    if (touchPointDistance < result)
                    {
                        ZoomImageToCenterPoint(this.AtomicPtzZoomValue + PINCH_ZOOM_VALUE);
                    }
                    else
                    {
                        ZoomImageToCenterPoint(this.AtomicPtzZoomValue - PINCH_ZOOM_VALUE);
                    }
                    touchPointDistance = result;
                }
            }
        }

        /// <summary>
        /// Zoom values outside ZOOM_MIN..ZOOM_MAX are dropped rather than clamped. A pinch at 7.0
        /// therefore stops zooming instead of overshooting.
        /// </summary>
        private void ZoomImageToCenterPoint(double zoomValue)
        {
            if (zoomValue >= ZOOM_MIN && zoomValue <= ZOOM_MAX)
            {
                Size imageControlSize = parentOfSourceImage.RenderSize;
                // TranslatePoint includes the current zoom and pan transform, so this yields the
                // unscaled image point now shown at the parent's center. That point is read before
                // the new zoom is applied, so the view stays centered on the same content.
                Point center = parentOfSourceImage.TranslatePoint(new Point(imageControlSize.Width / 2, imageControlSize.Height / 2), sourceImage);
                this.AtomicPtzZoomValue = zoomValue;

                // The pan places that image point, scaled by the new zoom, at the parent's center,
                // corrected by the initial border offset. Example: parent 800x600, center point
                // (400,300), border (0,0), zoom 2 gives X = -(800 - 400) = -400 and Y = -(600 -
                // 300) = -300.
                double horizontalTerm = -1 * (initBlackBorderImagePoint.X + ((center.X * this.AtomicPtzZoomValue) - imageControlSize.Width / 2));
                double verticalTerm = -1 * (initBlackBorderImagePoint.Y + ((center.Y * this.AtomicPtzZoomValue) - imageControlSize.Height / 2));

                this.AtomicPtzDigitalPanXValue = horizontalTerm;
                this.AtomicPtzDigitalPanYValue = verticalTerm;

                AtomicPtzZoom();
            }
        }

        /// <summary>
        /// Writes the slider back (slider = zoom + 1). It then corrects the pan so the zoomed image
        /// does not leave a gap on one side while it overflows the other side.
        /// </summary>
        private void AtomicPtzZoom()
        {
            this.PtzSliderValue = Math.Round(this.AtomicPtzZoomValue + 2 - 1, 1);

            imageTopLeftPointOnTheParent = sourceImage.TranslatePoint(new Point(0, 0), parentOfSourceImage);

            double distanceFromleft = imageTopLeftPointOnTheParent.X;
            // Left gap = image left edge in the parent. Right gap = parent width minus (left edge
            // + ImageControlSize.Width * zoom); a negative value means overflow.
            double distanceFromright = (parentOfSourceImage.ActualWidth) - (imageTopLeftPointOnTheParent.X + (ImageControlSize.Width * this.AtomicPtzZoomValue));

            if (distanceFromleft > 0 && distanceFromright < 0)
            {
                // Example: left 100, right -40 means the overflow is smaller than the gap.
                // Shifting by (100 + 40) / 2 = 70 leaves 30 on each side, centered. With left 20
                // and right -100, the image shifts 20 and ends flush left with 80 still
                // overflowing.
                if (distanceFromleft > Math.Abs(distanceFromright))
                {
                    this.AtomicPtzDigitalPanXValue -= (distanceFromleft - distanceFromright) / 2;
                }
                else
                {
                    this.AtomicPtzDigitalPanXValue -= distanceFromleft;
                }
            }
            else if (distanceFromright > 0 && distanceFromleft < 0)
            {
                if (distanceFromright > Math.Abs(distanceFromleft))
                {
                    this.AtomicPtzDigitalPanXValue += (-distanceFromleft + distanceFromright) / 2;
                }
                else
                {
                    this.AtomicPtzDigitalPanXValue += distanceFromright;
                }
            }

            double distanceFromtop = imageTopLeftPointOnTheParent.Y;
            double distanceFrombottom = (parentOfSourceImage.ActualHeight) - (imageTopLeftPointOnTheParent.Y + (ImageControlSize.Height * this.AtomicPtzZoomValue));

            // Same correction on the vertical axis, using the top and bottom gaps.
            if (distanceFromtop > 0 && distanceFrombottom < 0)
            {
                if (distanceFromtop > Math.Abs(distanceFrombottom))
                {
                    this.AtomicPtzDigitalPanYValue -= (distanceFromtop - distanceFrombottom) / 2;
                }
                else
                {
                    this.AtomicPtzDigitalPanYValue -= distanceFromtop;
                }
            }
            else if (distanceFrombottom > 0 && distanceFromtop < 0)
            {
                if (distanceFrombottom > Math.Abs(distanceFromtop))
                {
                    this.AtomicPtzDigitalPanYValue += (-distanceFromtop + distanceFrombottom) / 2;
                }
                else
                {
                    this.AtomicPtzDigitalPanYValue += distanceFrombottom;
                }
            }

            // After the pan correction, the border is measured again and the overview thumb is
            // sized from the visible extent. That extent is the parent's bottom-right in image
            // coordinates minus the absolute border offset.
            UpdateBlackBorderCoordinates();
            PtzOverviewViewModel.UpdateThumbSize(this.AtomicPtzZoomValue, blackBorderXYOffset, ImageControlSize, ptzPosition, imageBottomRight.X - Math.Abs(blackBorderXYOffset.X), imageBottomRight.Y - Math.Abs(blackBorderXYOffset.Y));
        }
        #endregion

        #region MouseLeftButtonDown

        /// <summary>
        /// Gets the MouseLeftButtonDown boolean value.
        /// </summary>
        public override bool CanMouseLeftButtonDown
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes MouseLeftButtonDown command.
        /// </summary>
        public override void MouseLeftButtonDown(MouseLeftButtonDownBehaviourArgs args)
        {
            // Acts only in zoom-box mode. It captures the mouse on the image so the drag keeps
            // reporting outside it. It then records the press point in the image parent's
            // coordinates as the fixed corner of the box. The toolbar is hidden unless stream
            // statistics are open, and the slider is hidden if enabled.
            if (args != null)
            {
                if (this.IsPtzZoomBoxEnable)
                {
                    Mouse.Capture(sourceImage);
                    // The drag cursor is built from the Cursors.blackprec resource bytes;
                    // MouseLeftButtonUp puts back the arrow cursor.
                    MemoryStream stream = new MemoryStream(Spark.Localization.Cursors.blackprec);
                    sourceImage.Cursor = new Cursor(stream);
                    mouseDownInitialSource = (UIElement)args.OriginalSource;
                    Point mousePoint = args.SenderElement.TranslatePoint(args.MousePosition, (UIElement)sourceImage.Parent);
                    ptzMouseDownPoint.X = mousePoint.X;
                    ptzMouseDownPoint.Y = mousePoint.Y;
                    this.IsPtzZoomBoxVisible = true;
                    if (!IsOpenStreamStatistics)
                    {
                        this.IsToolbarVisible = false;
                    }
                    if (ptzSliderZoomIsEnabled)
                    {
                        this.IsZoomSliderVisible = false;
                    }
                }
            }
        }
        #endregion

        #region MouseLeftButtonUp

        /// <summary>
        /// Gets the MouseLeftButtonUp boolean value.
        /// </summary>
        public override bool CanMouseLeftButtonUp
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes MouseLeftButtonUp command.
        /// </summary>
        public override void MouseLeftButtonUp()
        {
            // Ends any continuous move started by the move buttons or by the drag vector, and
            // shows the slider again.
            if (IsShowPtzMoveButtons)
            {
                StopPtzContinuousMove();
            }

            if (ptzSliderZoomIsEnabled)
            {
                this.IsZoomSliderVisible = true;
            }

            if (IsPtzMovingVectorVisible)
            {
                IsPtzMovingVectorVisible = false;
                StopPtzContinuousMove();
            }

            // The box rectangle is reset to the full image bounds only after a drag produced a
            // non-zero width and height: left and top go to 0, right and bottom to the image size.
            if (this.IsPtzZoomBoxVisible && this.PtzZoomBoxWidth > 0 && this.PtzZoomBoxHeight > 0)
            {

                if (ptzSliderZoomIsEnabled)
                {
                    this.IsZoomSliderVisible = true;
                }

                PtzZoomBoxLeft = 0;
                PtzZoomBoxTop = 0;
                PtzZoomBoxWidth = 0;
                PtzZoomBoxHeight = 0;
                PtzZoomBoxRight = this.ImageControlSize.Width;
                PtzZoomBoxBottom = this.ImageControlSize.Height;
                IsPtzZoomBoxVisible = false;
            }

            // These lines re-arm drag-vector moves, end the single-drag zoom-box mode, and restore
            // the cursor and mouse capture taken in MouseLeftButtonDown.
            ptzIsLeftMouseButtonPressed = false;
            isMovingVectorEnable = true;
            
            IsPtzZoomBoxEnable = false;
            sourceImage.ReleaseMouseCapture();
            sourceImage.Cursor = System.Windows.Input.Cursors.Arrow;
            isMovingVectorActive = false;
            sourceImage.ReleaseMouseCapture();
        }
        #endregion

        #region MouseMove

        /// <summary>
        /// Gets the MouseMove boolean value.
        /// </summary>
        public override bool CanMouseMove
        {
            get
            {
                // Always enabled, but MouseMove acts only when its own gating conditions hold.
                return true;
            }
        }

        /// <summary>
        /// Executes MouseMove command.
        /// </summary>
        public override void MouseMove(MouseMoveBehaviourArgs args)
        {
            if (args != null)
            {
                // Repeated reports of the same position are skipped. The working copy is clamped
                // to the image bounds. Example: image 640x480 and mouse at (-12,500) gives
                // (0,480).
                if (this.gridMousePosition != args.MousePosition)
                {
                    Point currentMousePosition = args.MousePosition;
                    if (currentMousePosition.X < 0)
                    {
                        currentMousePosition.X = 0;
                    }
                    else if (currentMousePosition.X > this.ImageControlSize.Width)
                    {
                        currentMousePosition.X = this.ImageControlSize.Width;
                    }
                    if (currentMousePosition.Y < 0)
                    {
                        currentMousePosition.Y = 0;
                    }
                    else if (currentMousePosition.Y > this.ImageControlSize.Height)
                    {
                        currentMousePosition.Y = this.ImageControlSize.Height;
                    }
                    // Drag handling needs all of these: left button held, overview visible, drag
                    // vector enabled and active, and move buttons hidden.
                    if (args.MouseLeftButton == MouseButtonState.Pressed &&
                        IsPtzOverviewVisible && isMovingVectorEnable && isMovingVectorActive && !IsShowPtzMoveButtons)
                    {
                        // Builds a normalized box from the fixed corner and the current point, so
                        // dragging up or left also works. Example: corner (200,150) and current
                        // (120,190) give dx -80 (left 120, width 80) and dy 40 (top 150, height
                        // 40).
                        if (this.IsPtzZoomBoxEnable)
                        {
                            currentMousePosition = args.SenderElement.TranslatePoint(currentMousePosition, (UIElement)sourceImage.Parent);

                            double ptzDistanceFromXAxis = currentMousePosition.X;
                            double ptzDistanceFromYAxis = currentMousePosition.Y;

                            double ptzDistanceFromXAxisFromMove = ptzDistanceFromXAxis - this.ptzMouseDownPoint.X;
                            double ptzDistanceFromYAxisFromMove = ptzDistanceFromYAxis - this.ptzMouseDownPoint.Y;

                            if (ptzDistanceFromXAxisFromMove > 0)
                            {
                                PtzZoomBoxLeft = ptzMouseDownPoint.X;
                                PtzZoomBoxWidth = ptzDistanceFromXAxisFromMove;
                            }
                            else
                            {
                                PtzZoomBoxLeft = ptzDistanceFromXAxis;
                                PtzZoomBoxWidth = Math.Abs(ptzDistanceFromXAxisFromMove);
                            }

                            if (ptzDistanceFromYAxisFromMove > 0)
                            {
                                PtzZoomBoxTop = ptzMouseDownPoint.Y;
                                PtzZoomBoxHeight = ptzDistanceFromYAxisFromMove;
                            }
                            else
                            {
                                PtzZoomBoxTop = ptzDistanceFromYAxis;
                                PtzZoomBoxHeight = Math.Abs(ptzDistanceFromYAxisFromMove);
                            }
                        }
                        else
                        {
                            // With touch input, any finger count other than one cancels the move
                            // and hides the vector. A two-finger pinch therefore zooms without
                            // also panning.
                            if (IsTouchControlEnable)
                            {
                                if(fingerCount != 1)
                                {
                                    StopPtzContinuousMove();
                                    if (ptzSliderZoomIsEnabled)
                                    {
                                        this.IsZoomSliderVisible = true;
                                    }
                                    IsPtzMovingVectorVisible = false;
                                    sourceImage.ReleaseMouseCapture();
                                    return;
                                }
                            }

                            // When zoomed, the scaled image is larger than its parent. The vector
                            // is then measured from the center of the visible parent area, not
                            // from the image center.
                            if (this.AtomicPtzZoomValue > ZOOM_MIN)
                            {
                                if(parentOfSourceImage != null) //to avoid a momentary null value after mouse double click on full screen
                                {
                                    currentMousePosition = args.SenderElement.TranslatePoint(currentMousePosition, parentOfSourceImage);

                                    double ptzDistanceFromXAxis = currentMousePosition.X - parentOfSourceImage.ActualWidth / 2;
                                    double ptzDistanceFromYAxis = currentMousePosition.Y - parentOfSourceImage.ActualHeight / 2;

                                    UpdatePtzMovingVector(ptzDistanceFromXAxis, ptzDistanceFromYAxis);
                                    ptzCurrentMouseXPosition = ptzDistanceFromXAxis;
                                    ptzCurrentMouseYPosition = ptzDistanceFromYAxis;
                                }
                            }
                            else
                            {
                                // Unzoomed, the vector is measured from the image center in the
                                // image's own coordinates.
                                double ptzDistanceFromXAxis = currentMousePosition.X - this.ImageControlSize.Width / 2;
                                double ptzDistanceFromYAxis = currentMousePosition.Y - this.ImageControlSize.Height / 2;

                                UpdatePtzMovingVector(ptzDistanceFromXAxis, ptzDistanceFromYAxis);
                                ptzCurrentMouseXPosition = ptzDistanceFromXAxis;
                                ptzCurrentMouseYPosition = ptzDistanceFromYAxis;
                            }

                            // Speeds are signed percentages of the image size. Example: width 800
                            // and offset +200 give 25, and offset -400 gives -50. A zero size
                            // divides by 1 so Convert.ToInt32 never receives an infinite value.
                            // DigitalPan reuses these values as pixel steps.
                            xSpeedForMoveLinear = Convert.ToInt32(ptzCurrentMouseXPosition * 1.0 / (this.ImageControlSize.Width != 0 ? this.ImageControlSize.Width : 1) * 100);
                            ySpeedForMoveLinear = Convert.ToInt32(ptzCurrentMouseYPosition * 1.0 / (this.ImageControlSize.Height != 0 ? this.ImageControlSize.Height : 1) * 100);
                        }
                    }
                }
                // Stores the raw position, before clamping, for the repeat check at the top.
                gridMousePosition = args.MousePosition;
            }
        }
        #endregion

        #region MouseRightButtonDown

        /// <summary>
        /// Executes MouseRightButtonDown command.
        /// </summary>
        public override void MouseRightButtonDown(MouseRightButtonDownBehaviourArgs args) { }
        #endregion

        #region MouseRightButtonUp

        /// <summary>
        /// Executes MouseRightButtonUp command.
        /// </summary>
        public override void MouseRightButtonUp() { }
        #endregion

        /// <summary>
        /// Measures the image against its parent on the dispatcher, because TranslatePoint and
        /// ActualWidth read WPF visuals owned by that thread. The offset is the image's top-left in
        /// the parent divided by zoom. Example: top-left (-300,50) at zoom 2 gives (-150,25). A
        /// non-positive X tells DigitalPan that the image reaches past the parent's left edge.
        /// </summary>
        private void UpdateBlackBorderCoordinates()
        {
            dispatcher.SafeAccess(delegate()
            {
                if (parentOfSourceImage != null)
                {
                    imageTopLeftPointOnTheParent = sourceImage.TranslatePoint(new Point(0, 0), parentOfSourceImage);
                    imageBottomRight = parentOfSourceImage.TranslatePoint(new Point(parentOfSourceImage.ActualWidth, parentOfSourceImage.ActualHeight), sourceImage);
                    blackBorderXYOffset = new Point(imageTopLeftPointOnTheParent.X / this.AtomicPtzZoomValue, imageTopLeftPointOnTheParent.Y / this.AtomicPtzZoomValue);
                    Console.WriteLine("imageTopLeftPointOnTheParent: " + imageTopLeftPointOnTheParent +
                        " imageBottomRight " + imageBottomRight + " blackBorderXYOffset " + blackBorderXYOffset + " AtomicPtzDigitalPanXValue " + this.AtomicPtzDigitalPanXValue);
                }
            });
        }

        #region ResetPtzZoom

        /// <summary>
        /// Gets the ResetPtzZoom boolean value.
        /// </summary>
        public override bool CanResetPtzZoom
        {
            get
            {
                // Reset stays available even when virtual PTZ is inactive.
                return true;
            }
        }

        /// <summary>
        /// Executes ResetPtzZoom command.
        /// </summary>
        public override void ResetPtzZoom()
        {
            // Returns to the unzoomed state: zoom ZOOM_MIN, slider 2.0 (the slider value for zoom
            // 1.0) and no pan.
            this.AtomicPtzZoomValue = ZOOM_MIN;
            this.PtzSliderValue = Math.Round(ZOOM_MIN + 1, 1);
            this.AtomicPtzDigitalPanXValue = 0.0;
            this.AtomicPtzDigitalPanYValue = 0.0;

            // The zoom center is recorded only once a parent element is known, in image
            // coordinates of the parent's midpoint.
            if (parentOfSourceImage != null)
            {
                Size imageControlSize = parentOfSourceImage.RenderSize;
                Point center = parentOfSourceImage.TranslatePoint(new Point(imageControlSize.Width / 2, imageControlSize.Height / 2), sourceImage);
                this.CenterXZoom = center.X;
                this.CenterYZoom = center.Y;
            }

            // With no digital zoom, the overview thumb matches the camera's reported position
            // exactly.
            if (this.PtzOverviewViewModel != null)
            {
                this.PtzOverviewViewModel.SetThumbPosition(this.ptzPosition);
            }
        }
        #endregion

        #region JoystickLeftButtonMouseDown

        /// <summary>
        /// Gets the JoystickLeftButtonMouseDown boolean value.
        /// </summary>
        public override bool CanJoystickLeftButtonMouseDown
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes JoystickLeftButtonMouseDown command.
        /// </summary>
        public override void JoystickLeftButtonMouseDown()
        {
            // Joystick left: fixed speed -30 on X, the same percentage units MouseMove produces.
            // The pressed flag lets DigitalPan run without a drag vector; MouseLeftButtonUp clears
            // it.
            forceMove = true;
            ptzIsLeftMouseButtonPressed = true;
            xSpeedForMoveLinear = -30;
            ySpeedForMoveLinear = 0;
        }
        #endregion

        #region JoystickRightButtonMouseDown

        /// <summary>
        /// Gets the JoystickRightButtonMouseDown boolean value.
        /// </summary>
        public override bool CanJoystickRightButtonMouseDown
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes JoystickRightButtonMouseDown command.
        /// </summary>
        public override void JoystickRightButtonMouseDown()
        {
            forceMove = true;
            ptzIsLeftMouseButtonPressed = true;
            // Joystick right: +30 on X, with Y held at 0.
            xSpeedForMoveLinear = 30;
            ySpeedForMoveLinear = 0;
        }
        #endregion

        #region JoystickTopButtonMouseDown

        /// <summary>
        /// Gets the JoystickTopButtonMouseDown boolean value.
        /// </summary>
        public override bool CanJoystickTopButtonMouseDown
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes JoystickTopButtonMouseDown command.
        /// </summary>
        public override void JoystickTopButtonMouseDown()
        {
            forceMove = true;
            ptzIsLeftMouseButtonPressed = true;
            // Joystick up: -30 on Y, with X held at 0.
            xSpeedForMoveLinear = 0;
            ySpeedForMoveLinear = -30;
        }
        #endregion

        #region JoystickBottomButtonMouseDown

        /// <summary>
        /// Gets the JoystickBottomButtonMouseDown boolean value.
        /// </summary>
        public override bool CanJoystickBottomButtonMouseDown
        {
            get
            {
                return IsVirtualPtzActive;
            }
        }

        /// <summary>
        /// Executes JoystickBottomButtonMouseDown command.
        /// </summary>
        public override void JoystickBottomButtonMouseDown()
        {
            forceMove = true;
            ptzIsLeftMouseButtonPressed = true;
            // Joystick down: +30 on Y, with X held at 0.
            xSpeedForMoveLinear = 0;
            ySpeedForMoveLinear = 30;
        }
        #endregion

        #region PtzSliderZoom

        /// <summary>
        /// Executes PtzSliderZoom command.
        /// </summary>
        public override void PtzSliderZoom(SliderValueBehaviourArgs args) { }
        #endregion

        #region MouseDownOnOverview

        /// <summary>
        /// Executes MouseDownOnOverview command.
        /// </summary>
        public override void MouseDownOnOverview(OverviewMouseDownBehaviourArgs args)
        {
            // Ignored while an earlier overview pan is pending. isPanOnOverview stays true until
            // DigitalMoveTo clears it.
            if (args != null)
            {
                if (!isPanOnOverview)
                {
                    mouseDownInitialSource = (UIElement)args.OriginalSource;
                    //if signal loss image, see position of the Mouse clicked image of the overview and update the thumb accordingly
                    overviewPanPoint = new Point(args.MousePosition.X, args.MousePosition.Y);

                    //then update the thumb and round the visual value of the thumb position as the sensor position value
                    double ptzPositionWithOverviewScale = this.ptzPosition.Size.Width * PtzOverviewViewModel.PtzImageOverviewSize.Width / PtzOverviewViewModel.FullFrameImageSize.Width;
                    // Thumb size in overview pixels: the camera window size scaled by the
                    // overview-to-full-frame ratio. Example: window width 960, full frame 3840 and
                    // overview 384 give 96.
                    double ptzPositionHeightWithOverviewScale = this.ptzPosition.Size.Height * PtzOverviewViewModel.PtzImageOverviewSize.Height / PtzOverviewViewModel.FullFrameImageSize.Height;

                    //translate and align Mouse DOWN position by the same translation and alignement, and align to start of thumb overview
                    int alignSensorToOverviewPointWidth = Convert.ToInt32(Math.Floor((overviewPanPoint.X - (ptzPositionWithOverviewScale / 2)) * this.sensorInfo.Resolution.Width / PtzOverviewViewModel.PtzImageOverviewSize.Width));
                    // Sensor-pixel top-left that centers the window on the click: (click minus
                    // half the thumb) scaled by sensor/overview. Example: click x 200, half thumb
                    // 48, sensor 3840, overview 384 give floor(152 * 10) = 1520.
                    int alignSensorToOverviewPointHeight = Convert.ToInt32(Math.Floor((overviewPanPoint.Y - (ptzPositionHeightWithOverviewScale / 2)) * this.sensorInfo.Resolution.Height / PtzOverviewViewModel.PtzImageOverviewSize.Height));

                    if (this.AtomicPtzZoomValue > ZOOM_MIN)//if zoomed, we need to calculate a point on the full frame image to do a digital move to this point
                    {
                        // When zoomed, a sensor point is stored and isPanOnOverview is set. The
                        // next onPtzPositionChanged then runs DigitalMoveTo instead of only
                        // updating the thumb.
                        int digitalMoveOverviewWidth = Convert.ToInt32(alignSensorToOverviewPointWidth * this.sensorInfo.Resolution.Width / PtzOverviewViewModel.PtzImageOverviewSize.Width);
                        int digitalMoveOverviewHeight = Convert.ToInt32(alignSensorToOverviewPointHeight * this.sensorInfo.Resolution.Height / PtzOverviewViewModel.PtzImageOverviewSize.Height);

                        overviewPanPointToSensorPoint = new Point(digitalMoveOverviewWidth, digitalMoveOverviewHeight);
                        isPanOnOverview = true;
                    }

                    // Clamps the top-left to X in [0, width - window - 2] and Y in [0, height -
                    // window - 1]. Example: sensor 3840 and window 960 give a maximum X of 2878.
                    // DigitalPan uses the same bounds to detect the far edge, so both places must
                    // change together.
                    if (alignSensorToOverviewPointWidth < 0)
                    {
                        alignSensorToOverviewPointWidth = 0;
                    }
                    else if (alignSensorToOverviewPointWidth > (this.sensorInfo.Resolution.Width - this.ptzPosition.Size.Width - 1 - 1))//hack zero start pos
                    {
                        alignSensorToOverviewPointWidth = (this.sensorInfo.Resolution.Width - this.ptzPosition.Size.Width - 1 - 1);
                    }

                    if (alignSensorToOverviewPointHeight < 0)
                    {
                        alignSensorToOverviewPointHeight = 0;
                    }
                    else if (alignSensorToOverviewPointHeight > (this.sensorInfo.Resolution.Height - this.ptzPosition.Size.Height - 1))
                    {
                        alignSensorToOverviewPointHeight = (this.sensorInfo.Resolution.Height - this.ptzPosition.Size.Height - 1);
                    }

                    if (this.AtomicPtzZoomValue > ZOOM_MIN)//Ptz zoom above ZOOM_MIN
                    {
                        //if position is the same, we will not receive next command, so do a digital move, else a mechanical move
                        if (this.ptzPosition.Position.X == alignSensorToOverviewPointWidth && this.ptzPosition.Position.Y == alignSensorToOverviewPointHeight)
                        {
                            DigitalMoveTo();
                        }
                        else
                        {
                            // Calls ptzCamera.MoveTo directly with 1920 and 1080 as width and
                            // height, relative to the stream. The class's own MoveTo override is
                            // not used, so moveX and moveY stay unchanged and its
                            // CanSendPtzCommands check and logging do not apply.
                            ptzCamera.MoveTo(1920, 1080,
                                            alignSensorToOverviewPointWidth, alignSensorToOverviewPointHeight, Reference.RelativeToStream);
                        }
                    }
                    else//when zoom 1
                    {
                        // Unzoomed, every overview click becomes a move to the clamped point, even
                        // when it equals the current position.
                        ptzCamera.MoveTo(1920, 1080,
                                            alignSensorToOverviewPointWidth, alignSensorToOverviewPointHeight, Reference.RelativeToStream);
                    }
                }
            }
        }
        #endregion

        #region MouseDown


        /// <summary>
        /// Gets the MouseDown boolean value.
        /// </summary>
        public override bool CanMouseDown
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Executes MouseDown command.
        /// </summary>
        public override void MouseDown(MouseDownBehaviourArgs args)
        {
            if (args != null)
            {
                // A middle-button click anywhere resets zoom and pan.
                if (args.Button == MouseButton.Middle)
                {
                    ResetPtzZoom();
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Queued on the dispatcher and skipped once disposed. It runs under ptzPositionLockObject
        /// so SetPtzPosition on another thread cannot replace ptzPosition during the read.
        /// </summary>
        protected override void onPtzPositionChanged()
        {
            dispatcher.SafeAccessAsync(() =>
            {
                lock (ptzPositionLockObject)
                {
                    Size sensorSize = new Size(ptzPosition.Size.Width, ptzPosition.Size.Height);
                    Size imageframeSize = new Size(this.sensorInfo.Resolution.Width, this.sensorInfo.Resolution.Height);

                    if (this.PtzOverviewViewModel != null)
                    {
                        // The overview is shown only while the camera window is smaller than the
                        // full sensor resolution. The condition below is true when it is shown now
                        // or was visible, so the thumb gets one last update when the view returns
                        // to full frame.
                        var showPtzOverview = imageframeSize != sensorSize;

                        if (showPtzOverview || (this.IsPtzOverviewVisible && !showPtzOverview))
                        {
                            //adjust the thumb position when throw var etc
                            if (this.AtomicPtzZoomValue == 1)
                            {
                                // Unzoomed, the thumb matches the camera window. Zoomed with a
                                // pending overview click, the view pans digitally to the click.
                                // Otherwise the border is measured again and the thumb is scaled
                                // by zoom.
                                this.PtzOverviewViewModel.SetThumbPosition(ptzPosition);
                            }
                            else if (isPanOnOverview && this.AtomicPtzZoomValue > 1)
                            {
                                Console.WriteLine("ON PTZ POSITION CHANGED. IsPanOnOverview: " + isPanOnOverview);
                                DigitalMoveTo();
                            }
                            else
                            {
                                Console.WriteLine("ON PTZ POSITION CHANGED. IsPanOnOverview: " + isPanOnOverview);
                                UpdateBlackBorderCoordinates();
                                this.PtzOverviewViewModel.UpdateThumbPosition(this.AtomicPtzZoomValue, ptzPosition);
                            }
                        }
                        this.IsPtzOverviewVisible = showPtzOverview;
                    }
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Skipped after dispose. Every call copies the old position into lastPtzPosition, even
        /// when nothing changed, so a repeated report leaves lastPtzPosition equal to ptzPosition.
        /// DigitalPan reads lastPtzPosition for its edge tests. The change handler runs outside the
        /// lock because it takes the lock again on the dispatcher.
        /// </summary>
        protected override void SetPtzPosition(MoveTo ptzPosition)
        {
            if (disposed)
            {
                return;
            }

            bool ptzPositionChanged = false;
            lock (ptzPositionLockObject)
            {
                this.lastPtzPosition = this.ptzPosition;
                if (this.ptzPosition != ptzPosition)
                {
                    this.ptzPosition = ptzPosition;
                    ptzPositionChanged = true;
                }
            }

            if (ptzPositionChanged)
            {
                onPtzPositionChanged();
            }
        }

        public override void Move(int? x, int? y, MoveMethod moveMethod)
        {
            // Relative move. Missing axes are logged as "null". SDK and web failures are logged
            // and passed to the base handlers; other exceptions are only logged. Nothing is
            // rethrown to the caller.
            if (CanSendPtzCommands)
            {
                try
                {
                    String message = String.Format(Strings.VirtualPtzSendMoveCommandWithParameters,
                        camera.Name, x.HasValue ? x.Value.ToString() : "null", y.HasValue ? y.Value.ToString() : "null", "null", moveMethod);
                    AtomicPtzViewModel.log.DebugFormat("{0} - {1}", VIRTULPTZ_STRING, message);

                    // The stored values are read back inside the same lock, so the camera receives
                    // exactly what was stored. DigitalPan can overwrite moveX and moveY on the pan
                    // thread.
                    int? xOut = moveX;
                    int? yOut = moveY;
                    lock (moveXandYlock)
                    {
                        moveX = x;
                        moveY = y;

                        xOut = moveX;
                        yOut = moveY;
                    }

                    ptzCamera.Move(xOut, yOut, moveMethod);

                    message = String.Format(Strings.VirtualPtzSendMoveCommandSuccess, camera.Name);
                    AtomicPtzViewModel.log.DebugFormat("{0} - {1}", VIRTULPTZ_STRING, message);
                }
                catch (SparkSdkException sparkSdkException)
                {
                    string message = String.Format(Strings.SdkCommandSparkSdkException, camera.Name, "Move", sparkSdkException.NativeErrorCode, sparkSdkException.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, sparkSdkException);
                    ManageSdkSparkSdkException(sparkSdkException);
                }
                catch (WebException webException)
                {
                    string message = String.Format(Strings.SdkCommandWebException, camera.Name, "Move", webException.Status, webException.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, webException);
                    ManageSdkWebException(webException);
                }
                catch (Exception eMove)
                {
                    string message = String.Format(Strings.SdkCommandException, camera.Name, "Move", eMove.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, eMove);
                }
            }
        }

        /// <summary>
        /// Absolute move. The camera receives 1920 and 1080 as width and height and 1 as the last
        /// argument, whatever w, h and t hold; w and h appear only in the log message.
        /// </summary>
        public override void MoveTo(int? w, int? h, int? x, int? y, Reference reference, MoveToMethod moveMethod = MoveToMethod.Abrupt, int t = 1)
        {
            if (CanSendPtzCommands)
            {
                try
                {
                    String message = String.Format(Strings.VirtualPtzSendMoveToCommand,
                    camera.Name, w.HasValue ? w.Value.ToString() : "null", h.HasValue ? h.Value.ToString() : "null", x.HasValue ? x.Value.ToString() : "null", y.HasValue ? y.Value.ToString() : "null",
                    reference, "null", "null");
                    AtomicPtzViewModel.log.DebugFormat("{0} - {1}", VIRTULPTZ_STRING, message);

                    int? xOut = moveX;
                    int? yOut = moveY;
                    lock (moveXandYlock)
                    {
                        moveX = x;
                        moveY = y;

                        // A negative target is raised to 0, so x -15 is sent as 0. A null target
                        // stays null, because the lifted comparison with null is false.
                        if (moveX < 0)//issue if we put negative values on moveX moveY
                        {
                            moveX = 0;
                        }

                        if (moveY < 0)//issue if we put negative values on moveX moveY
                        {
                            moveY = 0;
                        }

                        xOut = moveX;
                        yOut = moveY;
                    }

                    ptzCamera.MoveTo(1920, 1080, xOut, yOut, reference, moveMethod, 1);
                    
                    message = String.Format(Strings.VirtualPtzSendMoveToCommandSuccess, camera.Name);
                    AtomicPtzViewModel.log.DebugFormat("{0} - {1}", VIRTULPTZ_STRING, message);
                }
                catch (SparkSdkException sparkSdkException)
                {
                    string message = String.Format(Strings.SdkCommandSparkSdkException, camera.Name, "MoveTo", sparkSdkException.NativeErrorCode, sparkSdkException.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, sparkSdkException);
                    ManageSdkSparkSdkException(sparkSdkException);
                }
                catch (WebException webException)
                {
                    string message = String.Format(Strings.SdkCommandWebException, camera.Name, "MoveTo", webException.Status, webException.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, webException);
                    ManageSdkWebException(webException);
                }
                catch (Exception eMove)
                {
                    string message = String.Format(Strings.SdkCommandException, camera.Name, "MoveTo", eMove.Message);
                    AtomicPtzViewModel.log.ErrorFormat("{0} - {1}", VIRTULPTZ_STRING, message, eMove);
                }
            }
        }

        #region Threads

        private void DigitalPan()
        {
            // Runs on the pan thread. It acts only when zoomed with no pending overview pan, and
            // only while a drag vector or joystick/mouse press supplies a speed.
            if (this.AtomicPtzZoomValue > ZOOM_MIN && !isPanOnOverview)
            {
                if (this.PtzMovingVectorModule > 0 || ptzIsLeftMouseButtonPressed)
                {
                    double panxTemp = this.AtomicPtzDigitalPanXValue, panyTemp = this.AtomicPtzDigitalPanYValue;
                    bool panHasChanged = false, panyHasChanged = false;

                    // The horizontal axis is handled only while the image's left edge sits at or
                    // past the parent's left edge.
                    if (blackBorderXYOffset.X <= 0)
                    {
                        if (lastPtzPosition.Position.X == 0)
                        {
                            // The camera window is at sensor X 0 and still moving left, so the
                            // image shifts right instead. Example: speed -25 with offset -40 gives
                            // 25 ≤ 40, so pan += 25. Speed -50 exceeds the remaining border, and
                            // the pan snaps to minus the initial border offset.
                            if (xSpeedForMoveLinear < 0)
                            {
                                double ptzDistanceFromXAxis = -xSpeedForMoveLinear;
                                if (ptzDistanceFromXAxis <= Math.Abs(blackBorderXYOffset.X))
                                {
                                    panxTemp += ptzDistanceFromXAxis;
                                    PtzOverviewViewModel.UpdateThumbLeft(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.X), ImageControlSize);
                                    panHasChanged = true;
                                }
                                else if (ptzDistanceFromXAxis > Math.Abs(blackBorderXYOffset.X))
                                {
                                    ptzDistanceFromXAxis = blackBorderXYOffset.X;
                                    PtzOverviewViewModel.UpdateThumbLeft(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.X), ImageControlSize);
                                    panxTemp = -initBlackBorderImagePoint.X;
                                    panHasChanged = true;
                                }
                            }
                        }
                        else if (lastPtzPosition.Position.X == (this.sensorInfo.Resolution.Width - this.ptzPosition.Size.Width - 1 - 1) && xSpeedForMoveLinear > 0)//hack zero pos start
                        {
                            // The camera window is at the far-right bound used in
                            // MouseDownOnOverview and moving right. Room left = (scaled width -
                            // parent width) - |pan| + initial border. Example: image 800, zoom 2,
                            // parent 800, pan -700 and border 0 give room 100, so speed 30 moves
                            // the pan to -730.
                            int ptzDistanceFromXAxis = xSpeedForMoveLinear;
                            double maxPanX = 0;
                            dispatcher.SafeAccess(delegate()
                            {
                                maxPanX = (this.sourceImage.ActualWidth * this.AtomicPtzZoomValue) - this.parentOfSourceImage.ActualWidth;
                            });
                            if (ptzDistanceFromXAxis <= (maxPanX - Math.Abs(this.AtomicPtzDigitalPanXValue) + initBlackBorderImagePoint.X))
                            {
                                panxTemp -= ptzDistanceFromXAxis;
                                PtzOverviewViewModel.UpdateThumbLeft(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.X), ImageControlSize);
                                panHasChanged = true;
                            }
                        }

                        if (panHasChanged)
                        {
                            // The bound pan property is written on the dispatcher. A pan that
                            // lands exactly on 0 sets forceMove, the same flag the joystick
                            // handlers set.
                            dispatcher.SafeAccess(delegate()
                            {
                                this.AtomicPtzDigitalPanXValue = panxTemp;
                            });
                            if (this.AtomicPtzDigitalPanXValue == 0)
                            {
                                forceMove = true;
                            }
                        }
                    }

                    // Vertical pass with the same rules. The bottom bound here is height - window
                    // - 1, matching the Y clamp in MouseDownOnOverview.
                    if (blackBorderXYOffset.Y <= 0)
                    {
                        if (lastPtzPosition.Position.Y == 0)
                        {
                            if (ySpeedForMoveLinear < 0)
                            {
                                double ptzDistanceFromYAxis = -ySpeedForMoveLinear;
                                if (ptzDistanceFromYAxis <= Math.Abs(blackBorderXYOffset.Y))
                                {
                                    panyTemp += ptzDistanceFromYAxis;
                                    PtzOverviewViewModel.UpdateThumbTop(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.Y), ImageControlSize);
                                    panyHasChanged = true;
                                }
                                else if (ptzDistanceFromYAxis > Math.Abs(blackBorderXYOffset.Y))
                                {
                                    ptzDistanceFromYAxis = blackBorderXYOffset.Y;
                                    PtzOverviewViewModel.UpdateThumbTop(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.Y), ImageControlSize);
                                    panyTemp = -initBlackBorderImagePoint.Y;
                                    panyHasChanged = true;
                                }
                            }
                        }
                        else if (lastPtzPosition.Position.Y == (this.sensorInfo.Resolution.Height - this.ptzPosition.Size.Height - 1) && ySpeedForMoveLinear > 0)
                        {
                            double ptzDistanceFromYAxis = ySpeedForMoveLinear;
                            double maxPanY = 0;
                            dispatcher.SafeAccess(delegate()
                            {
                                maxPanY = (this.sourceImage.ActualHeight * this.AtomicPtzZoomValue) - this.parentOfSourceImage.ActualHeight;
                            });
                            if (ptzDistanceFromYAxis <= (maxPanY - Math.Abs(this.AtomicPtzDigitalPanYValue) + initBlackBorderImagePoint.Y))
                            {
                                panyTemp -= ptzDistanceFromYAxis;
                                PtzOverviewViewModel.UpdateThumbTop(this.AtomicPtzZoomValue, Math.Abs(blackBorderXYOffset.Y), ImageControlSize);
                                panyHasChanged = true;
                            }
                        }

                        if (panyHasChanged)
                        {
                            dispatcher.SafeAccess(delegate()
                            {
                                this.AtomicPtzDigitalPanYValue = panyTemp;
                            });
                            if (this.AtomicPtzDigitalPanYValue == 0)
                            {
                                forceMove = true;
                            }
                        }
                    }
                    // While a digital offset is in use on an axis, that axis's stored move target
                    // is pinned to the last reported camera position. This uses the lock that Move
                    // and MoveTo share.
                    lock (moveXandYlock)
                    {
                        if (this.AtomicPtzDigitalPanXValue != 0)
                        {
                            moveX = lastPtzPosition.Position.X;
                        }
                        if (this.AtomicPtzDigitalPanYValue != 0)
                        {
                            moveY = lastPtzPosition.Position.Y;
                        }
                    }
                    UpdateBlackBorderCoordinates();
                }
            }
        }

        /// <summary>
        /// Positions the thumb at the clicked overview point. It then turns the thumb's distance
        /// from the camera window's overview position into image pixels at the current zoom.
        /// Example: thumb width 96, thumb left 160, window at 152, image 800 and zoom 2 give 8 *
        /// 1600 / 96 ≈ 133.3, so pan X = -133.3 - border X.
        /// </summary>
        private void DigitalMoveTo()
        {
            PtzOverviewViewModel.UpdateThumbPosition(overviewPanPoint.X, overviewPanPoint.Y, ptzPosition);

            double ptzPositionWithOverviewScale = this.ptzPosition.Size.Width * PtzOverviewViewModel.PtzImageOverviewSize.Width / PtzOverviewViewModel.FullFrameImageSize.Width;
            double ptzPositionWithOverviewHeightScale = this.ptzPosition.Size.Height * PtzOverviewViewModel.PtzImageOverviewSize.Height / PtzOverviewViewModel.FullFrameImageSize.Height;

            double ptzPositionWithSensorPositionOffset = this.ptzPosition.Position.X * PtzOverviewViewModel.PtzImageOverviewSize.Width / this.sensorInfo.Resolution.Width;
            double ptzHeightPositionWithSensorPositionOffset = this.ptzPosition.Position.Y * PtzOverviewViewModel.PtzImageOverviewSize.Height / this.sensorInfo.Resolution.Height;

            double ratioMovePointOnOverPtzPositionOnXaxis = (PtzOverviewViewModel.PtzThumbLeft - ptzPositionWithSensorPositionOffset) * ((this.sourceImage.ActualWidth) * this.AtomicPtzZoomValue) / ptzPositionWithOverviewScale;
            double ratioMovePointOnOverPtzPositionOnYaxis = (PtzOverviewViewModel.PtzThumbTop - ptzHeightPositionWithSensorPositionOffset) * ((this.sourceImage.ActualHeight) * this.AtomicPtzZoomValue) / ptzPositionWithOverviewHeightScale;

            this.AtomicPtzDigitalPanXValue = -1 * ratioMovePointOnOverPtzPositionOnXaxis - initBlackBorderImagePoint.X;
            this.AtomicPtzDigitalPanYValue = -1 * ratioMovePointOnOverPtzPositionOnYaxis - initBlackBorderImagePoint.Y;
            Console.WriteLine("DigitalMoveTo: X: " + this.AtomicPtzDigitalPanXValue + " Y: " + this.AtomicPtzDigitalPanYValue);
            // Clearing the flag accepts the next overview click and lets DigitalPan resume.
            isPanOnOverview = false;
        }

        #region Threads

        protected override bool IsPtzCommandsThreadRunning
        {
            get
            {
                // Both threads must be alive. If only the pan thread has ended, this reports not
                // running, and StartPtzCommandsThread goes through its full start again.
                return base.IsPtzCommandsThreadRunning &&
                    digitalPanThread != null && digitalPanThread.IsAlive;
            }
        }

        void DigitalPanThreadMain()
        {
            log.DebugFormat("Thread '{0}' BEGIN.", Thread.CurrentThread.Name);

            // Index 0 is the stop event and index 1 the wake event. The array holds the event
            // instances present when the thread starts.
            WaitHandle[] waitHandle = new WaitHandle[] {
                ptzCommandsThreadStopEvent,
                digitalPanWakeUpEvent
            };

            while (ptzCommandsThreadStopEvent != null && !ptzCommandsThreadStopEvent.WaitOne(0))
            {
                try
                {
                    // The stop event, or dispose, ends the loop. A wake runs one DigitalPan pass,
                    // then clears the manual-reset event so the thread blocks until the next frame
                    // sets it.
                    if (WaitHandle.WaitAny(waitHandle) == 0 || disposed)
                    {
                        break;
                    }
                    else
                    {
                        //pan thread moves digitally the black border
                        DigitalPan();
                        digitalPanWakeUpEvent.Reset();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop continues, so a failed pass does not end
                    // the thread.
                    log.Error("Thread " + Thread.CurrentThread.Name + " ERROR.", ex);
                }
            }

            log.DebugFormat("Thread '{0}' END.", Thread.CurrentThread.Name);
        }

        protected override void StartPtzCommandsThread()
        {
            if (!IsPtzCommandsThreadRunning)
            {
                try
                {
                    // If the base start or the pan thread setup throws, the catch closes both
                    // events and clears both thread fields. IsPtzCommandsThreadRunning then
                    // reports false and a later call can retry.
                    base.StartPtzCommandsThread();//initialize events for threads, start commands thread

                    //thread parameters
                    digitalPanWakeUpEvent = new ManualResetEvent(false);
                    // The wake event is created before the thread starts because the thread reads
                    // it into its wait array on entry. The thread is a background thread, so it
                    // does not keep the process alive.
                    digitalPanThread = new Thread(DigitalPanThreadMain);
                    digitalPanThread.Name = string.Format("{0} DigitalPanThread", camera.Name);
                    digitalPanThread.IsBackground = true;
                    digitalPanThread.Start();//start digitalPan thread
                }
                catch (Exception)
                {
                    if (ptzCommandsThreadStopEvent != null)
                    {
                        ptzCommandsThreadStopEvent.Close();
                        ptzCommandsThreadStopEvent.Dispose();
                        ptzCommandsThreadStopEvent = null;
                    }
                    if (digitalPanWakeUpEvent != null)
                    {
                        digitalPanWakeUpEvent.Close();
                        digitalPanWakeUpEvent.Dispose();
                        digitalPanWakeUpEvent = null;
                    }
                    if (ptzCommandsThread != null)
                    {
                        ptzCommandsThread = null;
                    }
                    if (digitalPanThread != null)
                    {
                        digitalPanThread = null;
                    }
                }
            }
        }

        protected override void StopPtzCommandsThread()
        {
            if (IsPtzCommandsThreadRunning)
            {
                try
                {
                    // One stop event ends both threads. Each is joined for up to 1.5 s, one after
                    // the other, and join exceptions are ignored.
                    ptzCommandsThreadStopEvent.Set();//signal thread to stop
                    //wait for thread to stop
                    ptzCommandsThread.Join(1500);
                    digitalPanThread.Join(1500);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // These fields are cleared whether or not the joins finished. After this, the
                    // frame handler's null check finds no event to set.
                    if (ptzCommandsThread != null)
                    {
                        ptzCommandsThread = null;
                    }
                    if (digitalPanThread != null)
                    {
                        digitalPanThread = null;
                    }
                    if (ptzCommandsThreadStopEvent != null)
                    {
                        ptzCommandsThreadStopEvent.Close();
                        ptzCommandsThreadStopEvent.Dispose();
                        ptzCommandsThreadStopEvent = null;
                    }
                    if (digitalPanWakeUpEvent != null)
                    {
                        digitalPanWakeUpEvent.Close();
                        digitalPanWakeUpEvent.Dispose();
                        digitalPanWakeUpEvent = null;
                    }
                }
            }
        }
        #endregion
        #endregion

        public override bool CanEnablePtzZoomBox
        {
            get
            {
                // Reports false whatever the zoom-box state is.
                return false;
            }
        }

        public override void EnablePtzZoomBox()
        {
            // Flips zoom-box mode; MouseLeftButtonUp turns it off again after a drag.
            IsPtzZoomBoxEnable = !IsPtzZoomBoxEnable;
        }

        public override void ImageSizeChangedHandler(object o)
        {
            // Stores the image element and its size. The SizeChanged subscription moves from the
            // old parent to the new one, so only one parent is tracked. The old handler is removed
            // before the field is replaced, or it would keep firing.
            FrameworkElementSizeBehaviourArgs args = o as FrameworkElementSizeBehaviourArgs;
            if (args != null)
            {
                sourceImage = (Image)args.Source;
                ImageControlSize = args.FrameworkElementSize;
                imageTopLeftPointOnTheParent = sourceImage.TranslatePoint(new Point(0, 0), parentOfSourceImage);
                if (parentOfSourceImage != null)
                {
                    parentOfSourceImage.SizeChanged -= parentOfSourceImage_SizeChanged;
                }
                parentOfSourceImage = (FrameworkElement)sourceImage.Parent;
                if (parentOfSourceImage != null)
                {
                    // The image's top-left inside its parent is captured here and on each parent
                    // resize. Zoom, pan, DigitalMoveTo and the snapshot crop subtract it as the
                    // baseline offset.
                    initBlackBorderImagePoint = sourceImage.TranslatePoint(new Point(0, 0), parentOfSourceImage);
                    parentOfSourceImage.SizeChanged += parentOfSourceImage_SizeChanged;
                }
            }
            UpdateBlackBorderCoordinates();
        }

        void parentOfSourceImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Refreshes the baseline offset after the parent's size changes.
            this.initBlackBorderImagePoint = sourceImage.TranslatePoint(new Point(0, 0), parentOfSourceImage);
        }

        /// <summary>
        /// With virtual PTZ active, writes a crop of the visible zoomed area and the overview's
        /// full frame. Otherwise the base snapshot runs. Any exception is logged and shown as an
        /// in-window error message, not thrown.
        /// </summary>
        public override void SaveSnapshot()
        {
            if (IsVirtualPtzActive)
            {
                try
                {
                    #region Get FullFrame and FullFrameOverview images
                    // Frames held as D3D11Image are turned into a BitmapSource and wrapped as a
                    // WriteableBitmap for cropping and encoding.
                    WriteableBitmap fullFrame = this.FullFrame as WriteableBitmap;
                    if (fullFrame == null && this.FullFrame is D3D11Image)
                    {
                        BitmapSource source = Standard.Utility.GenerateBitmapSource(this.FullFrame as D3D11Image);
                        if (source != null)
                        {
                            fullFrame = new WriteableBitmap(source);
                        }
                    }

                    WriteableBitmap fullFrameOverview = this.PtzOverviewViewModel.FullFrame as WriteableBitmap;
                    if (fullFrameOverview == null && PtzOverviewViewModel.FullFrame is D3D11Image)
                    {
                        BitmapSource source = Standard.Utility.GenerateBitmapSource(PtzOverviewViewModel.FullFrame as D3D11Image);
                        if (source != null)
                        {
                            fullFrameOverview = new WriteableBitmap(source);
                        }
                    }
                    #endregion

                    #region Get Snapshot folder path
                    // A blank setting defaults to a "Snapshot" folder under the client
                    // configuration directory and is saved, so later snapshots reuse it. A missing
                    // folder is created.
                    string folderPath = Spark.DAL.Properties.Settings.Default.SnapshotSaveFolder;
                    if (String.IsNullOrWhiteSpace(folderPath))
                    {
                        folderPath = Spark.Utils.Extensions.ConfigurationExtensions.GetSparkClientConfigurationDirectory(Strings.SparkClientProductName);
                        folderPath = Path.Combine(folderPath, "Snapshot");

                        Spark.DAL.Properties.Settings.Default.SnapshotSaveFolder = folderPath;
                        Spark.DAL.Properties.Settings.Default.Save();
                    }
                    if (!System.IO.Directory.Exists(folderPath))
                    {
                        log.Debug(Strings.CreatingDirectory);
                        System.IO.Directory.CreateDirectory(folderPath);
                        log.Debug(Strings.DirectoryCreated);
                    }
                    #endregion

                    #region Detect image format
                    string fileType = string.Empty;
                    BitmapEncoder encoder = null;
                    ImageFileFormat format = Spark.DAL.Properties.Settings.Default.SnapshotSaveFormat;
                    // Maps the saved format setting to a file extension and encoder, with JPEG at
                    // quality 100.
                    switch (format)
                    {
                        case ImageFileFormat.Bitmap:
                            fileType = "bmp";
                            encoder = new BmpBitmapEncoder();
                            break;
                        case ImageFileFormat.Jpeg:
                            fileType = "jpg";
                            encoder = new JpegBitmapEncoder()
                            {
                                QualityLevel = 100
                            };
                            break;
                        case ImageFileFormat.Png:
                            fileType = "png";
                            encoder = new PngBitmapEncoder();
                            break;
                        case ImageFileFormat.Gif:
                            fileType = "gif";
                            encoder = new GifBitmapEncoder();
                            break;
                        case ImageFileFormat.Tiff:
                            fileType = "tiff";
                            encoder = new TiffBitmapEncoder();
                            break;
                        case ImageFileFormat.Wmp:
                            fileType = "wdp";
                            encoder = new WmpBitmapEncoder()
                            {
                                QualityLevel = 1,
                                ImageQualityLevel = 1.0f
                            };
                            break;
                    }
                    #endregion

                    //FullFrame cropped
                    if (this.AtomicPtzZoomValue > 0)
                    {
                        // File name: device name, stream uid and frame time to the millisecond,
                        // plus "_Cropped".
                        var fileName = String.Format("{0}_{1}_{2}_Cropped.{3}", Device.Name, CurrentStream.Uid, FrameTime.ToString("dd_MM_yyyy_HH_mm_ss_fff"), fileType);
                        log.Debug(String.Format(Strings.SnapshotSaving, fileName, folderPath));

                        // Pan distance past the parent's top-left, in unscaled image pixels; 0
                        // when the image is not pushed past the edge. The crop size is the visible
                        // fraction of the frame. Example: frame 1920, image 960, zoom 2, parent
                        // 960, border 0 and pan -480 give panX 240, width 960*1920/1920 = 960 and
                        // crop X = 240*1920/960 = 480.
                        double panX = (fullFrame != null) && ((this.initBlackBorderImagePoint.X + this.AtomicPtzDigitalPanXValue) < 0.0) ?
                            ((Math.Abs(this.initBlackBorderImagePoint.X + this.AtomicPtzDigitalPanXValue)) / this.AtomicPtzZoomValue) : 0;
                        double panY = (fullFrame != null) && ((this.initBlackBorderImagePoint.Y + this.AtomicPtzDigitalPanYValue) < 0.0) ?
                            ((Math.Abs(this.initBlackBorderImagePoint.Y + this.AtomicPtzDigitalPanYValue)) / this.AtomicPtzZoomValue) : 0;
                        double widthImage = (this.initBlackBorderImagePoint.X + this.AtomicPtzDigitalPanXValue) < 0.0 ?
                            (this.parentOfSourceImage.ActualWidth * fullFrame.Width / (sourceImage.ActualWidth * this.AtomicPtzZoomValue)) : fullFrame.Width;
                        double heightImage = (this.initBlackBorderImagePoint.Y + this.AtomicPtzDigitalPanYValue) < 0.0 ?
                            (this.parentOfSourceImage.ActualHeight * fullFrame.Height / (sourceImage.ActualHeight * this.AtomicPtzZoomValue)) : fullFrame.Height;

                        double cropPointX = panX * fullFrame.Width / this.sourceImage.ActualWidth;
                        double cropPointY = panY * fullFrame.Height / this.sourceImage.ActualHeight;

                        // The casts truncate the crop origin and size to whole pixels.
                        var cropBitmap = new CroppedBitmap(fullFrame, new Int32Rect((int)cropPointX, (int)cropPointY, (int)widthImage, (int)heightImage));
                        if (cropBitmap != null)
                        {
                            #region Detect image format
                            // A second encoder is built, so the cropped file and the full-frame
                            // file each get their own encoder.
                            BitmapEncoder encoderCrop = null;
                            format = Spark.DAL.Properties.Settings.Default.SnapshotSaveFormat;
                            switch (format)
                            {
                                case ImageFileFormat.Bitmap:
                                    fileType = "bmp";
                                    encoderCrop = new BmpBitmapEncoder();
                                    break;
                                case ImageFileFormat.Jpeg:
                                    fileType = "jpg";
                                    encoderCrop = new JpegBitmapEncoder()
                                    {
                                        QualityLevel = 100
                                    };
                                    break;
                                case ImageFileFormat.Png:
                                    fileType = "png";
                                    encoderCrop = new PngBitmapEncoder();
                                    break;
                                case ImageFileFormat.Gif:
                                    fileType = "gif";
                                    encoderCrop = new GifBitmapEncoder();
                                    break;
                                case ImageFileFormat.Tiff:
                                    fileType = "tiff";
                                    encoderCrop = new TiffBitmapEncoder();
                                    break;
                                case ImageFileFormat.Wmp:
                                    fileType = "wdp";
                                    encoderCrop = new WmpBitmapEncoder()
                                    {
                                        QualityLevel = 1,
                                        ImageQualityLevel = 1.0f
                                    };
                                    break;
                            }
                            #endregion

                            using (FileStream stream = new FileStream(Path.Combine(folderPath, fileName), FileMode.Create))
                            {
                                if (isTextOnSnapshotImageVisible)
                                {
                                    // With the text overlay, small crops are scaled to at least
                                    // 850 wide and 600 high while keeping aspect. Example: 640x360
                                    // gives width 850, height 478 raised to 600, then width
                                    // 600*640/360 ≈ 1066, so 1066x600.
                                    if (cropBitmap.Width < 850 || cropBitmap.Height < 600)
                                    {
                                        double desiredWidth = cropBitmap.Width < 850 ? 850 : cropBitmap.Width;
                                        double desiredHeight = desiredWidth * cropBitmap.Height / cropBitmap.Width < 600 ? 600 : desiredWidth * cropBitmap.Height / cropBitmap.Width;
                                        if (desiredWidth / desiredHeight != cropBitmap.Width / cropBitmap.Height)
                                        {
                                            desiredWidth = desiredHeight * cropBitmap.Width / cropBitmap.Height;
                                        }
                                        BitmapFrame preSnapImageFull = CreateResizedImage(cropBitmap, (int)desiredWidth, (int)desiredHeight, 0);

                                        // The device name and frame time are drawn on the image at
                                        // textPosition before encoding.
                                        BitmapSource snapshotImageFull = AddTextToImage(preSnapImageFull, this.Device.Name + " " + FrameTime.ToString("dd/MM/yyyy HH:mm:ss:fff"), textPosition);
                                        encoderCrop.Frames.Add(BitmapFrame.Create(snapshotImageFull.CloneCurrentValue()));
                                        encoderCrop.Save(stream);
                                    }
                                    else
                                    {
                                        BitmapSource snapshotImageFull = AddTextToImage(cropBitmap, this.Device.Name + " " + FrameTime.ToString("dd/MM/yyyy HH:mm:ss:fff"), textPosition);
                                        encoderCrop.Frames.Add(BitmapFrame.Create(snapshotImageFull.CloneCurrentValue()));
                                        encoderCrop.Save(stream);
                                    }
                                }
                                else
                                {
                                    encoderCrop.Frames.Add(BitmapFrame.Create(cropBitmap.CloneCurrentValue()));
                                    encoderCrop.Save(stream);
                                }
                            }
                        }
                    }

                    //FullFrame
                    var fileName2 = String.Format("{0}_{1}_{2}.{3}", Device.Name, CurrentStream.Uid, FrameTime.ToString("dd_MM_yyyy_HH_mm_ss_fff"), fileType);
                    // The full-frame file takes its image from the overview's frame and uses the
                    // extension set by the last switch over the same format setting.
                    log.Debug(String.Format(Strings.SnapshotSaving, fileName2, folderPath));
                    using (FileStream stream = new FileStream(Path.Combine(folderPath, fileName2), FileMode.Create))
                    {
                        if (isTextOnSnapshotImageVisible)
                        {
                            // Same minimum-size and aspect rule as the cropped image, applied to
                            // the overview frame.
                            if (fullFrameOverview.Width < 850 || fullFrameOverview.Height < 600)
                            {
                                double desiredWidth = fullFrameOverview.Width < 850 ? 850 : fullFrameOverview.Width;
                                double desiredHeight = desiredWidth * fullFrameOverview.Height / fullFrameOverview.Width < 600 ? 600 : desiredWidth * fullFrameOverview.Height / fullFrameOverview.Width;
                                if (desiredWidth / desiredHeight != fullFrameOverview.Width / fullFrameOverview.Height)
                                {
                                    desiredWidth = desiredHeight * fullFrameOverview.Width / fullFrameOverview.Height;
                                }
                                BitmapFrame preSnapImageFull = CreateResizedImage(fullFrameOverview, (int)desiredWidth, (int)desiredHeight, 0);

                                BitmapSource snapshotImageFull = AddTextToImage(preSnapImageFull, this.Device.Name + " " + FrameTime.ToString("dd/MM/yyyy HH:mm:ss:fff"), textPosition);
                                encoder.Frames.Add(BitmapFrame.Create(snapshotImageFull.CloneCurrentValue()));
                                encoder.Save(stream);
                            }
                            else
                            {
                                BitmapSource snapshotImageFull = AddTextToImage(fullFrameOverview, this.Device.Name + " " + FrameTime.ToString("dd/MM/yyyy HH:mm:ss:fff"), textPosition);
                                encoder.Frames.Add(BitmapFrame.Create(snapshotImageFull.CloneCurrentValue()));
                                encoder.Save(stream);
                            }
                        }
                        else
                        {
                            // Without the overlay, the overview frame is encoded as it is.
                            encoder.Frames.Add(BitmapFrame.Create(fullFrameOverview));
                            encoder.Save(stream);
                        }
                    }
                    
                    #region Snapshot saved
                    // The success message names only the full-frame file.
                    string successMessage = String.Format(Strings.SnapshotSaved, fileName2, folderPath);
                    AtomicPtzViewModel.log.Info(successMessage);
                    ShowMetroMessageBoxInsideWindow snapshotSavedMessage = new ShowMetroMessageBoxInsideWindow(successMessage, Strings.Info,
                                                                                                         MessageBoxButton.OK, MessageBoxImage.Information);
                    broker.Broadcast(this, snapshotSavedMessage);
                    #endregion
                }
                catch (Exception ex)
                {
                    string errorMessage = String.Format(Strings.SnapshotSaveError, ex.Message);
                    AtomicPtzViewModel.log.Error(errorMessage, ex);
                    ShowMetroMessageBoxInsideWindow errorMessageWnd = new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error,
                                                                                       MessageBoxButton.OK, MessageBoxImage.Error);
                    broker.Broadcast(this, errorMessageWnd);
                }
            }
            else
            {
                base.SaveSnapshot();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The flag is set before base disposal. The frame handler, the pan loop,
                // SetPtzPosition and the queued position update then stop doing work.
                disposed = true;
            }
            base.Dispose(disposing);
        }

        #region Private fields

        private static readonly ILog log = LogManager.GetLogger(typeof(AtomicPtzViewModel));

        /// <summary>
        /// Divisor for SpeedOfDigitalPan, and its value when no moving vector is present.
        /// </summary>
        private const double SPEED_FACTOR_DIGITAL_MOVE_TO = 30;

        /// <summary>
        /// Digital zoom range; the slider maximum is set one above ZOOM_MAX.
        /// </summary>
        private const double ZOOM_MIN = 1.0;
        private const double ZOOM_MAX = 7.0;

        /// <summary>
        /// Holds the first point clicked on on the Overview.
        /// </summary>
        Point overviewPanPoint;

        /// <summary>
        /// Holds the last pan position sent to the device - do not use for digital currents pan.
        /// Corresensponds to the middle of the thumb of the overview
        /// </summary>
        Point overviewPanPointToSensorPoint;

        /// <summary>
        /// The very first black border image point offset - it never changes
        /// </summary>
        private Point initBlackBorderImagePoint;

        /// <summary>
        /// The parent of the image which inclueded
        /// </summary>
        private FrameworkElement parentOfSourceImage;

        /// <summary>
        /// Checks if mouse down action occured on PTZ Overview thumb move. Used to determine to run MoveTo imediatelly so it can load all images missing.
        /// </summary>
        bool isPanOnOverview;

        /// <summary>
        /// Holds the picture space outside parent element itself. This is a ratio(percentage ) to be used to establish the correct center point of pan and zoom relativele 
        /// as the reference system would change on zoom and screen res changed.
        /// </summary>
        Point blackBorderXYOffset;

        // lock and variables
        private int? moveX;
        /// <summary>
        /// Last targets from Move or MoveTo, or pinned by DigitalPan. Use them only under
        /// moveXandYlock, which the UI-thread commands and the pan thread share.
        /// </summary>
        private int? moveY;
        private object moveXandYlock;

        /// <summary>
        /// Set once by Dispose and read by several threads without a lock.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Created in StartPtzCommandsThread and set to null by StopPtzCommandsThread or by a
        /// failed start.
        /// </summary>
        Thread digitalPanThread;
        /// <summary>
        /// Manual-reset wake signal, set by the frame handler and reset by the pan thread after
        /// each pass.
        /// </summary>
        ManualResetEvent digitalPanWakeUpEvent;
        #endregion
    }
}
