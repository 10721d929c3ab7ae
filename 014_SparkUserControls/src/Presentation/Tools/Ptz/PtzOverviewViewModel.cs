/*
 * Keeps a rectangle (the thumb) on a small overview image in step with the PTZ region a camera
 * view shows, and builds a mask around it. Each update method turns the full-frame pixel
 * coordinates of a MoveTo into overview coordinates: it multiplies by the overview size and
 * divides by FullFrameImageSize. It then writes the PtzThumb values and calls
 * UpdateTicknessAndMargin, which derives the mask and raises change notifications for all of them.
 * UpdateThumbSize caches zoom, offset, tile size and view size so the ImageSizeChanged command can
 * run it again when the overview element is resized. PtzPosition and the cached zoom hold the
 * previous state that later calls compare against.
 */
using Spark.Sdk.Cameras.VirtualPtz;
using Spark.Utils;
using Spark.Utils.MVVM;
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq.Expressions;
using Spark.Cameras.Services;
using Spark.Membership;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Input;
using Spark.Utils.Services;
using Spark.UserControls.Services;
using Spark.DAL;
using log4net;
using Size = System.Windows.Size;

namespace Spark.UserControls.Presentation.Tools.Ptz
{
    public class PtzOverviewViewModel : AbstractCameraLiveViewModel
    {
        /// <summary>
        /// Zoom level from the last UpdateThumbSize or UpdateThumbPosition call; it starts at 1.0,
        /// which the resize handler treats as unzoomed.
        /// </summary>
        private double ptzZoomValue;
        /// <summary>
        /// View size, tile offset and tile image size cached by UpdateThumbSize so a resize can
        /// rerun it with the same arguments.
        /// </summary>
        private double widthView;
        private double heightView;
        private Point xyOffset;
        private Size tileImageSize;
        /// <summary>
        /// Overview size at the previous resize; the update methods compare it with
        /// PtzImageOverviewSize to force a full recompute after a resize.
        /// </summary>
        private Size oldPtzImageOverviewSize;
        private static readonly ILog log = LogManager.GetLogger(typeof(PtzOverviewViewModel));

        public PtzOverviewViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IMembershipFactory membershipFactory,
            IBufferingMonitor bufferingMonitor,
            ICommonSettingsFactory commonSettingsFactory)
            : base(
               broker,
               dispatcher,
               conventions,
               renderingPerformanceMonitor,
               systemTouchSupported,
               viewModelResolver,
               cameraHealthMonitorFactory,
               membershipFactory,
               bufferingMonitor,
               commonSettingsFactory)
        {
            ptzZoomValue = 1.0;
            // Starts non-null because the update methods read PtzPosition.Position before
            // replacing it.
            PtzPosition = new MoveTo();

            SetInitialPropertyValue(() => PtzImageOverviewSize, Size.Empty);
            SetInitialPropertyValue(() => PtzThumbLeft, 0.0);
            SetInitialPropertyValue(() => PtzThumbTop, 0.0);
            SetInitialPropertyValue(() => PtzThumbWidth, 0.0);
            SetInitialPropertyValue(() => PtzThumbHeight, 0.0);
            SetInitialPropertyValue(() => OverviewMaskMargin, new Thickness(0));
            SetInitialPropertyValue(() => OverviewMaskThickness, new Thickness(0));
            // Default overview dimensions until a caller or binding sets them.
            SetInitialPropertyValue(() => PtzOverviewViewWidth, 200.0);
            SetInitialPropertyValue(() => PtzOverviewViewHeight, 150.0);
            SetInitialPropertyValue(() => FullFrameImageSize, Size.Empty);
            FullFrameImageSize = Size.Empty;

            ImageSizeChanged = DelegateCommand.Create()
                .OnExecute(o =>
                {
                    var eventArgs = o as Spark.Utils.MVVM.Behaviour.FrameworkElementSizeBehaviourArgs;
                    if (eventArgs != null)
                    {
                        // The new size is stored before the update calls and
                        // oldPtzImageOverviewSize only after them. Inside UpdateThumbSize the two
                        // therefore differ, so every axis is recomputed even when position and
                        // zoom are unchanged.
                        PtzImageOverviewSize = eventArgs.FrameworkElementSize;
                        if (PtzPosition != null)
                        {
                            // At zoom 1.0 the thumb is the whole PTZ region, rebuilt from
                            // PtzPosition; otherwise the cached arguments replay the zoomed
                            // computation.
                            if (ptzZoomValue == 1.0)
                            {
                                SetThumbPosition(PtzPosition);
                            }
                            else
                            {
                                UpdateThumbSize(ptzZoomValue, xyOffset, tileImageSize, PtzPosition, widthView, heightView);
                            }
                        }
                        oldPtzImageOverviewSize = eventArgs.FrameworkElementSize;
                    }
                })
                .OnCanExecute(o => CanStop);

        }

        public MoveTo PtzPosition { get; set; }

        public Size PtzImageOverviewSize
        {
            get { return GetPropertyValue(() => PtzImageOverviewSize); }
            private set { SetPropertyValue(() => PtzImageOverviewSize, value); }
        }

        /// <summary>
        /// The thumb and mask properties are plain auto-properties; UpdateTicknessAndMargin raises
        /// their change notifications together.
        /// </summary>
        public double PtzThumbLeft
        {
            get;
            private set;
        }

        public double PtzThumbTop
        {
            get;
            private set;
        }

        public double PtzThumbWidth
        {
            get;
            private set;
        }

        public double PtzThumbHeight
        {
            get;
            private set;
        }

        public Thickness OverviewMaskMargin 
        {
            get;
            private set;
        }

        public Thickness OverviewMaskThickness
        {
            get;
            private set;
        }

        public double PtzOverviewViewWidth 
        {
            get { return GetPropertyValue(() => PtzOverviewViewWidth); }
            set { SetPropertyValue(() => PtzOverviewViewWidth, value); }
        }

        public double PtzOverviewViewHeight 
        {
            get { return GetPropertyValue(() => PtzOverviewViewHeight); }
            set { SetPropertyValue(() => PtzOverviewViewHeight, value); }
        }

        /// <summary>
        /// Full-frame camera image size that every scale factor divides by; it raises no change
        /// notification, and SetThumbPosition does nothing with the thumb while it is Size.Empty.
        /// </summary>
        public Size FullFrameImageSize 
        {
            get;
            set;
        }
        
        /// <summary>
        /// Recomputes an axis only when that axis's position, the zoom or the overview size changed
        /// since the last call, comparing against PtzPosition before it is overwritten at the end.
        /// The region is first scaled into overview units. With a non-positive offset, the visible
        /// part of the zoomed tile is mapped into that region. For example, region width 96, tile
        /// width 1920, view width 960 and offset -480 give thumb width 960*96/1920 = 48 and left =
        /// scaled region left + 96*480/1920, i.e. + 24.
        /// </summary>
        public void UpdateThumbSize(
            double zoomValue, 
            Point xyOffset, 
            Size imageSize, 
            MoveTo ptzPosition, 
            double widthView, 
            double heightView)
        {
            if (PtzPosition.Position.X != ptzPosition.Position.X 
                || ptzZoomValue != zoomValue || PtzImageOverviewSize != oldPtzImageOverviewSize ) 
            {
                double effectiveFullFrameImageWidth = ptzPosition.Size.Width * PtzImageOverviewSize.Width / FullFrameImageSize.Width;
                double effectiveFullFrameWidthPosition = ptzPosition.Position.X * PtzImageOverviewSize.Width / FullFrameImageSize.Width;

                // With a positive offset the thumb covers the whole scaled region, rounded away
                // from zero.
                if (xyOffset.X <= 0)
                {
                    double viewWidth = widthView * effectiveFullFrameImageWidth / imageSize.Width; ;

                    double offSetWidth = effectiveFullFrameImageWidth * Math.Abs(xyOffset.X) / imageSize.Width;

                    PtzThumbLeft = effectiveFullFrameWidthPosition + offSetWidth; ;
                    PtzThumbWidth = viewWidth;
                }
                else
                {
                    PtzThumbWidth = Math.Round(effectiveFullFrameImageWidth, MidpointRounding.AwayFromZero);
                    
                    PtzThumbLeft = Math.Round(effectiveFullFrameWidthPosition, MidpointRounding.AwayFromZero);
                }
            }

            // Same computation for the vertical axis, using heights, Y positions and the Y offset.
            if (PtzPosition.Position.Y != ptzPosition.Position.Y 
                || ptzZoomValue != zoomValue || PtzImageOverviewSize != oldPtzImageOverviewSize)
            {
                double effectiveFullFrameImageHeight = ptzPosition.Size.Height * PtzImageOverviewSize.Height / FullFrameImageSize.Height;
                double effectiveFullFrameHeightPosition = ptzPosition.Position.Y * PtzImageOverviewSize.Height / FullFrameImageSize.Height;

                if (xyOffset.Y <= 0)
                {
                    double viewHeight = heightView * effectiveFullFrameImageHeight / imageSize.Height; ;
                    double offSetHeight = effectiveFullFrameImageHeight * Math.Abs(xyOffset.Y) / imageSize.Height;
                    PtzThumbTop = effectiveFullFrameHeightPosition + offSetHeight; ;
                    PtzThumbHeight = viewHeight;
                }
                else
                {
                    PtzThumbHeight = Math.Round(effectiveFullFrameImageHeight, MidpointRounding.AwayFromZero);
                    
                    PtzThumbTop = Math.Round(effectiveFullFrameHeightPosition, MidpointRounding.AwayFromZero);
                }
            }

            UpdateTicknessAndMargin();

            // Stored last so the comparisons above see the previous position and zoom; these
            // cached values also feed the resize handler.
            PtzPosition = ptzPosition;

            ptzZoomValue = zoomValue;
            this.xyOffset = xyOffset;
            this.widthView = widthView;
            this.heightView = heightView;
            this.tileImageSize = imageSize;
        }

        /// <summary>
        /// Moves the thumb by the change in full-frame position without resizing it. Moving X from
        /// 480 to 580 on a 192-wide overview of a 1920-wide frame adds 100*192/1920 = 10 to
        /// PtzThumbLeft. Because it only adds deltas, the current thumb must already be correct.
        /// </summary>
        public void UpdateThumbPosition(double zoomValue, MoveTo ptzPosition)
        {
            if (PtzPosition.Position.X != ptzPosition.Position.X || ptzZoomValue != zoomValue || PtzImageOverviewSize != oldPtzImageOverviewSize)
            {
                int offSetPosX = (ptzPosition.Position.X - PtzPosition.Position.X);
                double thumbLeftOffSet = PtzImageOverviewSize.Width * offSetPosX / FullFrameImageSize.Width;

                PtzThumbLeft += thumbLeftOffSet;
            }

            if (PtzPosition.Position.Y != ptzPosition.Position.Y 
                || ptzZoomValue != zoomValue || PtzImageOverviewSize != oldPtzImageOverviewSize)
            {
                int offSetPosY = (ptzPosition.Position.Y - PtzPosition.Position.Y);
                double thumbTopOffSet = PtzImageOverviewSize.Height * offSetPosY / FullFrameImageSize.Height;

                PtzThumbTop += thumbTopOffSet;
            }

            UpdateTicknessAndMargin();

            PtzPosition = ptzPosition;
            ptzZoomValue = zoomValue;
        }

        /// <summary>
        /// Places the thumb horizontally at the region's scaled left plus the scroll amount, mapped
        /// through the scaled region width; zoomValue sits in both numerator and denominator and
        /// cancels. For example, region left 48, scaled width 96, left 480 and tile width 1920 give
        /// 48 + 480*96/1920 = 72. The result is clamped inside the overview with a one-pixel gap on
        /// the right: with overview 192 and thumb 48, a position of 150 becomes 192-48-1 = 143.
        /// </summary>
        public void UpdateThumbLeft(double zoomValue, double left, Size imageSize)
        {
            double effectiveFullFrameImageWidth = PtzPosition.Size.Width * PtzImageOverviewSize.Width / FullFrameImageSize.Width;
            double position =
                PtzPosition.Position.X * PtzImageOverviewSize.Width / FullFrameImageSize.Width
                               + (left * zoomValue) * effectiveFullFrameImageWidth / (imageSize.Width * zoomValue);

            if (position < 0)
            {
                position = 0;
            }
            if (position + PtzThumbWidth > PtzImageOverviewSize.Width)
            {
                position = PtzImageOverviewSize.Width - PtzThumbWidth - 1;
            }

            // Notifications are raised only when the value actually changes.
            if (PtzThumbLeft != position)
            {
                PtzThumbLeft = position;

                UpdateTicknessAndMargin();
            }
        }

        /// <summary>
        /// Vertical counterpart of UpdateThumbLeft, clamped the same way against the overview
        /// height.
        /// </summary>
        public void UpdateThumbTop(double zoomValue, double top, Size imageSize)
        {
            double effectiveFullFrameImageHeight = PtzPosition.Size.Height * PtzImageOverviewSize.Height / FullFrameImageSize.Height;

            double position =
                PtzPosition.Position.Y * PtzImageOverviewSize.Height / FullFrameImageSize.Height
                + (top * zoomValue) * effectiveFullFrameImageHeight / (imageSize.Height * zoomValue);


            if (position < 0)
            {
                position = 0;
            }
            if (position + PtzThumbHeight > PtzImageOverviewSize.Height)
            {
                position = PtzImageOverviewSize.Height - PtzThumbHeight - 1;
            }

            if (position != PtzThumbTop)
            {
                PtzThumbTop = position;

                UpdateTicknessAndMargin();
            }
        }
        /// <summary>
        /// Centres the thumb on an overview point, keeping its current size. It clamps the thumb
        /// inside the overview with the same one-pixel gap on the far edges and rounds away from
        /// zero. PtzPosition is replaced first but is not used in the calculation.
        /// </summary>
        public void UpdateThumbPosition(double centerX, double centerY, MoveTo position)
        {
            PtzPosition = position;
            
            double left = centerX - (PtzThumbWidth/2);
            double top = centerY - (PtzThumbHeight/2);

            if (top < 0)
            {
                top = 0;
            }
            if (top + PtzThumbHeight > PtzImageOverviewSize.Height)
            {
                top = PtzImageOverviewSize.Height - PtzThumbHeight - 1;
            }

            if (left < 0)
            {
                left = 0;
            }
            if (left + PtzThumbWidth > PtzImageOverviewSize.Width)
            {
                left = PtzImageOverviewSize.Width - PtzThumbWidth - 1;
            }

            PtzThumbLeft = Math.Round(left, MidpointRounding.AwayFromZero);
            PtzThumbTop = Math.Round(top, MidpointRounding.AwayFromZero);

            UpdateTicknessAndMargin();
        }

        /// <summary>
        /// Rebuilds thumb size and placement from a MoveTo by scaling by overview size over
        /// full-frame size. On a 192x108 overview of a 1920x1080 frame, a 960x540 region at 480,270
        /// gives a 96x54 thumb at 48,27. When the Reference is Center the thumb lands at 0,0
        /// instead, because the position then marks the middle. Until both sizes are known, it only
        /// stores the position and logs.
        /// </summary>
        public void SetThumbPosition(MoveTo ptzPosition)
        {
            PtzPosition = ptzPosition;
            if (PtzImageOverviewSize != Size.Empty && FullFrameImageSize != Size.Empty)
            {
                log.Debug(string.Format("SetThumbPosition() - Position = {0}:{1} - Size = {2}x{3} .", ptzPosition.Position.X, ptzPosition.Position.Y, ptzPosition.Size.Width, ptzPosition.Size.Height));
                // These Math.Round calls use the default midpoint rounding, to even, unlike the
                // away-from-zero rounding in the other methods.
                PtzThumbWidth = Math.Round(ptzPosition.Size.Width * PtzImageOverviewSize.Width / FullFrameImageSize.Width); ;
                PtzThumbHeight = Math.Round(ptzPosition.Size.Height * PtzImageOverviewSize.Height / FullFrameImageSize.Height); ;
                PtzThumbLeft = Math.Round(ptzPosition.Position.X * PtzImageOverviewSize.Width / FullFrameImageSize.Width);
                PtzThumbTop = Math.Round(ptzPosition.Position.Y * PtzImageOverviewSize.Height / FullFrameImageSize.Height);
                if (ptzPosition.Position.Reference == Reference.Center)
                {
                    PtzThumbLeft -= (PtzThumbWidth / 2);
                    PtzThumbTop -= (PtzThumbHeight / 2);
                }

                UpdateTicknessAndMargin();
            }
            else
            {
                log.Debug(string.Format("SetThumbPosition() - imageSize.Width = {4} imageSize.Height = {5} Position = {0}:{1} - Size = {2}x{3} .", ptzPosition.Position.X, ptzPosition.Position.Y, ptzPosition.Size.Width, ptzPosition.Size.Height, FullFrameImageSize.Width, FullFrameImageSize.Height));

            }
        }

        /// <summary>
        /// The mask thickness is the distance from each overview edge to the thumb: left and top as
        /// they are, right and bottom rounded away from zero. The margin is the same four values
        /// negated. With a 192x108 overview and a 96x54 thumb at 48,27, the thickness is
        /// 48,27,48,27. All six notifications are raised together inside dispatcher.SafeAccess.
        /// </summary>
        private void UpdateTicknessAndMargin()
        {
            OverviewMaskMargin = new Thickness(-PtzThumbLeft, -PtzThumbTop,
                           -Math.Round(PtzImageOverviewSize.Width - (PtzThumbLeft + PtzThumbWidth), MidpointRounding.AwayFromZero),
                           -Math.Round(PtzImageOverviewSize.Height - (PtzThumbTop + PtzThumbHeight), MidpointRounding.AwayFromZero));

            OverviewMaskThickness = new Thickness(PtzThumbLeft, PtzThumbTop,
                Math.Round(PtzImageOverviewSize.Width - (PtzThumbLeft + PtzThumbWidth), MidpointRounding.AwayFromZero),
                Math.Round(PtzImageOverviewSize.Height - (PtzThumbTop + PtzThumbHeight), MidpointRounding.AwayFromZero));

            dispatcher.SafeAccess(() =>
            {
                OnPropertyChanged(() => PtzThumbLeft);
                OnPropertyChanged(() => PtzThumbTop);
                OnPropertyChanged(() => PtzThumbWidth);
                OnPropertyChanged(() => PtzThumbHeight);
                OnPropertyChanged(() => OverviewMaskThickness);
                OnPropertyChanged(() => OverviewMaskMargin);
            });
        }

        /// <summary>
        /// Bound to the overview image's size behaviour; an argument that is not
        /// FrameworkElementSizeBehaviourArgs is ignored.
        /// </summary>
        public virtual ICommand ImageSizeChanged 
        {
            get { return GetPropertyValue(() => ImageSizeChanged); }
            protected set { SetPropertyValue(() => ImageSizeChanged, value); }
        }
    }
}
