/*
 * A WPF time line control that wraps a tick bar, a range slider, a spring slider and future/past
 * buttons, and turns mouse input into changes on the tick bar. A left-button drag pans the tick
 * bar's current time, the wheel steps its zoom level, and a double-click passes the pointer
 * position to it. Three fields carry the drag between handlers: the left-button-down override sets
 * them, the move override reads them, and the preview left-button-up override clears them. The
 * dependency property callbacks show or hide the range slider thumbs, set the control height, and
 * keep each button's IsEnabled in step with its bound command's CanExecute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Interaction logic for TimeLineView.xaml
    /// </summary>
    public partial class TimeLineView : UserControl
    {
        /// <summary>
        /// Throttle for OnMouseMove: a move is handled only when more than this many milliseconds
        /// have passed since the last handled one.
        /// </summary>
        private const double MILLISECONDS_WAIT_FOR_HARD_DISPATCHER_OPERATIONS = 10;

        /// <summary>
        /// Only X is read or written; it holds the last pointer X in this control's coordinates and
        /// is the anchor for each panning step.
        /// </summary>
        private Point oldMousePosition;
        /// <summary>
        /// DateTime.MinValue means no mouse move has been seen yet; after that it holds the UTC
        /// time of the last handled move.
        /// </summary>
        private DateTime oldMouseMoveTime;
        /// <summary>
        /// Set on left button down and cleared on preview left button up; OnMouseMove pans and
        /// captures the mouse only while it is true.
        /// </summary>
        private bool isMouseLeftButtonClick;

        //DependencyProperties
        public static readonly DependencyProperty StartTimeSelectedProperty =
            DependencyProperty.Register("StartTimeSelected", typeof(DateTime), typeof(TimeLineView), new PropertyMetadata(DateTime.MinValue));
        public static readonly DependencyProperty StopTimeSelectedProperty =
            DependencyProperty.Register("StopTimeSelected", typeof(DateTime), typeof(TimeLineView), new PropertyMetadata(DateTime.MinValue));
        /// <summary>
        /// The lower and upper values are compared with ActualWidth in their callbacks, so they are
        /// treated as pixel positions along the control.
        /// </summary>
        public static readonly DependencyProperty RangeDateTimeLowerValueProperty =
            DependencyProperty.Register("RangeDateTimeLowerValue", typeof(double), typeof(TimeLineView), new PropertyMetadata(10.0, OnChangeLowerValue));
        public static readonly DependencyProperty RangeDateTimeUpperValueProperty =
            DependencyProperty.Register("RangeDateTimeUpperValue", typeof(double), typeof(TimeLineView), new PropertyMetadata(90.0, OnChangeUpperValue));
        public static readonly DependencyProperty IsRangeDateTimeVisibleProperty =
            DependencyProperty.Register("IsRangeDateTimeVisible", typeof(bool), typeof(TimeLineView), new PropertyMetadata(false, OnRangeDateTimeVisiblePropertyChanged));
        public static readonly DependencyProperty RangeDateTimeSelectionHeightProperty =
            DependencyProperty.Register("RangeDateTimeSelectionHeight",typeof(double), typeof(TimeLineView), new PropertyMetadata(0.0));
        public static readonly DependencyProperty IsOpenThumbnailsPreviewWithSliderSpringProperty =
            DependencyProperty.Register("IsOpenThumbnailsPreviewWithSliderSpring", typeof(bool), typeof(TimeLineView), new PropertyMetadata(false));
        public static readonly DependencyProperty SliderSpringVisibilityProperty =
            DependencyProperty.Register("SliderSpringVisibility", typeof(Visibility), typeof(TimeLineView), new PropertyMetadata(Visibility.Visible,OnSliderSpringVisibilityChanged));
        public static readonly DependencyProperty TimeLineHeightProperty =
            DependencyProperty.Register("TimeLineHeight", typeof(double), typeof(TimeLineView), new PropertyMetadata(50.0));
        public static readonly DependencyProperty GoToFutureProperty =
            DependencyProperty.Register("GoToFuture", typeof(ICommand), typeof(TimeLineView), new PropertyMetadata(null, new PropertyChangedCallback(OnGoToFuturePropertyChanged)));
        public static readonly DependencyProperty GoToPastProperty =
            DependencyProperty.Register("GoToPast", typeof(ICommand), typeof(TimeLineView), new PropertyMetadata(null, new PropertyChangedCallback(OnGoToPastPropertyChanged)));
        
        public TimeLineView()
        {
            this.InitializeComponent();
            this.oldMousePosition  = new Point();
            this.oldMouseMoveTime  = DateTime.MinValue;
            this.isMouseLeftButtonClick = false;

            // When app start, the button is disabled
            this.futureButton.IsEnabled = false;
            this.pastButton.IsEnabled = false;

            // The slider's PreviewMouseDown handler is attached on Loaded and removed on Unloaded,
            // so it is only hooked while the slider is in the visual tree.
            sliderSpring.Loaded += new RoutedEventHandler(this.SliderSpring_Loaded);
            sliderSpring.Unloaded += new RoutedEventHandler(this.SliderSpring_Unloaded);
        }

        #region NonPublicMethods

        private void SliderSpring_Loaded(object sender, RoutedEventArgs e)
        {
            sliderSpring.PreviewMouseDown += new MouseButtonEventHandler(this.sliderSpring_PreviewMouseDown);
        }
        private void SliderSpring_Unloaded(object sender, RoutedEventArgs e)
        {
            sliderSpring.PreviewMouseDown -= new MouseButtonEventHandler(this.sliderSpring_PreviewMouseDown);
        }

        /// <summary>
        /// Any mouse button pressed on the spring slider opens the thumbnail preview; only a left
        /// button release, in OnPreviewMouseLeftButtonUp, sets the flag back to false.
        /// </summary>
        private void sliderSpring_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsOpenThumbnailsPreviewWithSliderSpring = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            this.isMouseLeftButtonClick = true;
            // Stores the press position as the starting anchor for the drag handled in
            // OnMouseMove.
            this.oldMousePosition.X = e.MouseDevice.GetPosition(this).X;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            double milliSec = 0;
            // On the very first move only the time is stored and milliSec stays 0, so that move
            // does nothing else.
            if (this.oldMouseMoveTime != DateTime.MinValue)
                milliSec = (DateTime.UtcNow - this.oldMouseMoveTime).TotalMilliseconds;
            else
                this.oldMouseMoveTime = DateTime.UtcNow;

            // Moves arriving within 10 ms of the last handled one are skipped entirely, including
            // the capture release in the else branch.
            if (milliSec > MILLISECONDS_WAIT_FOR_HARD_DISPATCHER_OPERATIONS)
            {
                this.oldMouseMoveTime = DateTime.UtcNow;
                // Panning is skipped while the pointer is over stackPanelSlider, so dragging the
                // slider controls does not also move the time line.
                if (this.isMouseLeftButtonClick && !this.stackPanelSlider.IsMouseOver)
                {
                    if (this.sparkTickbar.IsLoaded)
                    {
                        Point point = e.MouseDevice.GetPosition(this);
                        // The time moves by (old X − new X) pixels times the tick bar's
                        // milliseconds per pixel. Example: with 1000 ms per pixel, dragging from
                        // X=200 to X=150 adds 50 × 1000 = 50,000 ms, so dragging left moves the
                        // time forward 50 seconds.
                        this.sparkTickbar.CurrentUTCDateTime = this.sparkTickbar.CurrentUTCDateTime.AddMilliseconds(this.sparkTickbar.MillisecondsForOnePixel * (oldMousePosition.X - point.X));
                        oldMousePosition.X = point.X;
                    }
                    // Capturing keeps mouse moves coming to this control while the drag leaves its
                    // bounds.
                    this.CaptureMouse();
                }
                else
                {
                    // Once the button is released or the pointer is over the slider, any capture
                    // taken during a drag is released.
                    if (this.IsMouseCaptured)
                        this.ReleaseMouseCapture();
                }
            }
            
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Wheel up (positive delta) lowers the zoom level and wheel down raises it, clamped to
            // 0..10. Example: at level 0 a wheel up leaves it at 0; at level 10 a wheel down
            // leaves it at 10.
            if (e.Delta > 0)
            {
                if (this.sparkTickbar.ZoomLevel > 0)
                    this.sparkTickbar.ZoomLevel -= 1;
            }
            else
            {
                if (this.sparkTickbar.ZoomLevel < 10)
                    this.sparkTickbar.ZoomLevel += 1;
            }
            
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Being a preview (tunneling) override, it runs on this control before its children, so
        /// the drag flag and the preview flag are cleared even when a child handles the button
        /// release.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            this.isMouseLeftButtonClick = false;
            this.oldMousePosition.X = e.MouseDevice.GetPosition(this).X;
            this.IsOpenThumbnailsPreviewWithSliderSpring = false;

            base.OnPreviewMouseLeftButtonUp(e);
        }

        // The tick bar turns the double-clicked point into its current time, which its binding hands to the view model.
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // The position is taken relative to the tick bar, not to this control as in the drag
            // code.
            if (this.sparkTickbar.IsLoaded)
                this.sparkTickbar.MousePositionOnDoubleClick = e.MouseDevice.GetPosition(this.sparkTickbar);

            base.OnMouseDoubleClick(e);
        }

        

        #endregion
        #region PublicProperties

        //PublicCLR
        public DateTime StartTimeSelected
        {
            get
            {
                return (DateTime)this.GetValue(StartTimeSelectedProperty);
            }
            set
            {
                this.SetValue(StartTimeSelectedProperty, value);
            }
        }
        public DateTime StopTimeSelected
        {
            get
            {
                return (DateTime)this.GetValue(StopTimeSelectedProperty);
            }
            set
            {
                this.SetValue(StopTimeSelectedProperty, value);
            }
        }
        public double RangeDateTimeLowerValue
        {
            get
            {
                return (double)GetValue(RangeDateTimeLowerValueProperty);
            }
            set
            {
                SetValue(RangeDateTimeLowerValueProperty, value);
            }
        }
        /// <summary>
        /// The lower thumb is collapsed when the value is at or below 0 while neither the lower nor
        /// the central thumb is being dragged, or when the value is at or beyond ActualWidth
        /// whether or not a thumb is being dragged. Example: with ActualWidth 800, −5 collapses it
        /// unless a drag is in progress, and 820 always collapses it.
        /// </summary>
        private static void OnChangeLowerValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timeLine = d as TimeLineView;
            if ((((double)e.NewValue <= 0) && (!timeLine.rangeSlider.IsLowerThumbDragging)  &&
                                               (!timeLine.rangeSlider.IsCentralThumbDragging)) || 
                                               (double)e.NewValue >= timeLine.ActualWidth)
                timeLine.rangeSlider.LowerThumbVisibility = Visibility.Collapsed;
            else
                timeLine.rangeSlider.LowerThumbVisibility = Visibility.Visible;
        }
        public double RangeDateTimeUpperValue
        {
            get            
            {
                return (double)GetValue(RangeDateTimeUpperValueProperty);
            }
            set
            {
                SetValue(RangeDateTimeUpperValueProperty, value);
            }
        }
        /// <summary>
        /// Mirrors the lower-value rule: the upper thumb is collapsed when the value is at or
        /// beyond ActualWidth and neither the upper nor the central thumb is being dragged, or when
        /// it is at or below 0 in any case.
        /// </summary>
        private static void OnChangeUpperValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timeLine = d as TimeLineView;
            if ((((double)e.NewValue >= timeLine.ActualWidth) && (!timeLine.rangeSlider.IsUpperThumbDragging) &&
                                                                (!timeLine.rangeSlider.IsCentralThumbDragging)) ||
                                                                (double)e.NewValue <= 0)
                timeLine.rangeSlider.UpperThumbVisibility = Visibility.Collapsed;
            else
                timeLine.rangeSlider.UpperThumbVisibility = Visibility.Visible;
        }
        public bool IsRangeDateTimeVisible
        {
            get
            {
                return (bool)GetValue(IsRangeDateTimeVisibleProperty);
            }
            set
            {
                SetValue(IsRangeDateTimeVisibleProperty, value);
            }
        }
        private static void OnRangeDateTimeVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public double RangeDateTimeSelectionHeight
        {
            get
            {
                return (double)GetValue(RangeDateTimeSelectionHeightProperty);
            }
            set
            {
                SetValue(RangeDateTimeSelectionHeightProperty, value);
            }
        }

        public bool IsOpenThumbnailsPreviewWithSliderSpring
        {
            get
            {
                return (bool)GetValue(IsOpenThumbnailsPreviewWithSliderSpringProperty);
            }
            set
            {
                SetValue(IsOpenThumbnailsPreviewWithSliderSpringProperty, value);
            }
        }
        public Visibility SliderSpringVisibility
        {
            get
            {
                return (Visibility)GetValue(SliderSpringVisibilityProperty);
            }
            set
            {
                SetValue(SliderSpringVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Collapsed gives a height of 30; Visible or Hidden gives 50, which matches
        /// TimeLineHeight's default since the spring slider starts Visible.
        /// </summary>
        private static void OnSliderSpringVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timeLine = d as TimeLineView;
            if ((Visibility)e.NewValue == Visibility.Collapsed)
                timeLine.TimeLineHeight = 30;
            else
                timeLine.TimeLineHeight = 50;
        }

        public double TimeLineHeight
        {
            get
            {
                return (double)GetValue(TimeLineHeightProperty);
            }
            set
            {
                SetValue(TimeLineHeightProperty, value);
            }
        }
        

        /// <summary>
        /// Metodo di supporto. Da utilizzare dall'xaml per i binding
        /// </summary>
        public ICommand GoToFuture
        {
            get
            {
                return (ICommand)GetValue(GoToFutureProperty);
            }
            set
            {
                SetValue(GoToFutureProperty, value);
            }
        }

        /// <summary>
        /// The handler is removed from the old command before it is added to the new one, so a
        /// replaced command no longer drives the button. IsEnabled is then recomputed at once from
        /// CanExecute(null); a null value leaves the button disabled.
        /// </summary>
        private static void OnGoToFuturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineView timeLineView = d as TimeLineView;
            if (timeLineView != null)
            {
                if (e.OldValue is ICommand)
                {
                    (e.OldValue as ICommand).CanExecuteChanged -= new EventHandler(timeLineView.futureCommand_CanExecuteChanged);
                }
                if (e.NewValue is ICommand)
                {
                    (e.NewValue as ICommand).CanExecuteChanged += new EventHandler(timeLineView.futureCommand_CanExecuteChanged);
                }
                timeLineView.futureButton.IsEnabled = e.NewValue is ICommand && (e.NewValue as ICommand).CanExecute(null);
            }
        }

        #region CanExecuteChanged
        /// <summary>
        /// Called whenever the bound command raises CanExecuteChanged; it asks the current
        /// GoToFuture again with a null parameter.
        /// </summary>
        private void futureCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.futureButton.IsEnabled = this.GoToFuture.CanExecute(null);
        }
        #endregion

        /// <summary>
        /// Metodo di supporto. Da utilizzare dall'xaml per i binding
        /// </summary>
        public ICommand GoToPast
        {
            get
            {
                return (ICommand)GetValue(GoToPastProperty);
            }
            set
            {
                SetValue(GoToPastProperty, value);
            }
        }

        /// <summary>
        /// Same wiring as OnGoToFuturePropertyChanged, applied to the past button and its handler.
        /// </summary>
        private static void OnGoToPastPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineView timeLineView = d as TimeLineView;
            if (timeLineView != null)
            {
                if (e.OldValue is ICommand)
                {
                    (e.OldValue as ICommand).CanExecuteChanged -= new EventHandler(timeLineView.pastCommand_CanExecuteChanged);
                }
                if (e.NewValue is ICommand)
                {
                    (e.NewValue as ICommand).CanExecuteChanged += new EventHandler(timeLineView.pastCommand_CanExecuteChanged);
                }
                timeLineView.pastButton.IsEnabled = e.NewValue is ICommand && (e.NewValue as ICommand).CanExecute(null);
            }
        }

        #region CanExecuteChanged
        /// <summary>
        /// Unlike the future handler, this one checks for a null command first, so if GoToPast is
        /// null the button keeps its current state.
        /// </summary>
        private void pastCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if(GoToPast != null)
                this.pastButton.IsEnabled = this.GoToPast.CanExecute(null);
        }
        #endregion
        #endregion
    }
}
