/*
 * Zooms and pans an element found in the control's content by driving a scale-then-translate
 * transform group. Input comes from the mouse wheel, a left drag, a right-button zoom box, a
 * two-finger pinch, gestures on the overview map, bindable zoom properties and a control keyboard.
 * Each zoom path sets currentZoom through SetZoomLevel, computes a translation that keeps a chosen
 * point fixed, clamps it in CheckTranslateTransformForZoom and ends in UpdateSourceContentROI,
 * which refreshes the shared content offsets, publishes the visible region as percentages and
 * moves the overview viewport. Setup, run from OnApplyTemplate, must come first: it finds the
 * parent and content and attaches the transform, handlers and adorner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Spark.Client.Sdk.ControlKeyboards;
using log4net;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Adorners;
using Spark.Utils.MVVM.Behaviour;
using Spark.UserControls.Behaviour;
using Cursors = System.Windows.Input.Cursors;
using Topics.Radical.Windows.Input;

namespace Spark.UserControls.Presentation.Tools
{
    /// <summary>
    /// Implements INotifyPropertyChanged alongside its dependency properties because the viewport,
    /// mask and frame values are plain fields. They are raised to bindings, including the overview
    /// and zoom box, whose DataContext is this viewer.
    /// </summary>
    public class PanAndZoomViewer : ContentControl, INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Dead band in device-independent pixels for pinch gestures. The distance between the two
        /// fingers must differ from the last recorded distance by more than 5 before a zoom step
        /// happens: going from 100 to 106 zooms, going from 100 to 104 does not.
        /// </summary>
        private const int TOUCH_SENSIBILITY = 5;

        /// <summary>
        /// Zoom added or removed per pinch step, so 1.0 becomes 1.1. The constructor also uses it
        /// as the default animation acceleration ratio, and CreateZoomAnimation falls back to it.
        /// </summary>
        private const double PINCH_ZOOM_VALUE = 0.1;

        #endregion

        #region Fields

        #region Static Fields

        /// <summary>
        /// Used only for debug traces of the finger counter in the touch handlers.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (PanAndZoomViewer));

        #endregion

        #region Private Fields

        /// <summary>
        /// Adorner layer above this control that holds the zoom box and the overview. It is kept so
        /// that Setup can remove the previous adorner when the template is applied again.
        /// </summary>
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Overview map, created in Setup only when EnableOverview is true, so it stays null
        /// otherwise.
        /// </summary>
        protected OverviewView overviewView;

        /// <summary>
        /// Rubber-band rectangle shown while the right button is held. Its Width and Height also
        /// serve as the selection size read by ZoomTo and the mouse-up handler, and a zero size
        /// means no selection.
        /// </summary>
        private Border zoomBoxBorder;

        /// <summary>
        /// Single adorner hosting every element of adornerChildren. It positions each child through
        /// OffsetX and OffsetY, and its mouse events are re-raised on this viewer.
        /// </summary>
        private FrameworkElementMultiChildAdorner frameworkElementMultiChildAdorner;

        /// <summary>
        /// Visual parent of this control. All clamping compares the zoomed content against its
        /// ActualWidth and ActualHeight.
        /// </summary>
        protected FrameworkElement rootParent; // Media player panel grid 

        /// <summary>
        /// Element that receives the transform group: the first ItemsControl found in the content,
        /// or failing that the first Image.
        /// </summary>
        protected FrameworkElement sourceContent; // Media item grid

        /// <summary>
        /// Element inside the overview whose SizeChanged gives overviewContentControlSize. That is
        /// the overview-space extent used to convert between overview and content pixels.
        /// </summary>
        private FrameworkElement contentControlOverview;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Scale comes first and translate second, so translate values are in unscaled parent
        /// pixels. A pan of n pixels therefore moves the image by n pixels at any zoom.
        /// </summary>
        private TransformGroup transformGroup;

        /// <summary>
        /// Content size times currentZoom, recomputed by UpdateSourceContentROI. It converts
        /// between overview and source distances; for example, 800 pixels at zoom 2 is 1600.
        /// </summary>
        private double zoomedSourceContentWidth;

        private double zoomedSourceContentHeight;

        /// <summary>
        /// Authoritative zoom factor. Only SetZoomLevel changes it, and it keeps the value within
        /// MinimumZoom and MaximumZoom.
        /// </summary>
        private double currentZoom;

        /// <summary>
        /// Zoom before the last effective SetZoomLevel change, compared with currentZoom to set
        /// IsZoomIn.
        /// </summary>
        private double prevZoom;

        /// <summary>
        /// Zoom added per wheel notch, set in Setup to ZoomStep / 10. A value of zero makes
        /// ZoomImage return without changing anything.
        /// </summary>
        private double step;

        // Relative Offset with rootParent panel,
        // specific to drag/translate mode(MouseMove)
        private Point sourceContentActualOffsetStart;

        /// <summary>
        /// Bottom-right corner of the zoomed content in rootParent coordinates, rounded to 5
        /// decimals. A start below 0 and an end beyond the parent size mean the content overflows
        /// the parent on that side.
        /// </summary>
        private Point sourceContentActualOffsetEnd;

        // Position Offset with rootParent panel,
        // specific to zoom mode(MouseWheel)
        private Point sourceContentInitOffsetStart;

        private Point sourceContentInitOffsetEnd;

        /// <summary>
        /// Last mouse position in rootParent coordinates, used for drag panning. Null or nullPoint
        /// means there is no reference yet, so the next move only records a position.
        /// </summary>
        private Point? lastDragPoint;

        /// <summary>
        /// Origin point used as the unset marker for lastDragPoint and as the origin in
        /// TranslatePoint calls.
        /// </summary>
        private Point nullPoint;

        /// <summary>
        /// Size of the overview's inner content element. It keeps its default until the first
        /// non-zero SizeChanged, and every overview/source conversion divides by it.
        /// </summary>
        private Size overviewContentControlSize;

        /// <summary>
        /// True while the overview is at its reduced size of 100 by 75. While it is set,
        /// contentOverview_SizeChanged halves the viewport values to follow the smaller map.
        /// </summary>
        private Boolean overviewRescale;

        /// <summary>
        /// Point where the right button went down. The value (-1, -1) marks that no zoom box drag
        /// is in progress, which the mouse-move handler checks.
        /// </summary>
        private Point mouseDownPos;

        /// <summary>
        /// Corners of the zoom box; the mouse-up handler zooms to their midpoint.
        /// </summary>
        private Point zoomBoxTopLeft;

        private Point zoomBoxBottomRight;

        /// <summary>
        /// Elements placed in the adorner, rebuilt on each Setup from the EnableZoomBox and
        /// EnableOverview flags.
        /// </summary>
        private IList<FrameworkElement> adornerChildren;

        /// <summary>
        /// True between the start and completion of a thumb drag on the overview. It is set from
        /// the thumb command's can-execute callback and suppresses click-to-center on the overview
        /// during a drag.
        /// </summary>
        private Boolean isDragStarted;

        /// <summary>
        /// Direction of the last zoom change. CheckTranslateTransformForZoom uses it to choose
        /// which edge to align when clamping, so paths that only pan or center clear it first.
        /// </summary>
        private Boolean IsZoomIn;

        #endregion

        #region Touch Operation Variables

        /// <summary>
        /// Number of touches down on the content since the last touch up; any touch up resets it to
        /// 0.
        /// </summary>
        private uint fingerCount;

        /// <summary>
        /// True from the first touch down until a touch up. While it is set, mouse wheel zoom, drag
        /// capture and zoom box handling are blocked.
        /// </summary>
        private bool isTouchEnable;

        /// <summary>
        /// Positions of the two fingers relative to rootParent, updated during moves to measure the
        /// pinch distance.
        /// </summary>
        private TouchPoint touchPointOfFinger1RelativeToParent;

        private TouchPoint touchPointOfFinger2RelativeToParent;

        /// <summary>
        /// Positions of the fingers relative to the content, read at second-finger down to compute
        /// the pinch midpoint.
        /// </summary>
        private TouchPoint touchPointOfFinger1RelativeToSource;

        private TouchPoint touchPointOfFinger2RelativeToSource;

        /// <summary>
        /// Last rounded distance between the two fingers in rootParent pixels, replaced by the new
        /// distance after each pinch step.
        /// </summary>
        private double touchPointDistance;

        /// <summary>
        /// Pinch midpoint in content coordinates. It is fixed at second-finger down and anchors the
        /// zoom for the whole gesture.
        /// </summary>
        private Point halfPointBetweenTouch12;

        #endregion

        #region Property Variables

        /// <summary>
        /// Prevents the keyboard handlers from being subscribed twice; one flag covers whichever
        /// keyboard is current.
        /// </summary>
        private Boolean controlKeyboardEventHandlersAttached;

        /// <summary>
        /// Left edge of the viewport rectangle in overview pixels. The other viewport values use
        /// the same space and are written by UpdateViewPort.
        /// </summary>
        private Double viewPortX;

        private Double viewPortY;

        private Double viewPortWidth;

        private Double viewPortHeight;

        private Double overviewWidth;

        private Double overviewHeight;

        private int frameWidth;

        private int frameHeight;

        private Rect zoomBox;

        /// <summary>
        /// Widths of the four masked areas around the viewport in the overview. Left and top equal
        /// the viewport offset; right and bottom are what remains of the overview size.
        /// </summary>
        private Thickness overviewMaskThickness;

        /// <summary>
        /// The same four distances negated, set together with OverviewMaskThickness.
        /// </summary>
        private Thickness overviewMaskMargin;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Sets zoom limits and defaults, builds the transform group and creates the overview
        /// commands. No layout work happens here, because the parent and content are only found in
        /// Setup.
        /// </summary>
        public PanAndZoomViewer()
        {
            fingerCount = 0;

            // Default zoom range of 1 to 4, which SetZoomLevel applies to every request. Zoom 1 is
            // treated throughout as the unzoomed state.
            MaximumZoom = 4.0;
            MinimumZoom = 1.0;
            currentZoom = 1.0;
            prevZoom = 1.0;
            IsAnimation = false;
            // These two ratios sum to 1.0, the most a WPF timeline accepts. CreateZoomAnimation
            // restores them if their sum is pushed above 1.
            ZoomAccelerationRatio = PINCH_ZOOM_VALUE;
            ZoomDecellerationRatio = 0.9;
            EnableOverview = true;
            EnableZoomBox = true;
            ZoomLevelDigitalPtzSuspendOnChangeNotification = false;
            TopLeftContentSuspendOnChangeNotification = false;
            isDragStarted = false;
            IsZoomIn = false;

            overviewRescale = false;

            nullPoint = new Point(0, 0);
            // (-1, -1) means no zoom box is being drawn.
            mouseDownPos = new Point(-1, -1);

            // Stored in dependency properties. The group below holds these same instances, so
            // setting their X, Y or Scale moves the content once Setup assigns the group.
            translateTransform = new TranslateTransform();
            zoomTransform = new ScaleTransform();

            transformGroup = new TransformGroup();
            // Order matters: scale is applied before translate.
            transformGroup.Children.Add(zoomTransform);
            transformGroup.Children.Add(translateTransform);

            controlKeyboardEventHandlersAttached = false;

            // Loaded restores the stored zoom and attaches the keyboard handlers; Unloaded
            // detaches them.
            Loaded += PanAndZoomViewer_Loaded;
            Unloaded += PanAndZoomViewer_Unloaded;
            MouseLeave += PanAndZoomViewer_MouseLeave;

            #region Commands

            // Handles a drag of the viewport thumb on the overview. Overview pixels convert to
            // source pixels by the ratio of zoomed content to overview size, negated because
            // moving the viewport right moves the image left. For example, 10 px right on a 200 px
            // overview over 1600 px of zoomed content pans the image by -80.
            ThumbDragOnOverviewCommand = new DelegateCommand(o =>
                {
                    ThumbDragBehaviourArgs thumbDragBehaviourArgs = o as ThumbDragBehaviourArgs;

                    if (thumbDragBehaviourArgs != null)
                    {
                        double xChangeSource = -(thumbDragBehaviourArgs.HorizzontalChange*
                                                 zoomedSourceContentWidth/overviewContentControlSize.Width);
                        double yChangeSource = -(thumbDragBehaviourArgs.VerticalChange*
                                                 zoomedSourceContentHeight/overviewContentControlSize.Height);

                        PanImage(xChangeSource, yChangeSource);
                    }
                },
                o =>
                {
                    // The can-execute callback also tracks drag state from the thumb's start and
                    // complete flags, so isDragStarted is updated here rather than in the execute
                    // callback. Execution is allowed only while zoomed in and dragging.
                    ThumbDragBehaviourArgs dragStatus = o as ThumbDragBehaviourArgs;

                    if (dragStatus.DragStarted)
                    {
                        isDragStarted = dragStatus.IsDragStarted;
                    }
                    if (dragStatus.DragCompleted)
                    {
                        isDragStarted = false;
                    }

                    return currentZoom > 1 && isDragStarted;
                });

            // A click on the overview centers the viewport on the click point: the change is the
            // click minus the viewport center, converted to source pixels. For example, a click at
            // x 150 with ViewPortX 50 and width 100 gives 50 overview px, which at 1600/200
            // becomes -400 source px.
            MouseDownOnOverviewCommand = new DelegateCommand(o =>
                {
                    OverviewMouseDownBehaviourArgs mouseDown = o as OverviewMouseDownBehaviourArgs;
                    if (mouseDown != null)
                    {
                        double xChangeOverview = mouseDown.MousePosition.X - ViewPortX - (ViewPortWidth/2);
                        double yChangeOverview = mouseDown.MousePosition.Y - ViewPortY - (ViewPortHeight/2);

                        // the following changes are calculated from Overview Scale to Source Scale
                        double xChangeSource = -(xChangeOverview*zoomedSourceContentWidth/
                                                 overviewContentControlSize.Width);
                        double yChangeSource = -(yChangeOverview*zoomedSourceContentHeight/
                                                 overviewContentControlSize.Height);

                        PanImage(xChangeSource, yChangeSource);
                    }
                },
                o =>
                {
                    OverviewMouseDownBehaviourArgs mouseDown = o as OverviewMouseDownBehaviourArgs;

                    // Runs only on release and outside a thumb drag, so finishing a viewport drag
                    // does not also recenter it.
                    return currentZoom > 1 && (mouseDown.ButtonPressed == MouseButtonState.Released) &&
                           !isDragStarted;
                });

            // Handles the wheel over the overview. If the event source is not a Rectangle it
            // recenters like a click; over a Rectangle it zooms by the wheel step and keeps the
            // pointed image location fixed.
            ZoomOnOverviewCommand = new DelegateCommand(o =>
                {
                    MouseWheelBehaviourArgs mouseWheel = o as MouseWheelBehaviourArgs;
                    if (mouseWheel != null)
                    {
                        if (mouseWheel.OriginalSource.GetType() != typeof (Rectangle))
                        {
                            double xChangeOverview = mouseWheel.MousePosition.X - ViewPortX - (ViewPortWidth/2);
                            double yChangeOverview = mouseWheel.MousePosition.Y - ViewPortY - (ViewPortHeight/2);

                            // the following changes are calculated from Overview Scale to Source Scale
                            double xChangeSource = -(xChangeOverview*zoomedSourceContentWidth/
                                                     overviewContentControlSize.Width);
                            double yChangeSource = -(yChangeOverview*zoomedSourceContentHeight/
                                                     overviewContentControlSize.Height);

                            PanImage(xChangeSource, yChangeSource);
                        }
                        else
                        {
                            // Uses the same wheel step as the main view: step times notches of
                            // 120, rounded to one decimal and clamped by SetZoomLevel.
                            SetZoomLevel(Math.Round(currentZoom + (step*(mouseWheel.MouseDelta/120)), 1));

                            // Maps the overview position to unscaled content coordinates; for
                            // example, x 100 on a 200 px overview over 800 px of content is 400.
                            Point ZoomPointImage = new Point(mouseWheel.MousePosition.X*sourceContent.ActualWidth/
                                                             overviewContentControlSize.Width,
                                                             mouseWheel.MousePosition.Y*sourceContent.ActualHeight/
                                                             overviewContentControlSize.Height);
                            // Screen position of that image point under the transform still in
                            // effect. GetZoomLogicalPoint needs it to keep the point still once
                            // the new scale applies.
                            Point ZoomPointAbsolute = sourceContent.TranslatePoint(ZoomPointImage, rootParent);
                            Point topLeft = GetZoomLogicalPoint(ZoomPointImage, ZoomPointAbsolute);
                            ZoomImage(topLeft.X, topLeft.Y, nullPoint);
                        }
                    }
                },
                o => { return true; });

            #endregion
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Upper zoom bound, default 4.0, applied by SetZoomLevel.
        /// </summary>
        public double MaximumZoom { get; set; }

        /// <summary>
        /// Lower zoom bound, default 1.0; ResetZoom always returns to 1.0 regardless of this value.
        /// </summary>
        public double MinimumZoom { get; set; }

        /// <summary>
        /// Zoom step, ratio to 10%
        /// </summary>
        public int ZoomStep { get; set; }

        /// <summary>
        /// When true, zoom changes run 500 ms animations on scale and center. On that path the
        /// translation is set only by code that writes it directly.
        /// </summary>
        public Boolean IsAnimation { get; set; }

        public double ZoomAccelerationRatio { get; set; }

        public double ZoomDecellerationRatio { get; set; }

        /// <summary>
        /// Decides in Setup whether the overview is built, and later whether the zoom paths show,
        /// hide and update it.
        /// </summary>
        public Boolean EnableOverview { get; set; }

        /// <summary>
        /// Read only in Setup, so it must be set before the template is applied.
        /// </summary>
        public Boolean EnableZoomBox { get; set; }

        /// <summary>
        /// Set while ZoomLevelChanged copies ZoomLevel into ZoomLevelDigitalPtz, so that copy does
        /// not trigger another zoom.
        /// </summary>
        private bool ZoomLevelDigitalPtzSuspendOnChangeNotification { get; set; }

        private bool TopLeftContentSuspendOnChangeNotification { get; set; }

        #endregion

        #region Ex Public DependencyProperties

        /// <summary>
        /// Registered under the name PanAndZoomTranslateTransform, while the CLR wrapper is named
        /// translateTransform; bindings must use the registered name.
        /// </summary>
        public static readonly DependencyProperty PanAndZoomTranslateTransformProperty =
            DependencyProperty.Register("PanAndZoomTranslateTransform", typeof (TranslateTransform),
                                        typeof (PanAndZoomViewer),
                                        new PropertyMetadata(null));

        public TranslateTransform translateTransform
        {
            get { return (TranslateTransform) GetValue(PanAndZoomTranslateTransformProperty); }
            set { SetValue(PanAndZoomTranslateTransformProperty, value); }
        }

        /// <summary>
        /// Registered as PanAndZoomScaleTransform, with the CLR wrapper named zoomTransform;
        /// bindings must use the registered name.
        /// </summary>
        public static readonly DependencyProperty PanAndZoomScaleTransformProperty =
            DependencyProperty.Register("PanAndZoomScaleTransform", typeof (ScaleTransform),
                                        typeof (PanAndZoomViewer),
                                        new PropertyMetadata(null));

        public ScaleTransform zoomTransform
        {
            get { return (ScaleTransform) GetValue(PanAndZoomScaleTransformProperty); }
            set { SetValue(PanAndZoomScaleTransformProperty, value); }
        }

        public static readonly DependencyProperty OverviewScaleProperty =
            DependencyProperty.Register("OverviewScale", typeof (double), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(1.0));

        /// <summary>
        /// The setter also raises PropertyChanged, but only for assignments through this wrapper.
        /// Values set by bindings or styles go straight to the dependency property.
        /// </summary>
        public double OverviewScale
        {
            get { return (double) GetValue(OverviewScaleProperty); }
            set
            {
                SetValue(OverviewScaleProperty, value);
                OnPropertyChanged("OverviewScale");
            }
        }

        public static readonly DependencyProperty RoiImageProperty = DependencyProperty.Register(
            "RoiImage", typeof (Rect), typeof (PanAndZoomViewer), new PropertyMetadata(Rect.Empty));

        /// <summary>
        /// Visible part of the content as percentages of its unscaled size. X and Y are at least 0,
        /// and width and height are clamped to 0..100. It stays Rect.Empty until
        /// UpdateSourceContentROI first runs, and performZoom does nothing until then.
        /// </summary>
        public Rect RoiImage
        {
            get { return (Rect) GetValue(RoiImageProperty); }
            set { SetValue(RoiImageProperty, value); }
        }

        public static readonly DependencyProperty TopLeftContentProperty =
            DependencyProperty.Register("TopLeftContent", typeof (Point), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Top-left of the visible area as a percentage of the content size. It is written after
        /// every pan and zoom, and read on load and on content resize to return the view to the
        /// same place.
        /// </summary>
        public Point TopLeftContent
        {
            get { return (Point) GetValue(TopLeftContentProperty); }
            set { SetValue(TopLeftContentProperty, value); }
        }

        /// <summary>PanImageCommand Dependency Property</summary>
        public static readonly DependencyProperty PanImageCommandPointProperty =
            DependencyProperty.Register("PanImageCommandPoint", typeof (PointObject), typeof (PanAndZoomViewer),
                                        new PropertyMetadata((object) null, OnPanImageCommandPointPropertyChanged));

        /// <summary>
        /// Each new value pans by the negated X and Y in source pixels. Assigning a value equal to
        /// the current one raises no change and so does not pan.
        /// </summary>
        public PointObject PanImageCommandPoint
        {
            get { return (PointObject) GetValue(PanImageCommandPointProperty); }
            set { SetValue(PanImageCommandPointProperty, value); }
        }

        private static void OnPanImageCommandPointPropertyChanged(DependencyObject d,
                                                                  DependencyPropertyChangedEventArgs e)
        {
            PanAndZoomViewer viewer = d as PanAndZoomViewer;

            // A null value is ignored.
            if ((viewer != null) && (viewer.PanImageCommandPoint != null))
            {
                viewer.PanImage(-viewer.PanImageCommandPoint.X,
                                -viewer.PanImageCommandPoint.Y);
            }
        }

        /// <summary>
        /// Default 40. It is passed to the adorner as the overview's vertical offset whenever it
        /// changes, the parent resizes or the overview resizes.
        /// </summary>
        public static readonly DependencyProperty OverviewOffsetYProperty =
            DependencyProperty.Register("OverviewOffsetY", typeof (int), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(40, OnOverviewOffsetYPropertyChanged));

        public int OverviewOffsetY
        {
            get { return (int) GetValue(OverviewOffsetYProperty); }
            set { SetValue(OverviewOffsetYProperty, value); }
        }

        private static void OnOverviewOffsetYPropertyChanged(DependencyObject d,
                                                             DependencyPropertyChangedEventArgs e)
        {
            (d as PanAndZoomViewer).UpdateOverviewOffsetY();
        }

        // <summary>
        // Current support for touch operaion is meant for My Live Model(WPF) version.
        // If this feature is expected to other plugins,
        // please do not enable it by default.
        // </summary>
        public static readonly DependencyProperty IsTouchOperationActiveProperty =
            DependencyProperty.Register("IsTouchOperationActive", typeof (bool), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Gates only the pinch move handler. Finger counting, the touch flag and the block on
        /// mouse input still run when it is false.
        /// </summary>
        public bool IsTouchOperationActive
        {
            get { return (bool) GetValue(IsTouchOperationActiveProperty); }
            set { SetValue(IsTouchOperationActiveProperty, value); }
        }

        /// <summary>
        /// Starts at Double.MinValue, so the first SetZoomLevel always changes it and raises
        /// ZoomLevelChanged.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register("ZoomLevel", typeof (Double), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(Double.MinValue, ZoomLevelChanged));

        /// <summary>
        /// Copy of currentZoom written by SetZoomLevel. Writing it from outside does not zoom,
        /// except that a value of 1 resets.
        /// </summary>
        public Double ZoomLevel
        {
            get { return (Double) GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        /// <summary>
        /// Runs after every SetZoomLevel that changes the value. Reaching 1 resets the transforms;
        /// ResetZoom calls SetZoomLevel(1.0) again, which writes the same ZoomLevel and so raises
        /// no further change.
        /// </summary>
        private static void ZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PanAndZoomViewer viewer = d as PanAndZoomViewer;

            if (viewer.ZoomLevel == 1)
            {
                viewer.ResetZoom();
            }

            // The suspend flag stops ZoomLevelDigitalPtzChanged from treating this copy as a new
            // request and calling performZoom, which would call SetZoomLevel again.
            viewer.ZoomLevelDigitalPtzSuspendOnChangeNotification = true;
            viewer.ZoomLevelDigitalPtz = viewer.ZoomLevel;
            viewer.ZoomLevelDigitalPtzSuspendOnChangeNotification = false;
        }

        public static readonly DependencyProperty ZoomLevelDigitalPtzProperty =
            DependencyProperty.Register("ZoomLevelDigitalPtz", typeof (Double), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(Double.MinValue, ZoomLevelDigitalPtzChanged));

        /// <summary>
        /// Input side of the zoom. Setting it requests a zoom centered on the currently visible
        /// region, and values of 1 or less reset.
        /// </summary>
        public Double ZoomLevelDigitalPtz
        {
            get { return (Double) GetValue(ZoomLevelDigitalPtzProperty); }
            set { SetValue(ZoomLevelDigitalPtzProperty, value); }
        }

        private static void ZoomLevelDigitalPtzChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PanAndZoomViewer viewer = d as PanAndZoomViewer;

            if (!viewer.ZoomLevelDigitalPtzSuspendOnChangeNotification)
            {
                if (viewer.ZoomLevelDigitalPtz <= 1)
                {
                    viewer.ResetZoom();
                }
                else
                {
                    viewer.performZoom(viewer.ZoomLevelDigitalPtz);
                }
            }
        }

        public static readonly DependencyProperty ControlKeyboardProperty =
            DependencyProperty.Register("ControlKeyboard", typeof (IControlKeyboard), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(null, ControlKeyboardChanged));

        /// <summary>
        /// Hardware keyboard whose pan/tilt and zoom events drive this viewer. When it changes, the
        /// handlers move from the old keyboard to the new one.
        /// </summary>
        public IControlKeyboard ControlKeyboard
        {
            get { return (IControlKeyboard) GetValue(ControlKeyboardProperty); }
            set { SetValue(ControlKeyboardProperty, value); }
        }

        private static void ControlKeyboardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PanAndZoomViewer viewer = d as PanAndZoomViewer;

            if (viewer != null)
            {
                // Detaches from the old keyboard first, so the single attached flag is cleared
                // before attaching to the new one.
                viewer.DetachControlKeyboardEventsHandlers(e.OldValue as IControlKeyboard);

                // Attaches to the new keyboard only while the control is enabled and keyboard
                // input is switched on.
                if (viewer.IsEnabled && viewer.IsControlKeyboardEnabled)
                {
                    viewer.AttachControlKeyboardEventsHandlers(e.NewValue as IControlKeyboard);
                }
            }
        }

        public static readonly DependencyProperty IsControlKeyboardEnabledProperty =
            DependencyProperty.Register("IsControlKeyboardEnabled", typeof (Boolean), typeof (PanAndZoomViewer),
                                        new PropertyMetadata(false, IsControlKeyboardEnabledChanged));

        public Boolean IsControlKeyboardEnabled
        {
            get { return (Boolean) GetValue(IsControlKeyboardEnabledProperty); }
            set { SetValue(IsControlKeyboardEnabledProperty, value); }
        }

        /// <summary>
        /// Turning the option on attaches only while the control is enabled; turning it off always
        /// detaches.
        /// </summary>
        private static void IsControlKeyboardEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PanAndZoomViewer viewer = d as PanAndZoomViewer;

            if (viewer != null)
            {
                if ((bool) e.NewValue && viewer.IsEnabled)
                {
                    viewer.AttachControlKeyboardEventsHandlers(viewer.ControlKeyboard);
                }
                else
                {
                    viewer.DetachControlKeyboardEventsHandlers(viewer.ControlKeyboard);
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Properties

        public Double ViewPortX
        {
            get { return viewPortX; }
            set
            {
                viewPortX = value;
                OnPropertyChanged("ViewPortX");
            }
        }

        public Double ViewPortY
        {
            get { return viewPortY; }
            set
            {
                viewPortY = value;
                OnPropertyChanged("ViewPortY");
            }
        }

        public Double ViewPortWidth
        {
            get { return viewPortWidth; }
            set
            {
                viewPortWidth = value;
                OnPropertyChanged("ViewPortWidth");
            }
        }

        public Double ViewPortHeight
        {
            get { return viewPortHeight; }
            set
            {
                viewPortHeight = value;
                OnPropertyChanged("ViewPortHeight");
            }
        }

        public Double OverviewWidth
        {
            get { return overviewWidth; }
            set
            {
                overviewWidth = value;
                OnPropertyChanged("OverviewWidth");
            }
        }

        public Double OverviewHeight
        {
            get { return overviewHeight; }
            set
            {
                overviewHeight = value;
                OnPropertyChanged("OverviewHeight");
            }
        }

        public int FrameWidth
        {
            get { return frameWidth; }
            set
            {
                frameWidth = value;
                OnPropertyChanged("FrameWidth");
            }
        }

        public int FrameHeight
        {
            get { return frameHeight; }
            set
            {
                frameHeight = value;
                OnPropertyChanged("FrameHeight");
            }
        }

        public Rect ZoomBox
        {
            get { return zoomBox; }

            set
            {
                zoomBox = value;
                OnPropertyChanged("ZoomBox");
            }
        }

        public Thickness OverviewMaskThickness
        {
            get { return overviewMaskThickness; }
            set
            {
                overviewMaskThickness = value;
                OnPropertyChanged("OverviewMaskThickness");
            }
        }

        public Thickness OverviewMaskMargin
        {
            get { return overviewMaskMargin; }
            set
            {
                overviewMaskMargin = value;
                OnPropertyChanged("OverviewMaskMargin");
            }
        }

        #endregion

        #region Public Commands

        public DelegateCommand ThumbDragOnOverviewCommand { get; private set; }

        public DelegateCommand MouseDownOnOverviewCommand { get; private set; }

        public DelegateCommand ZoomOnOverviewCommand { get; private set; }

        #endregion Public Commands

        #region Public Methods

        /// <summary>
        /// Setup runs on every template application, so layout-dependent state is rebuilt from the
        /// new visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Setup();
        }

        /// <summary>
        /// Checks the given node, then its direct children, then each child's subtree in order,
        /// returning the first match or null. A match among the direct children therefore wins over
        /// any deeper one.
        /// </summary>
        public DependencyObject FindElement<T>(DependencyObject ob)
        {
            if (ob is T)
            {
                return ob;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(ob); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(ob, i);
                if (child is T)
                {
                    return child;
                }
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(ob); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(ob, i);
                child = FindElement<T>(child);
                if (child is T)
                {
                    return child;
                }
            }
            return null;
        }

        #endregion Public Methods

        #region Private Methods

        // Calculate all the metrics in here
        private void Setup()
        {
            // Handlers attached by an earlier Setup are removed before they are attached again.
            if (rootParent != null)
            {
                rootParent.SizeChanged -= rootParent_SizeChanged;
            }
            if (sourceContent != null)
            {
                sourceContent.SizeChanged -= sourceContent_SizeChanged;
                sourceContent.PreviewTouchDown -= PanAndZoomViewer_PreviewTouchDown;
                sourceContent.PreviewTouchUp -= PanAndZoomViewer_PreviewTouchUp;
            }
            if (contentControlOverview != null)
            {
                contentControlOverview.SizeChanged -= contentOverview_SizeChanged;
            }

            // get the parent element
            rootParent = VisualTreeHelper.GetParent(this) as FrameworkElement;

            {
                // see what our content is
                DependencyObject o = this.FindElement<ItemsControl>(this.Content as DependencyObject);
                // An ItemsControl anywhere in the content takes precedence; an Image is searched
                // for only when there is none.
                if (o == null)
                    o = this.FindElement<Image>(this.Content as DependencyObject);
                sourceContent = o as FrameworkElement;
            }

            // Assigns the shared transform group, so every later change to zoomTransform or
            // translateTransform moves this element.
            sourceContent.RenderTransform = transformGroup;

            // Size changes of either element recompute the layout offset. Parent changes also
            // reset zoom and resize the overview; content changes restore the stored zoom and
            // position.
            rootParent.SizeChanged += rootParent_SizeChanged;
            sourceContent.SizeChanged += sourceContent_SizeChanged;

            SetInitOffsetOfSourceContent();

            adornerChildren = new List<FrameworkElement>();

            // For example, ZoomStep 5 gives 0.5 per wheel notch. ZoomStep is 0 unless set, and
            // then wheel and overview zoom change nothing.
            step = ZoomStep/10.0;

            #region Right Button

            MouseWheel -= panAndZoomViewer_MouseWheel;
            MouseMove -= panAndZoomViewer_MouseMove;
            MouseUp -= panAndZoomViewer_MouseUp;
            MouseDown -= panAndZoomViewer_MouseDown;
            MouseWheel += panAndZoomViewer_MouseWheel;
            MouseMove += panAndZoomViewer_MouseMove;
            MouseUp += panAndZoomViewer_MouseUp;
            MouseDown += panAndZoomViewer_MouseDown;

            #endregion

            #region Touch Operaiton

            // The touch handlers sit on the content rather than on this control, so only touches
            // on the image count.
            sourceContent.PreviewTouchDown += PanAndZoomViewer_PreviewTouchDown;
            sourceContent.PreviewTouchUp += PanAndZoomViewer_PreviewTouchUp;

            #endregion

            if (EnableZoomBox)
            {
                // The box is created at zero size and hidden; the right-button handlers size,
                // place and show it.
                BrushConverter bc = new BrushConverter();

                zoomBoxBorder = new Border();
                zoomBoxBorder.BorderBrush = (Brush) bc.ConvertFrom("#007ACC");
                zoomBoxBorder.BorderThickness = new Thickness(2);
                zoomBoxBorder.Opacity = 0.5;
                zoomBoxBorder.Width = 0;
                zoomBoxBorder.Height = 0;
                zoomBoxBorder.Background = (Brush) bc.ConvertFrom("#3F3F46");
                zoomBoxBorder.DataContext = this;
                zoomBoxBorder.Visibility = Visibility.Hidden;

                adornerChildren.Add(zoomBoxBorder);
            }

            if (EnableOverview)
            {
                overviewView = new OverviewView();
                overviewView.DataContext = this;
                overviewView.HorizontalAlignment = HorizontalAlignment.Right;

                // Reaches two levels into the overview's visual tree, so that tree must already
                // exist when Setup runs.
                contentControlOverview =
                    VisualTreeHelper.GetChild((VisualTreeHelper.GetChild((FrameworkElement) overviewView.Content, 0)), 0)
                    as FrameworkElement;

                contentControlOverview.SizeChanged += contentOverview_SizeChanged;

                ViewPortX = 0.0;
                ViewPortY = 0.0;

                // Stays hidden until a zoom above 1 shows it.
                overviewView.Visibility = Visibility.Hidden;

                adornerChildren.Add(overviewView);
            }

            if (adornerChildren.Count > 0)
            {
                #region Adjust adornerChildren when re-initialized

                // On a repeated Setup the old adorner is unhooked and removed before the new one
                // is added, so the layer never holds two.
                if (frameworkElementMultiChildAdorner != null)
                {
                    frameworkElementMultiChildAdorner.MouseDown -= frameworkElementMultiChildAdorner_MouseDown;
                    frameworkElementMultiChildAdorner.MouseWheel -= frameworkElementMultiChildAdorner_MouseWheel;

                    adornerLayer.Remove(frameworkElementMultiChildAdorner);
                }

                #endregion

                frameworkElementMultiChildAdorner = new FrameworkElementMultiChildAdorner(adornerChildren, this);

                // Placing the children in the adorner layer keeps them on top of the content and
                // outside its transform.
                adornerLayer = AdornerLayer.GetAdornerLayer(this);
                adornerLayer.Add(frameworkElementMultiChildAdorner);

                // Mouse downs and wheel turns on the adorner children are forwarded to this
                // control's handlers.
                frameworkElementMultiChildAdorner.MouseDown += frameworkElementMultiChildAdorner_MouseDown;
                frameworkElementMultiChildAdorner.MouseWheel += frameworkElementMultiChildAdorner_MouseWheel;
            }
        }

        /// <summary>
        /// Returns the translation that, after scaling by currentZoom about the origin, puts
        /// content point ZoomPointImage at rootParent position ZoomPointAbsolute: translation =
        /// absolute - layout offset - image * zoom. For example, layout offset 0, image x 100, zoom
        /// 2 and absolute x 100 give -100, so 100 * 2 - 100 lands at 100 again.
        /// </summary>
        private Point GetZoomLogicalPoint(Point ZoomPointImage, Point ZoomPointAbsolute)
        {
            double offsetX = -1*(sourceContentInitOffsetStart.X + (ZoomPointImage.X*currentZoom - ZoomPointAbsolute.X));
            double offsetY = -1*(sourceContentInitOffsetStart.Y + (ZoomPointImage.Y*currentZoom - ZoomPointAbsolute.Y));

            // If the result matches the layout offset in magnitude to 3 decimals, it is set to 0
            // on that axis.
            if (Math.Abs(Math.Round(offsetX, 3)) == Math.Abs(Math.Round(sourceContentInitOffsetStart.X, 3)))
            {
                offsetX = 0;
            }
            if (Math.Abs(Math.Round(offsetY, 3)) == Math.Abs(Math.Round(sourceContentInitOffsetStart.Y, 3)))
            {
                offsetY = 0;
            }

            return new Point(offsetX, offsetY);
        }

        /// <summary>
        /// Converts percentages of the unscaled content size to pixels; for example, (25, 50) on
        /// 800 by 600 gives (200, 300). Before Setup finds the content it returns the origin.
        /// </summary>
        private Point ConvertPointToActualSize(Point point)
        {
            //move control to top left position according digital PTZ position
            double width = sourceContent != null ? (point.X*sourceContent.ActualWidth)/100 : 0;
            double height = sourceContent != null ? (point.Y*sourceContent.ActualHeight)/100 : 0;

            return new Point(width, height);
        }

        /// <summary>
        /// Records where the content's untransformed top-left sits in rootParent. TranslatePoint
        /// includes the render transform, and scaling about the origin does not move the origin, so
        /// subtracting the current translation leaves the layout offset.
        /// </summary>
        private void SetInitOffsetOfSourceContent()
        {
            sourceContentInitOffsetStart = sourceContent.TranslatePoint(nullPoint, rootParent);

            sourceContentInitOffsetStart.X -= translateTransform.X;
            sourceContentInitOffsetStart.Y -= translateTransform.Y;

            sourceContentInitOffsetEnd.X = sourceContentInitOffsetStart.X + sourceContent.ActualWidth;
            sourceContentInitOffsetEnd.Y = sourceContentInitOffsetStart.Y + sourceContent.ActualHeight;

            // Refreshes the ROI so the cached offsets agree with the new layout.
            UpdateSourceContentROI();
        }


        /// <summary>
        /// Applies currentZoom, already set by SetZoomLevel, and the translation from
        /// GetZoomLogicalPoint, then refreshes the ROI. A zero step makes it a no-op, and zoom 1 is
        /// handed to ResetZoom instead.
        /// </summary>
        private void ZoomImage(double translateX, double translateY, Point zoomCenter)
        {
            if (step == 0)
            {
                return;
            }

            if (currentZoom == 1)
            {
                ResetZoom();
                return;
            }

            if (EnableOverview)
            {
                if (currentZoom > 1)
                {
                    if (overviewView.Visibility == Visibility.Hidden)
                    {
                        overviewView.Visibility = Visibility.Visible;
                    }
                }
                else // currentZoom == 1
                {
                    if (overviewView.Visibility == Visibility.Visible)
                    {
                        overviewView.Visibility = Visibility.Hidden;
                    }
                }
            }

            // Animated path: scale and center are animated to their targets, and the translateX
            // and translateY arguments are not used.
            if (IsAnimation)
            {
                this.zoomTransform.BeginAnimation(ScaleTransform.ScaleXProperty, CreateZoomAnimation(currentZoom));
                this.zoomTransform.BeginAnimation(ScaleTransform.ScaleYProperty, CreateZoomAnimation(currentZoom));

                this.zoomTransform.BeginAnimation(ScaleTransform.CenterXProperty, CreateZoomAnimation(zoomCenter.X));
                this.zoomTransform.BeginAnimation(ScaleTransform.CenterYProperty, CreateZoomAnimation(zoomCenter.Y));

            }
            else
            {
                // Direct path: the scale is set immediately. A zero translation on both axes skips
                // the clamp and leaves the current translation in place.
                this.zoomTransform.ScaleX = currentZoom;
                this.zoomTransform.ScaleY = currentZoom;

                if (translateX != 0 || translateY != 0)
                {
                    CheckTranslateTransformForZoom(translateX, translateY);
                }
            }

            UpdateSourceContentROI();
        }

        /// <summary>
        /// Zooms so the rubber-band box fills the view, centered on its midpoint. The factor is the
        /// smaller of content size over box size; for example, 800 by 600 with a 200 by 100 box
        /// gives min(4, 6) = 4, which is then clamped to MaximumZoom.
        /// </summary>
        private void ZoomTo(Point centerImage)
        {
            //centerOverview Point to centerImage
            Point ZoomPointAbsolute = this.TranslatePoint(centerImage, sourceContent);

            double ZoomTo = Math.Min(((sourceContent.ActualWidth)/zoomBoxBorder.Width),
                                     ((sourceContent.ActualHeight)/zoomBoxBorder.Height));
            // A box that would give less than the current zoom adds 0.5 instead, so a box never
            // lowers the zoom.
            if (ZoomTo < currentZoom)
            {
                SetZoomLevel(currentZoom + 0.5);
            }
            else
            {
                SetZoomLevel(ZoomTo);
            }

            // Cleared so the clamp treats this as centering rather than zooming toward a point.
            IsZoomIn = false;

            // Translation that puts the box center at the middle of the content area; for example,
            // center x 300 at zoom 4 with width 800 gives -(1200 - 400) = -800.
            double offsetX = -1*(ZoomPointAbsolute.X*currentZoom - ((sourceContent.ActualWidth)/2));
            double offsetY = -1*(ZoomPointAbsolute.Y*currentZoom - ((sourceContent.ActualHeight)/2));

            zoomTransform.ScaleY = currentZoom;
            zoomTransform.ScaleX = currentZoom;

            CheckTranslateTransformForZoom(offsetX, offsetY);

            if (EnableOverview)
            {
                overviewView.Visibility = Visibility.Visible;
            }

            UpdateSourceContentROI();
        }

        /// <summary>
        /// Builds a 500 ms animation to toValue with HoldEnd, so the target value stays in effect
        /// after completion. WPF requires acceleration plus deceleration to be at most 1, hence the
        /// fallback to 0.1 and 0.9.
        /// </summary>
        private DoubleAnimation CreateZoomAnimation(double toValue)
        {
            if ((ZoomAccelerationRatio + ZoomDecellerationRatio) > 1)
            {
                ZoomAccelerationRatio = PINCH_ZOOM_VALUE;
                ZoomDecellerationRatio = 0.9;
            }

            DoubleAnimation doubleAnimation = new DoubleAnimation(toValue, new Duration(TimeSpan.FromMilliseconds(500)))
                {
                    AccelerationRatio = ZoomAccelerationRatio,
                    DecelerationRatio = ZoomDecellerationRatio,
                    FillBehavior = FillBehavior.HoldEnd,
                };


            return doubleAnimation;
        }

        /// <summary>
        /// Returns to zoom 1 with no translation, recomputes TopLeftContent and the ROI, and hides
        /// the overview. Nothing happens before Setup sets rootParent, and any exception raised
        /// inside is caught and dropped.
        /// </summary>
        private void ResetZoom()
        {
            try
            {
                if (rootParent != null)
                {
                    SetZoomLevel(1.0);

                    if (IsAnimation)
                    {
                        zoomTransform.BeginAnimation(ScaleTransform.ScaleXProperty, CreateZoomAnimation(1.0));
                        zoomTransform.BeginAnimation(ScaleTransform.ScaleYProperty, CreateZoomAnimation(1.0));
                        zoomTransform.BeginAnimation(ScaleTransform.CenterXProperty, CreateZoomAnimation(0.0));
                        zoomTransform.BeginAnimation(ScaleTransform.CenterYProperty, CreateZoomAnimation(0.0));
                    }
                    else
                    {
                        zoomTransform.ScaleX = currentZoom;
                        zoomTransform.ScaleY = currentZoom;
                        translateTransform.X = 0.0;
                        translateTransform.Y = 0.0;
                    }

                    // Top-left of the visible area: the parent's origin mapped into content
                    // coordinates as a percentage, with negatives clamped to 0. At zoom 1, with
                    // the content lying inside the parent, this is (0, 0).
                    Point offset = rootParent.TranslatePoint(nullPoint, sourceContent);
                    double x = offset.X*100/sourceContent.ActualWidth > 0 ? offset.X*100/sourceContent.ActualWidth : 0;
                    double y = offset.Y*100/sourceContent.ActualHeight > 0 ? offset.Y*100/sourceContent.ActualHeight : 0;
                    TopLeftContent = new Point(x, y);

                    UpdateSourceContentROI();

                    if (EnableOverview)
                    {
                        overviewView.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clamps zoomValue into MinimumZoom..MaximumZoom, stores it in currentZoom and returns
        /// whether currentZoom was assigned. An out-of-range request returns false when already at
        /// the bound: at 4.0, a request for 4.5 changes nothing and returns false. An in-range
        /// request always returns true, even if the value is equal.
        /// </summary>
        private bool SetZoomLevel(double zoomValue)
        {
            bool result = false;

            if (zoomValue < MinimumZoom)
            {
                if (currentZoom != MinimumZoom)
                {
                    prevZoom = currentZoom;
                    currentZoom = MinimumZoom;
                    result = true;
                }
            }
            else
            {
                if (zoomValue > MaximumZoom)
                {
                    if (currentZoom != MaximumZoom)
                    {
                        prevZoom = currentZoom;
                        currentZoom = MaximumZoom;
                        result = true;
                    }
                }
                else
                {
                    prevZoom = currentZoom;
                    currentZoom = zoomValue;
                    result = true;
                }
            }
            // IsZoomIn and ZoomLevel are updated even when nothing changed. Writing ZoomLevel runs
            // ZoomLevelChanged, which resets at 1 and copies the value into ZoomLevelDigitalPtz.
            IsZoomIn = (prevZoom < currentZoom);
            ZoomLevel = currentZoom;
            return result;
        }

        /// <summary>
        /// Writes the proposed translation, adjusted per axis so the zoomed content leaves no
        /// uncovered strip at one edge, then stores TopLeftContent. The left edge is taken as the
        /// layout offset plus the translation, and the right edge adds the scaled size.
        /// </summary>
        private void CheckTranslateTransformForZoom(double translateX, double translateY)
        {
            if (currentZoom == 1)
            {
                ResetZoom();
                return;
            }

            double checkTranslateStartX = sourceContentInitOffsetStart.X + translateX;
            double checkTranslateStartY = sourceContentInitOffsetStart.Y + translateY;
            double checkTranslateEndX = checkTranslateStartX + (sourceContent.ActualWidth*currentZoom);
            double checkTranslateEndY = checkTranslateStartY + (sourceContent.ActualHeight*currentZoom);

            // Left edge inside the parent: if the right edge still overflows, zooming in aligns
            // the right edge with the parent and anything else puts the left edge at 0. If nothing
            // overflows, the proposal stands.
            if (checkTranslateStartX > 0)
            {
                if (checkTranslateEndX > rootParent.ActualWidth)
                {
                    if (IsZoomIn)
                    {
                        translateTransform.X = translateX + (rootParent.ActualWidth - checkTranslateEndX);
                    }
                    else
                    {
                        translateTransform.X = -sourceContentInitOffsetStart.X;
                    }
                }
                else
                {
                    translateTransform.X = translateX;
                }
            }
            else
            {
                // Right edge inside the parent and left edge outside: zooming in pins the left
                // edge at 0, and anything else aligns the right edge. For example, with parent
                // 800, content 800 at zoom 2 and translation -900, the content spans -900..700, so
                // X becomes -900 + 100 = -800 and the content spans -800..800.
                if (checkTranslateEndX < rootParent.ActualWidth)
                {
                    if (checkTranslateStartX < 0)
                    {
                        if (IsZoomIn)
                        {
                            translateTransform.X = -sourceContentInitOffsetStart.X;
                        }
                        else
                        {
                            translateTransform.X = translateX + (rootParent.ActualWidth - checkTranslateEndX);
                        }
                    }
                    else
                    {
                        translateTransform.X = translateX;
                    }
                }
                else
                {
                    translateTransform.X = translateX;
                }
            }

            // The vertical axis follows the same rules as the horizontal one.
            if (checkTranslateStartY > 0)
            {
                if (checkTranslateEndY > rootParent.ActualHeight)
                {
                    if (IsZoomIn)
                    {
                        translateTransform.Y = translateY + (rootParent.ActualHeight - checkTranslateEndY);
                    }
                    else
                    {
                        translateTransform.Y = -sourceContentInitOffsetStart.Y;
                    }
                }
                else
                {
                    translateTransform.Y = translateY;
                }
            }
            else
            {
                if (checkTranslateEndY < rootParent.ActualHeight)
                {
                    if (checkTranslateStartY < 0)
                    {
                        if (IsZoomIn)
                        {
                            translateTransform.Y = -sourceContentInitOffsetStart.Y;
                        }
                        else
                        {
                            translateTransform.Y = translateY + (rootParent.ActualHeight - checkTranslateEndY);
                        }
                    }
                    else
                    {
                        translateTransform.Y = translateY;
                    }
                }
                else
                {
                    translateTransform.Y = translateY;
                }
            }
            //update the digital pan & tilt position who OnIsSelectedChanged to restore zoom level for digital ptz cameras
            Point offset = rootParent.TranslatePoint(nullPoint, sourceContent);
            // Percentage of the content hidden to the left and top. For example, zoom 2 and
            // translation -400 on 800 px maps the parent origin to content x 200, which is 25.
            double x = offset.X*100/sourceContent.ActualWidth > 0 ? offset.X*100/sourceContent.ActualWidth : 0;
            double y = offset.Y*100/sourceContent.ActualHeight > 0 ? offset.Y*100/sourceContent.ActualHeight : 0;
            TopLeftContent = new Point(x, y);
        }

        /// <summary>
        /// Moves the translation by the given deltas in parent pixels, then updates TopLeftContent
        /// and the ROI. An axis whose zoomed content does not cover the parent on both sides is not
        /// panned; otherwise the delta is cut so neither edge enters the parent. Does nothing
        /// before Setup.
        /// </summary>
        private void PanImage(double horizontalPan, double verticalPan)
        {
            if (rootParent != null)
            {
                if (Math.Round(sourceContentActualOffsetStart.X, 3) > 0 ||
                    Math.Round(sourceContentActualOffsetEnd.X, 3) < Math.Round(rootParent.ActualWidth, 3))
                {
                    horizontalPan = 0;
                }
                else
                {
                    //When clicking when the source is in the right/bottom and freeze and releasing after dragging the offset would increase
                    if (horizontalPan > 0)
                    {
                        // For example, with the left edge at -100, a pan of +150 would bring it to
                        // 50, so the pan becomes 100 and the edge stops at 0.
                        if (this.sourceContentActualOffsetStart.X + horizontalPan > 0)
                        {
                            horizontalPan = (-this.sourceContentActualOffsetStart.X);
                        }
                    }
                    else if (horizontalPan < 0)
                    {
                        // The same limit on the right: the right edge may not end left of the
                        // parent's right side.
                        if (this.sourceContentActualOffsetEnd.X + horizontalPan < Math.Round(rootParent.ActualWidth, 3))
                        {
                            horizontalPan = rootParent.ActualWidth - this.sourceContentActualOffsetEnd.X;
                        }
                    }
                }

                if (Math.Round(sourceContentActualOffsetStart.Y, 3) > 0 ||
                    Math.Round(sourceContentActualOffsetEnd.Y, 3) < Math.Round(rootParent.ActualHeight, 3))
                {
                    verticalPan = 0;
                }
                else
                {
                    //When clicking when the source is in the right/bottom and freeze and releasing after dragging the offset would increase
                    if (verticalPan > 0)
                    {
                        if (this.sourceContentActualOffsetStart.Y + verticalPan > 0.0)
                        {
                            verticalPan = (-this.sourceContentActualOffsetStart.Y);
                        }
                    }
                    else if (verticalPan < 0)
                    {
                        if (this.sourceContentActualOffsetEnd.Y + verticalPan < Math.Round(rootParent.ActualHeight, 3))
                        {
                            verticalPan = rootParent.ActualHeight - this.sourceContentActualOffsetEnd.Y;
                        }
                    }
                }

                // The translation is additive here, unlike the zoom paths, which set it outright.
                translateTransform.X += horizontalPan;
                translateTransform.Y += verticalPan;

                //update the digital pan & tilt position who OnIsSelectedChanged to restore zoom level for digital ptz cameras
                Point offset = rootParent.TranslatePoint(nullPoint, sourceContent);
                double x = offset.X*100/sourceContent.ActualWidth > 0 ? offset.X*100/sourceContent.ActualWidth : 0;
                double y = offset.Y*100/sourceContent.ActualHeight > 0 ? offset.Y*100/sourceContent.ActualHeight : 0;
                TopLeftContent = new Point(x, y);

                UpdateSourceContentROI();
            }
        }

        /// <summary>
        /// Projects the visible parent area into overview space by scaling with overview size over
        /// zoomed content size, then derives the mask. For example, with overview 200, zoomed width
        /// 1600, parent 800 and left edge -400, ViewPortX is 50 and the width 100, leaving masks of
        /// 50 on each side.
        /// </summary>
        private void UpdateViewPort()
        {
            // In overview content space; this is variable setting for translateTransform
            double offsetRelativeToParentX = 0.0;
            double offsetRelativeToParentY = 0.0;
            double actualWidthRelativeToParent = 0.0;
            double actualHeightRelativeToParent = 0.0;

            // When the left edge is inside the parent the viewport starts at 0. Either way, the
            // width is the parent width in overview scale.
            if (sourceContentActualOffsetStart.X >= 0.0)
            {
                actualWidthRelativeToParent = (rootParent.ActualWidth*overviewContentControlSize.Width)/
                                              zoomedSourceContentWidth;
            }
            else
            {
                offsetRelativeToParentX = (-sourceContentActualOffsetStart.X)*overviewContentControlSize.Width/
                                          zoomedSourceContentWidth;
                actualWidthRelativeToParent = (rootParent.ActualWidth*overviewContentControlSize.Width)/
                                              zoomedSourceContentWidth;
            }

            if (sourceContentActualOffsetStart.Y >= 0.0)
            {
                actualHeightRelativeToParent = (rootParent.ActualHeight*overviewContentControlSize.Height)/
                                               zoomedSourceContentHeight;
            }
            else
            {
                offsetRelativeToParentY = (-sourceContentActualOffsetStart.Y)*overviewContentControlSize.Height/
                                          zoomedSourceContentHeight;
                actualHeightRelativeToParent = (rootParent.ActualHeight*overviewContentControlSize.Height)/
                                               zoomedSourceContentHeight;
            }

            // When the right edge is inside the parent the full overview width is taken. It is
            // trimmed below so that offset plus width never exceeds the overview.
            if (sourceContentActualOffsetEnd.X <= rootParent.ActualWidth)
            {
                actualWidthRelativeToParent = overviewContentControlSize.Width;
            }

            if (sourceContentActualOffsetEnd.Y <= rootParent.ActualHeight)
            {
                actualHeightRelativeToParent = overviewContentControlSize.Height;
            }

            ViewPortX = offsetRelativeToParentX;
            ViewPortY = offsetRelativeToParentY;

            if ((actualWidthRelativeToParent + offsetRelativeToParentX) <= overviewContentControlSize.Width)
            {
                ViewPortWidth = actualWidthRelativeToParent;
            }
            else
            {
                ViewPortWidth = overviewContentControlSize.Width - offsetRelativeToParentX;
            }

            if ((actualHeightRelativeToParent + offsetRelativeToParentY) <= overviewContentControlSize.Height)
            {
                ViewPortHeight = actualHeightRelativeToParent;
            }
            else
            {
                ViewPortHeight = overviewContentControlSize.Height - offsetRelativeToParentY;
            }

            // Margin and thickness come from the final viewport values, so together with the
            // viewport they add up to the overview size.
            OverviewMaskMargin = new Thickness(-ViewPortX, -ViewPortY,
                                               -(overviewContentControlSize.Width - (ViewPortX + ViewPortWidth)),
                                               -(overviewContentControlSize.Height - (ViewPortY + ViewPortHeight)));

            OverviewMaskThickness = new Thickness(ViewPortX, ViewPortY,
                                                  overviewContentControlSize.Width - (ViewPortX + ViewPortWidth),
                                                  overviewContentControlSize.Height - (ViewPortY + ViewPortHeight));
        }

        /// <summary>
        /// Refreshes the zoomed size and the content's actual corners in rootParent, publishes
        /// RoiImage in percent and updates the overview. It must follow every change to currentZoom
        /// or the translation, since PanImage, UpdateViewPort and the zoom box clamps read these
        /// cached values.
        /// </summary>
        private void UpdateSourceContentROI()
        {
            zoomedSourceContentWidth = sourceContent.ActualWidth*currentZoom;
            zoomedSourceContentHeight = sourceContent.ActualHeight*currentZoom;

            sourceContentActualOffsetStart = sourceContent.TranslatePoint(nullPoint, rootParent);

            sourceContentActualOffsetEnd.X = Math.Round((zoomedSourceContentWidth + sourceContentActualOffsetStart.X), 5);
            sourceContentActualOffsetEnd.Y = Math.Round(sourceContentActualOffsetStart.Y + zoomedSourceContentHeight, 5);

            Point offset = rootParent.TranslatePoint(nullPoint, sourceContent);
            double startX = offset.X*100/sourceContent.ActualWidth > 0 ? offset.X*100/sourceContent.ActualWidth : 0;
            double startY = offset.Y*100/sourceContent.ActualHeight > 0 ? offset.Y*100/sourceContent.ActualHeight : 0;

            // Maps the parent's bottom-right into content coordinates; together with the top-left
            // this gives the visible size in percent. For example, with zoom 2, translation -400,
            // and content and parent both 800: start is 25, end is (800 + 400) / 2 = 600 px = 75,
            // so the width is 50.
            Point offsetEnd = rootParent.TranslatePoint(new Point(rootParent.ActualWidth, rootParent.ActualHeight),
                                                        sourceContent);
            Point offsetPercentEnd = new Point(offsetEnd.X*100/sourceContent.ActualWidth,
                                               offsetEnd.Y*100/sourceContent.ActualHeight);
            // Capped at 100 when the parent shows more than the content, and floored at 0.
            double sectorWidth = (offsetPercentEnd.X - startX) <= 100 ? (offsetPercentEnd.X - startX) : 100;
            double sectorHeight = (offsetPercentEnd.Y - startY) <= 100 ? (offsetPercentEnd.Y - startY) : 100;

            if (sectorWidth < 0)
            {
                sectorWidth = 0;
            }
            if (sectorHeight < 0)
            {
                sectorHeight = 0;
            }

            RoiImage = new Rect(startX, startY, sectorWidth, sectorHeight);

            //update overview viewport size and positions
            if (EnableOverview)
            {
                UpdateViewPort();
            }
        }

        /// <summary>
        /// Pushes OverviewOffsetY to the adorner as the overview's vertical position. It does
        /// nothing until Setup has built both the overview and the adorner.
        /// </summary>
        private void UpdateOverviewOffsetY()
        {
            double offsetY = OverviewOffsetY;
            if ((overviewView != null) && (frameworkElementMultiChildAdorner != null))
            {
                frameworkElementMultiChildAdorner.OffsetY(overviewView, offsetY);
            }
        }

        #endregion

        #region TouchOperation

        private void PanAndZoomViewer_TouchLeave(object sender, TouchEventArgs e)
        {
            // finger 5 to back original zoom level
            if (fingerCount == 5)
            {
                this.ResetZoom();
            }

            if (fingerCount > 0)
            {
                log.DebugFormat("PanAndZoomViewer_TouchLeave: fingerCount     = {0}", fingerCount);
                fingerCount = 0;
                log.DebugFormat("PanAndZoomViewer_TouchLeave: reset finger counter   = {0}", fingerCount);
            }

            if (fingerCount == 0)
            {
                sourceContent.PreviewTouchMove -= PanAndZoomViewer_PreviewTouchMove;
                sourceContent.ReleaseTouchCapture(e.TouchDevice);
                isTouchEnable = false;
            }
        }

        /// <summary>
        /// Any lifted finger ends the gesture: the count drops to 0, the move handler is removed,
        /// touch capture is released and mouse input is allowed again. A lift while five fingers
        /// are down also resets the zoom.
        /// </summary>
        private void PanAndZoomViewer_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // finger 5 to back original zoom level
            if (fingerCount == 5)
            {
                this.ResetZoom();
            }

            if (fingerCount > 0)
            {
                log.DebugFormat("PanAndZoomViewer_PreviewTouchUp: fingerCount     = {0}", fingerCount);
                fingerCount = 0;
                log.DebugFormat("PanAndZoomViewer_PreviewTouchUp: reset finger counter   = {0}", fingerCount);
            }

            if (fingerCount == 0)
            {
                sourceContent.PreviewTouchMove -= PanAndZoomViewer_PreviewTouchMove;
                sourceContent.ReleaseTouchCapture(e.TouchDevice);
                isTouchEnable = false;
            }
        }

        /// <summary>
        /// Counts fingers. The first records its positions and starts move tracking; the second
        /// records its positions, the starting distance and the midpoint that anchors the pinch. A
        /// third or later finger only increments the count.
        /// </summary>
        private void PanAndZoomViewer_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            log.DebugFormat("PanAndZoomViewer_PreviewTouchDown: fingerCount     = {0}", fingerCount);
            fingerCount++;
            log.DebugFormat("PanAndZoomViewer_PreviewTouchDown: fingerCount++   = {0}", fingerCount);

            if (fingerCount == 1)
            {
                touchPointOfFinger1RelativeToParent = e.GetTouchPoint(rootParent);
                touchPointOfFinger1RelativeToSource = e.GetTouchPoint(sourceContent);
                isTouchEnable = true;
                sourceContent.PreviewTouchMove += PanAndZoomViewer_PreviewTouchMove;
            }

            // If finger is more than 2, we don't trigger zoom
            if (fingerCount == 2)
            {
                touchPointOfFinger2RelativeToParent = e.GetTouchPoint(rootParent);
                touchPointOfFinger2RelativeToSource = e.GetTouchPoint(sourceContent);

                // compute the distance between 2 touch points
                double xSquare =
                    (Math.Round(
                        Math.Pow(
                            touchPointOfFinger2RelativeToParent.Position.X -
                            touchPointOfFinger1RelativeToParent.Position.X, 2)));
                double ySquare =
                    (Math.Round(
                        Math.Pow(
                            touchPointOfFinger2RelativeToParent.Position.Y -
                            touchPointOfFinger1RelativeToParent.Position.Y, 2)));
                // Rounded Euclidean distance in parent pixels; for example, fingers 60 apart
                // horizontally and 80 vertically give 100.
                touchPointDistance = (Math.Round(Math.Sqrt(xSquare + ySquare)));

                // 1. calculate zoom logical point
                double point1XLogica = touchPointOfFinger1RelativeToSource.Position.X;
                double point1YLogica = touchPointOfFinger1RelativeToSource.Position.Y;
                double point2XLogica = touchPointOfFinger2RelativeToSource.Position.X;
                double point2YLogica = touchPointOfFinger2RelativeToSource.Position.Y;
                // Midpoint in content coordinates, rounded to whole pixels.
                halfPointBetweenTouch12 = new Point(Math.Round((point2XLogica + point1XLogica)/2),
                                                    Math.Round((point2YLogica + point1YLogica)/2));
            }
        }

        /// <summary>
        /// This event only works for My Live Model(WPF) version.
        /// It can be added to other plugins, if necessary.
        /// </summary>
        private void PanAndZoomViewer_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // Acts only with exactly two fingers. It updates whichever finger moved and recomputes
            // the distance; once that differs from the last by more than TOUCH_SENSIBILITY, it
            // zooms by PINCH_ZOOM_VALUE about the fixed midpoint and adopts the new distance as
            // the baseline.
            if (IsTouchOperationActive)
            {
                FrameworkElement touchArea = sender as FrameworkElement;

                if (touchArea != null)
                {
                    if (fingerCount == 2)
                    {
                        #region Update Finger Touch Capture

                        // Touch devices are matched by Id; a move of any other touch leaves both
                        // stored points unchanged.
                        if (touchPointOfFinger1RelativeToParent.TouchDevice.Id == e.TouchDevice.Id)
                        {
                            touchPointOfFinger1RelativeToParent = e.GetTouchPoint(rootParent);
                        }
                        else if (touchPointOfFinger2RelativeToParent.TouchDevice.Id == e.TouchDevice.Id)
                        {
                            touchPointOfFinger2RelativeToParent = e.GetTouchPoint(rootParent);
                        }

                        #endregion

                        // compute the distance between 2 touch points
                        double xSquare =
                            (Math.Round(
                                Math.Pow(
                                    touchPointOfFinger2RelativeToParent.Position.X -
                                    touchPointOfFinger1RelativeToParent.Position.X, 2)));
                        double ySquare =
                            (Math.Round(
                                Math.Pow(
                                    touchPointOfFinger2RelativeToParent.Position.Y -
                                    touchPointOfFinger1RelativeToParent.Position.Y, 2)));
                        // Holds the rounded distance itself, not its square.
                        double distanceSquare = Math.Round(Math.Sqrt(xSquare + ySquare));

                        // compare with last distance between 2 points
                        if ((touchPointDistance + TOUCH_SENSIBILITY < distanceSquare)
                            ||
                            (touchPointDistance - TOUCH_SENSIBILITY > distanceSquare))
                        {
                            // Zoom In or Zoom Out
                            if (touchPointDistance < distanceSquare)
                            {
                                SetZoomLevel(currentZoom + PINCH_ZOOM_VALUE);
                            }
                            else
                            {
                                SetZoomLevel(currentZoom - PINCH_ZOOM_VALUE);
                            }

                            // update point distance to current state
                            touchPointDistance = distanceSquare;

                            // zoom base on middle touch point
                            Point topLeft = GetZoomLogicalPoint(halfPointBetweenTouch12,
                                                                touchArea.TranslatePoint(halfPointBetweenTouch12,
                                                                                         rootParent));
                            // The midpoint's parent position was taken under the previous scale,
                            // so the translation computed above keeps that spot under the fingers
                            // once this scale applies.
                            zoomTransform.ScaleX = currentZoom;
                            zoomTransform.ScaleY = currentZoom;

                            // A zero translation on both axes leaves the current translation
                            // untouched.
                            if (topLeft.X != 0 || topLeft.Y != 0)
                            {
                                CheckTranslateTransformForZoom(topLeft.X, topLeft.Y);
                            }

                            #region update overview view

                            if (EnableOverview)
                            {
                                if (currentZoom > 1)
                                {
                                    if (overviewView.Visibility == Visibility.Hidden)
                                    {
                                        overviewView.Visibility = Visibility.Visible;
                                    }
                                }
                                else // currentZoom == 1
                                {
                                    if (overviewView.Visibility == Visibility.Visible)
                                    {
                                        overviewView.Visibility = Visibility.Hidden;
                                    }
                                }
                            }

                            #endregion

                            UpdateSourceContentROI();
                        }
                    }
                }
            }
        }

        #endregion

        #region MouseEvent

        /// <summary>
        /// The middle button resets the zoom. The left button, when zoomed and no touch is active,
        /// captures the mouse on the content for drag panning, which happens in MouseMove. The
        /// right button starts a zoom box at the press point, with a cursor loaded from a resource
        /// stream.
        /// </summary>
        private void panAndZoomViewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                ResetZoom();
            }
            else if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (currentZoom > 1 && !isTouchEnable)
                {
                    Mouse.Capture(sourceContent);
                    sourceContent.Cursor = Cursors.ScrollAll;
                }
            }
            else if (e.RightButton == MouseButtonState.Pressed && zoomBoxBorder != null)
            {
                Mouse.Capture(sourceContent);

                Stream blackprecStream = new MemoryStream(Spark.Localization.Cursors.blackprec);
                sourceContent.Cursor = new Cursor(blackprecStream);

                UIElement area = sender as UIElement;
                if (area == null)
                {
                    return;
                }

                // Both corners start at the press point in the sender's coordinates. Replacing the
                // (-1, -1) sentinel in mouseDownPos lets the move handler start sizing the box.
                zoomBoxTopLeft = e.GetPosition(area);
                mouseDownPos = e.GetPosition(area);

                zoomBoxBorder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each 120-unit notch adds step, rounded to one decimal; with step 0.5, zoom 1.0 becomes
        /// 1.5. e.Delta / 120 is integer division, so a delta below 120 adds nothing. The point
        /// under the cursor stays fixed, and the event is marked handled even during touch.
        /// </summary>
        private void panAndZoomViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!isTouchEnable)
            {
                FrameworkElement area = sourceContent;

                if ((area != null) && (SetZoomLevel(Math.Round(currentZoom + (step*(e.Delta/120)), 1))))
                {
                    // Both positions are read under the old transform, which GetZoomLogicalPoint
                    // needs to keep the point fixed.
                    Point logicalPoint = GetZoomLogicalPoint(e.GetPosition(area), e.GetPosition(rootParent));
                    ZoomImage(logicalPoint.X, logicalPoint.Y, nullPoint);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// A right-button release either discards a zero-size box or zooms to the box's midpoint.
        /// For any button, the cursor is restored and capture released, unless a touch is active.
        /// </summary>
        private void panAndZoomViewer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!isTouchEnable)
            {
                if (e.ChangedButton == MouseButton.Right && zoomBoxBorder != null)
                {
                    if ((zoomBoxBorder.Width == 0) || (zoomBoxBorder.Height == 0))
                    {
                        zoomBoxBorder.Visibility = Visibility.Hidden;
                        zoomBoxBorder.Width = 0;
                        zoomBoxBorder.Height = 0;
                    }
                    else
                    {
                        // if mouse tooltip moved out source content
                        Point isOutYet = this.TranslatePoint(e.GetPosition(this), sourceContent);
                        // If the release is over the content, the box ends there; otherwise the
                        // clamped corner from the last move is kept.
                        if (isOutYet.X >= 0 && isOutYet.Y >= 0 && isOutYet.X <= sourceContent.ActualWidth &&
                            isOutYet.Y <= sourceContent.ActualHeight)
                        {
                            zoomBoxBottomRight = e.GetPosition(this);
                        }
                        // Midpoint of the two corners; for example, (100, 50) and (300, 250) give
                        // (200, 150).
                        Point centerImage = new Point(((zoomBoxBottomRight.X - zoomBoxTopLeft.X)/2) + zoomBoxTopLeft.X,
                                                      ((zoomBoxBottomRight.Y - zoomBoxTopLeft.Y)/2) + zoomBoxTopLeft.Y);

                        ZoomTo(centerImage);

                        zoomBoxBorder.Visibility = Visibility.Hidden;
                        zoomBoxBorder.Width = 0;
                        zoomBoxBorder.Height = 0;
                        // Back to the sentinel, so later right-button moves do not resize a stale
                        // box.
                        mouseDownPos = new Point(-1, -1);
                    }
                }

                sourceContent.Cursor = Cursors.Arrow;
                sourceContent.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Works in two modes. With the right button held and a box in progress, it resizes the
        /// zoom box and keeps the moving corner inside the visible content. Otherwise, when zoomed,
        /// it tracks the pointer and pans by each move's delta while the left button is held.
        /// </summary>
        private void panAndZoomViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.RightButton == MouseButtonState.Pressed) &&
                (mouseDownPos.X != -1 && mouseDownPos.Y != -1))
            {
                Point absolute = e.GetPosition(rootParent);

                zoomBoxBottomRight = this.TranslatePoint(absolute, sourceContent);

                // Horizontal clamp for the moving corner. Outside the viewer it goes to the viewer
                // edge when the content overflows there, or to the content edge otherwise; inside
                // the viewer but beyond the content it snaps to the content edge.
                if (absolute.X < 0 && sourceContentActualOffsetStart.X < 0)
                {
                    absolute.X = 0;
                }
                else if (absolute.X < 0 && sourceContentActualOffsetStart.X > 0)
                {
                    absolute.X = sourceContentActualOffsetStart.X;
                }
                else if (absolute.X > ActualWidth && sourceContentActualOffsetEnd.X > ActualWidth)
                {
                    absolute.X = ActualWidth;
                }
                else if (absolute.X > ActualWidth && sourceContentActualOffsetEnd.X < ActualWidth)
                {
                    absolute.X = sourceContentActualOffsetEnd.X;
                }
                else if (zoomBoxBottomRight.X < 0)
                {
                    absolute.X = sourceContentActualOffsetStart.X;
                }
                else if (zoomBoxBottomRight.X > sourceContent.ActualWidth)
                {
                    absolute.X = sourceContentActualOffsetEnd.X;
                }

                if (absolute.Y < 0 && sourceContentActualOffsetStart.Y < 0)
                {
                    absolute.Y = 0;
                }
                else if (absolute.Y < 0 && sourceContentActualOffsetStart.Y > 0)
                {
                    absolute.Y = sourceContentActualOffsetStart.Y;
                }
                else if (absolute.Y > ActualHeight && sourceContentActualOffsetEnd.Y > ActualHeight)
                {
                    absolute.Y = ActualHeight;
                }
                else if (absolute.Y > ActualHeight && sourceContentActualOffsetEnd.Y < ActualHeight)
                {
                    absolute.Y = sourceContentActualOffsetEnd.Y;
                }
                else if (zoomBoxBottomRight.Y < 0)
                {
                    absolute.Y = sourceContentActualOffsetStart.Y;
                }
                else if (zoomBoxBottomRight.Y > sourceContent.ActualHeight)
                {
                    absolute.Y = sourceContentActualOffsetEnd.Y;
                }

                // The box spans the press point and the clamped corner in either direction; a
                // press at 300 with the corner at 100 gives left 100 and width 200.
                double left = Math.Min(mouseDownPos.X, absolute.X);
                double top = Math.Min(mouseDownPos.Y, absolute.Y);

                double width = Math.Abs(mouseDownPos.X - absolute.X);
                double height = Math.Abs(mouseDownPos.Y - absolute.Y);

                zoomBoxBorder.Width = width;
                zoomBoxBorder.Height = height;
                // The box lives in the adorner, so it is placed through the adorner's offsets
                // rather than through layout.
                frameworkElementMultiChildAdorner.OffsetX(zoomBoxBorder, left);
                frameworkElementMultiChildAdorner.OffsetY(zoomBoxBorder, top);

                zoomBoxBottomRight = absolute;
            }
            else
            {
                if (currentZoom <= 1)
                {
                    return;
                }
                Point newPosition = e.GetPosition(rootParent);

                double deltaX, deltaY;

                // The first move ever, or the first after a mouse leave, only records the
                // position. This branch also runs with no button held, so the reference is current
                // when a drag starts.
                if (lastDragPoint == null || lastDragPoint == nullPoint)
                {
                    lastDragPoint = newPosition;
                    return;
                }

                if (lastDragPoint == newPosition)
                {
                    return;
                }

                deltaX = newPosition.X - lastDragPoint.Value.X;
                deltaY = newPosition.Y - lastDragPoint.Value.Y;

                lastDragPoint = newPosition;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (!isTouchEnable)
                    {
                        #region update mouse drag cursor

                        // A directional cursor is set only for purely vertical or horizontal
                        // moves; diagonal moves keep the current cursor.
                        if ((deltaX == 0) && (deltaY > 0))
                        {
                            sourceContent.Cursor = Cursors.ScrollS;
                        }
                        else if ((deltaX == 0) && (deltaY < 0))
                        {
                            sourceContent.Cursor = Cursors.ScrollN;
                        }
                        else if ((deltaX > 0) && (deltaY == 0))
                        {
                            sourceContent.Cursor = Cursors.ScrollE;
                        }
                        else if ((deltaX < 0) && (deltaY == 0))
                        {
                            sourceContent.Cursor = Cursors.ScrollW;
                        }

                        #endregion
                    }

                    // Pans with one touch or with the mouse. During a multi-finger touch this is
                    // skipped, so a pinch does not also pan.
                    if ((fingerCount == 1) || (!isTouchEnable))
                    {
                        // Cleared so a later clamp does not treat this as zooming in.
                        IsZoomIn = false;
                        PanImage(deltaX, deltaY);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the drag reference so that re-entering does not jump by the distance travelled
        /// outside.
        /// </summary>
        private void PanAndZoomViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isTouchEnable)
            {
                lastDragPoint = nullPoint;
                ReleaseMouseCapture();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Re-raises adorner wheel events on this control so they reach its wheel handler, since
        /// the adorner is not a child of this control.
        /// </summary>
        private void frameworkElementMultiChildAdorner_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            RaiseEvent(e);
        }

        private void frameworkElementMultiChildAdorner_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }

        #endregion

        #region Layout Changing

        /// <summary>
        /// Recomputes the layout offset and, once loaded, reapplies the stored zoom and
        /// TopLeftContent so the same region stays in view. For example, TopLeftContent (25, 0) on
        /// 800 px gives 200, and at zoom 2 with layout offset 0 the translation becomes -400,
        /// putting content x 200 at the parent's left edge.
        /// </summary>
        private void sourceContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetInitOffsetOfSourceContent();

            if (IsLoaded)
            {
                // restore zoom level to default value
                SetZoomLevel(ZoomLevel);
                IsZoomIn = false;

                // restore the calculation for digital ptz position zoom if zoom level is not default value
                Point actualPoint = ConvertPointToActualSize(TopLeftContent);
                Point ZoomPointAbsolute = new Point(actualPoint.X, actualPoint.Y);
                // Passing the origin as the target position makes GetZoomLogicalPoint return the
                // translation that brings that point to the parent's top-left.
                Point topLeft = GetZoomLogicalPoint(ZoomPointAbsolute, nullPoint);
                ZoomImage(topLeft.X, topLeft.Y, nullPoint);
            }
        }

        /// <summary>
        /// Once loaded, a parent resize resets the zoom and resizes the overview. A shrink that
        /// leaves the overview covering over 20 percent of the new area switches it to 100 by 75; a
        /// growth that leaves it under 5 percent restores 200 by 150.
        /// </summary>
        private void rootParent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetInitOffsetOfSourceContent();

            if (EnableOverview)
            {
                if (IsLoaded)
                {
                    ResetZoom();
                }

                if ((e.NewSize.Width*e.NewSize.Height) < (e.PreviousSize.Width*e.PreviousSize.Height))
                    // Fullscreen
                {
                    // For example, a 200 by 150 overview covers 30000 square px; a new parent of
                    // 320 by 240 is 76800, about 39 percent, so the overview shrinks.
                    if ((overviewView.Width*overviewView.Height)/(e.NewSize.Width*e.NewSize.Height)*100 > 20)
                    {
                        overviewView.Width = 100;
                        overviewView.Height = 75;
                        overviewRescale = true;
                    }
                }
                else // Fullscreen recovery
                {
                    if ((overviewView.Width*overviewView.Height)/(e.NewSize.Width*e.NewSize.Height)*100 < 5)
                    {
                        overviewView.Width = 200;
                        overviewView.Height = 150;
                        overviewRescale = false;
                    }
                }

                UpdateOverviewOffsetY();
            }
        }

        /// <summary>
        /// Stores the overview's inner size for all overview conversions, ignoring a 0 by 0 size.
        /// While overviewRescale is set, the viewport values are halved to match the smaller map.
        /// On the first real layout the 20 percent rule may shrink the overview, and at zoom 1 the
        /// viewport covers the whole map.
        /// </summary>
        private void contentOverview_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width == 0 && e.NewSize.Height == 0)
            {
                return;
            }

            overviewContentControlSize = e.NewSize;

            if (overviewRescale)
            {
                // In overview content space
                ViewPortWidth = ViewPortWidth*0.5;
                ViewPortHeight = ViewPortHeight*0.5;
                ViewPortX = ViewPortX*0.5;
                ViewPortY = ViewPortY*0.5;
            }
            else
            {
                if ((e.PreviousSize.Width == 0) && (e.PreviousSize.Height == 0))
                {
                    if ((overviewView.Width*overviewView.Height)/(rootParent.ActualWidth*rootParent.ActualHeight)*100 >
                        20)
                    {
                        overviewView.Width = 100;
                        overviewView.Height = 75;
                        overviewRescale = true;
                    }
                    else
                    {
                        if (ZoomLevel == 1)
                        {
                            ViewPortWidth = overviewContentControlSize.Width;
                            ViewPortHeight = overviewContentControlSize.Height;
                        }
                    }
                }
                else
                {
                    if (overviewRescale)
                    {
                        // In overview content space
                        ViewPortWidth = ViewPortWidth*2;
                        ViewPortHeight = ViewPortHeight*2;
                        ViewPortX = ViewPortX*2;
                        ViewPortY = ViewPortY*2;
                    }
                }
            }

            UpdateOverviewOffsetY();
        }

        #endregion

        /// <summary>
        /// Restores zoom and position the same way as a content resize. On first load ZoomLevel is
        /// still Double.MinValue, so SetZoomLevel clamps to MinimumZoom and writing ZoomLevel
        /// triggers ZoomLevelChanged. It then subscribes to IsEnabledChanged and attaches or
        /// detaches the keyboard according to the current state.
        /// </summary>
        void PanAndZoomViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // restore zoom level to default value
            SetZoomLevel(ZoomLevel);
            // restore the calculation for digital ptz position zoom if zoom level is not default value
            IsZoomIn = false;

            Point actualPoint = ConvertPointToActualSize(TopLeftContent);
            Point ZoomPointAbsolute = new Point(actualPoint.X, actualPoint.Y);
            Point topLeft = GetZoomLogicalPoint(ZoomPointAbsolute, nullPoint);
            ZoomImage(topLeft.X, topLeft.Y, nullPoint);

            // Subscribed on each load and removed on unload, so it is attached once per loaded
            // period.
            IsEnabledChanged += OnIsEnabledChanged;

            if ((IsEnabled) && (IsControlKeyboardEnabled))
            {
                AttachControlKeyboardEventsHandlers(ControlKeyboard);
            }
            else
            {
                DetachControlKeyboardEventsHandlers(ControlKeyboard);
            }
        }

        /// <summary>
        /// Detaches the keyboard handlers and the enabled listener subscribed in Loaded.
        /// </summary>
        void PanAndZoomViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            DetachControlKeyboardEventsHandlers(ControlKeyboard);
            IsEnabledChanged -= OnIsEnabledChanged;
        }

        /// <summary>
        /// Attaches only when the keyboard option and the new enabled state are both true; every
        /// other combination detaches.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // re-evaluate control keyboard event handler attachment following changes to IsEnabled property
            if ((IsControlKeyboardEnabled) && ((bool) e.NewValue))
            {
                AttachControlKeyboardEventsHandlers(ControlKeyboard);
            }
            else
            {
                DetachControlKeyboardEventsHandlers(ControlKeyboard);
            }
        }

        #region Control Keyboard

        /// <summary>
        /// Subscribes every keyboard event at once and sets the flag. A null keyboard, or handlers
        /// that are already attached, is ignored.
        /// </summary>
        private void AttachControlKeyboardEventsHandlers(IControlKeyboard controlKeyboard)
        {
            if ((controlKeyboard != null) && (!controlKeyboardEventHandlersAttached))
            {
                #region PTZ Events

                controlKeyboard.OnPanTiltPosition += Controller_OnPanTiltPosition;
                controlKeyboard.OnZoomPosition += Controller_OnZoomPosition;
                controlKeyboard.OnShuttlePosition += Controller_OnShuttlePosition;

                #endregion

                #region Playback Events

                controlKeyboard.OnJogPrev += Controller_OnJogPrev;
                controlKeyboard.OnJogNext += Controller_OnJogNext;
                controlKeyboard.OnHome += Controller_OnHome;

                controlKeyboard.OnRec += Controller_OnRec;
                controlKeyboard.OnPlay += Controller_OnPlay;
                controlKeyboard.OnStop += Controller_OnStop;
                controlKeyboard.OnPause += Controller_OnPause;
                controlKeyboard.OnRewind += Controller_OnRewind;
                controlKeyboard.OnFastForward += Controller_OnFastForward;

                #endregion

                #region Camera Events

                controlKeyboard.OnFocusAuto += Controller_OnFocusAuto;
                controlKeyboard.OnFocusNear += Controller_OnFocusNear;
                controlKeyboard.OnFocusFar += Controller_OnFocusFar;

                controlKeyboard.OnIrisAuto += Controller_OnIrisAuto;
                controlKeyboard.OnIrisOpen += Controller_OnIrisOpen;
                controlKeyboard.OnIrisClose += Controller_OnIrisClose;

                controlKeyboard.OnSpeedIncrement += Controller_OnSpeedIncrement;
                controlKeyboard.OnSpeedDecrement += Controller_OnSpeedDecrement;

                controlKeyboard.OnPreset += Controller_OnPreset;
                controlKeyboard.OnPatrol += Controller_OnPatrol;

                controlKeyboard.OnWasher += Controller_OnWasher;
                controlKeyboard.OnWiper += Controller_OnWiper;

                #endregion

                #region Frame Events

                controlKeyboard.OnPrevFrame += Controller_OnPrevFrame;
                controlKeyboard.OnNextFrame += Controller_OnNextFrame;

                #endregion

                controlKeyboardEventHandlersAttached = true;
            }
        }

        /// <summary>
        /// Removes the same handlers. The flag is cleared only when a non-null keyboard is passed
        /// while attached.
        /// </summary>
        private void DetachControlKeyboardEventsHandlers(IControlKeyboard controlKeyboard)
        {
            if ((controlKeyboard != null) && (controlKeyboardEventHandlersAttached))
            {
                #region PTZ Events

                controlKeyboard.OnPanTiltPosition -= Controller_OnPanTiltPosition;
                controlKeyboard.OnZoomPosition -= Controller_OnZoomPosition;
                controlKeyboard.OnShuttlePosition -= Controller_OnShuttlePosition;

                #endregion

                #region Playback Events

                controlKeyboard.OnJogPrev -= Controller_OnJogPrev;
                controlKeyboard.OnJogNext -= Controller_OnJogNext;
                controlKeyboard.OnHome -= Controller_OnHome;

                controlKeyboard.OnRec -= Controller_OnRec;
                controlKeyboard.OnPlay -= Controller_OnPlay;
                controlKeyboard.OnStop -= Controller_OnStop;
                controlKeyboard.OnPause -= Controller_OnPause;
                controlKeyboard.OnRewind -= Controller_OnRewind;
                controlKeyboard.OnFastForward -= Controller_OnFastForward;

                #endregion

                #region Camera Events

                controlKeyboard.OnFocusAuto -= Controller_OnFocusAuto;
                controlKeyboard.OnFocusNear -= Controller_OnFocusNear;
                controlKeyboard.OnFocusFar -= Controller_OnFocusFar;

                controlKeyboard.OnIrisAuto -= Controller_OnIrisAuto;
                controlKeyboard.OnIrisOpen -= Controller_OnIrisOpen;
                controlKeyboard.OnIrisClose -= Controller_OnIrisClose;

                controlKeyboard.OnSpeedIncrement -= Controller_OnSpeedIncrement;
                controlKeyboard.OnSpeedDecrement -= Controller_OnSpeedDecrement;

                controlKeyboard.OnPreset -= Controller_OnPreset;
                controlKeyboard.OnPatrol -= Controller_OnPatrol;

                controlKeyboard.OnWasher -= Controller_OnWasher;
                controlKeyboard.OnWiper -= Controller_OnWiper;

                #endregion

                #region Frame Events

                controlKeyboard.OnPrevFrame -= Controller_OnPrevFrame;
                controlKeyboard.OnNextFrame -= Controller_OnNextFrame;

                #endregion

                controlKeyboardEventHandlersAttached = false;
            }
        }

        /// <summary>
        /// Runs the pan through the application dispatcher with BeginInvoke, since the transforms
        /// belong to the UI thread. Pan is negated and tilt passed as is, both in source pixels.
        /// </summary>
        private void Controller_OnPanTiltPosition(object sender, PanTiltPositionArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate { PanImage(-e.NewPan, e.NewTilt); }));
        }

        /// <summary>
        /// Adds step times NewZoom / 50, rounded to one decimal and floored at 1. For example, step
        /// 0.5 and NewZoom 50 raise zoom 2.0 to 2.5, centered on the currently visible region.
        /// </summary>
        private void Controller_OnZoomPosition(object sender, ZoomPositionArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    double zoomValue = Math.Round(currentZoom + (step*e.NewZoom/50), 1);

                    if (zoomValue < 1.0)
                    {
                        zoomValue = 1.0;
                    }

                    performZoom(zoomValue);                   
                }));
        }

        private void Controller_OnShuttlePosition(object sender,
                                                  ShuttlePositionArgs e)
        {
        }

        private void Controller_OnJogPrev(object sender, EventArgs e)
        {
        }

        private void Controller_OnJogNext(object sender, EventArgs e)
        {
        }

        private void Controller_OnHome(object sender, EventArgs e)
        {
        }

        private void Controller_OnRec(object sender, EventArgs e)
        {
        }

        private void Controller_OnPlay(object sender, EventArgs e)
        {
        }

        private void Controller_OnStop(object sender, EventArgs e)
        {
        }

        private void Controller_OnPause(object sender, EventArgs e)
        {
        }

        private void Controller_OnRewind(object sender, EventArgs e)
        {
        }

        private void Controller_OnFastForward(object sender, EventArgs e)
        {
        }

        private void Controller_OnFocusAuto(object sender, EventArgs e)
        {
        }

        private void Controller_OnFocusNear(object sender, EventArgs e)
        {
        }

        private void Controller_OnFocusFar(object sender, EventArgs e)
        {
        }

        private void Controller_OnIrisAuto(object sender, EventArgs e)
        {
        }

        private void Controller_OnIrisOpen(object sender, EventArgs e)
        {
        }

        private void Controller_OnIrisClose(object sender, EventArgs e)
        {
        }

        private void Controller_OnSpeedIncrement(object sender, EventArgs e)
        {
        }

        private void Controller_OnSpeedDecrement(object sender, EventArgs e)
        {
        }

        private void Controller_OnPreset(object sender, PresetArgs e)
        {
        }

        private void Controller_OnPatrol(object sender, PatrolArgs e)
        {
        }

        private void Controller_OnWasher(object sender, EventArgs e)
        {
        }

        private void Controller_OnWiper(object sender, EventArgs e)
        {
        }

        private void Controller_OnPrevFrame(object sender, EventArgs e)
        {
        }

        private void Controller_OnNextFrame(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Zooms about the center of the current visible region, so the view stays centered. It is
        /// skipped before Setup, before the first ROI, and when SetZoomLevel reports no change.
        /// </summary>
        private void performZoom(double zoomLevel)
        {
            // to avoid releaseing all resources during the view port update (image undefined)
            if ((sourceContent != null) && (RoiImage != Rect.Empty))
            {
                if (SetZoomLevel(zoomLevel))
                {
                    // Has to find the center of the image
                    Point centerImage = new Point(((RoiImage.X + (RoiImage.Width/2))/100)*sourceContent.ActualWidth,
                                                  ((RoiImage.Y + (RoiImage.Height/2))/100)*sourceContent.ActualHeight);

                    // Cleared so the clamp treats this as a centered zoom.
                    IsZoomIn = false;

                    // For example, RoiImage (25, 0, 50, 100) on 800 px gives a center x of 400. At
                    // zoom 3 the translation is -(1200 - 400) = -800, placing that center in the
                    // middle of the content area before clamping.
                    double offsetX = -1*(centerImage.X*currentZoom - ((sourceContent.ActualWidth)/2));
                    double offsetY = -1*(centerImage.Y*currentZoom - ((sourceContent.ActualHeight)/2));

                    zoomTransform.ScaleY = currentZoom;
                    zoomTransform.ScaleX = currentZoom;

                    CheckTranslateTransformForZoom(offsetX, offsetY);

                    if (EnableOverview)
                    {
                        if (currentZoom > 1)
                        {
                            if (overviewView.Visibility == Visibility.Hidden)
                            {
                                overviewView.Visibility = Visibility.Visible;
                            }
                        }
                        else // currentZoom == 1
                        {
                            if (overviewView.Visibility == Visibility.Visible)
                            {
                                overviewView.Visibility = Visibility.Hidden;
                            }
                        }
                    }

                    UpdateSourceContentROI();
                }
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings of the CLR properties above, including the overview and zoom box,
        /// whose DataContext is this viewer.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Runs on the finalizer thread, so the unsubscriptions and releases are posted to this
        /// object's dispatcher with BeginInvoke and happen later on its thread.
        /// </summary>
        ~PanAndZoomViewer()
        {
            Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (rootParent != null)
                    {
                        rootParent.SizeChanged -= rootParent_SizeChanged;
                        rootParent = null;
                    }

                    if (sourceContent != null)
                    {
                        sourceContent.SizeChanged -= sourceContent_SizeChanged;

                        #region Touch Operaiton

                        sourceContent.PreviewTouchDown -= PanAndZoomViewer_PreviewTouchDown;
                        sourceContent.PreviewTouchUp -= PanAndZoomViewer_PreviewTouchUp;

                        #endregion

                        sourceContent = null;
                    }

                    #region Right Button

                    MouseWheel -= panAndZoomViewer_MouseWheel;
                    MouseMove -= panAndZoomViewer_MouseMove;
                    MouseUp -= panAndZoomViewer_MouseUp;
                    MouseDown -= panAndZoomViewer_MouseDown;

                    #endregion

                    if (contentControlOverview != null)
                    {
                        contentControlOverview.SizeChanged -= contentOverview_SizeChanged;
                        contentControlOverview = null;
                    }

                    if (frameworkElementMultiChildAdorner != null)
                    {
                        frameworkElementMultiChildAdorner.MouseDown -= frameworkElementMultiChildAdorner_MouseDown;
                        frameworkElementMultiChildAdorner.MouseWheel -= frameworkElementMultiChildAdorner_MouseWheel;

                        frameworkElementMultiChildAdorner = null;
                    }

                    MouseLeave -= PanAndZoomViewer_MouseLeave;
                }));
        }

        #endregion
    }
}
