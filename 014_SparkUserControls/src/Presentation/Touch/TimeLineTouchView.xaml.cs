/*
 * A WPF user control that drags a timeline with the left mouse button, zooms it with the wheel,
 * and exposes range-selection and navigation settings as dependency properties. A press records
 * the pointer X and sets a flag; mouse moves, handled at most once per 10 ms, shift
 * sparkTickbar.CurrentUTCDateTime by the pixel distance times MillisecondsForOnePixel and capture
 * the mouse. A preview left-button release clears the flag, and the next handled move releases the
 * capture. The range value callbacks show or hide the rangeSlider thumbs by comparing values with
 * 0 and ActualWidth. GoToFuture and GoToPast commands drive futureButton and pastButton IsEnabled
 * through CanExecuteChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Spark.UserControls.Controls;
using Spark.UserControls.Presentation.Tools;

namespace Spark.UserControls.Presentation.Touch
{
	public partial class TimeLineTouchView : UserControl
	{
        /// <summary>
        /// Limit time in milliseconds of Hard dispatcher operation, so we can accept mouve move event.
        /// </summary>
        private const double MILLISECONDS_WAIT_FOR_HARD_DISPATCHER_OPERATIONS = 10L;

        /// <summary>
        /// Only X is used; it holds the last X applied to the timeline and is reset on press and on
        /// release.
        /// </summary>
        private Point oldMousePosition;
        /// <summary>
        /// DateTime.MinValue means no move has been seen yet.
        /// </summary>
        private DateTime oldMouseMoveTime;
        /// <summary>
        /// True from a left press until the preview release.
        /// </summary>
        private bool isMouseLeftButtonClick;

		public TimeLineTouchView()
		{
			this.InitializeComponent();
            oldMousePosition = new Point();
            oldMouseMoveTime = DateTime.MinValue;
            isMouseLeftButtonClick = false;
            // Both buttons stay disabled until a command is assigned and its CanExecute returns
            // true.
            futureButton.IsEnabled = false;
            pastButton.IsEnabled = false;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            isMouseLeftButtonClick = true;
            // Vertical movement is ignored, so only X is stored.
            oldMousePosition.X = (e.MouseDevice.GetPosition(this)).X;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            double byPassMilliseconds = 0;
            // The first move only stamps the time; byPassMilliseconds stays 0, so nothing else
            // happens on it.
            if (oldMouseMoveTime != DateTime.MinValue)
            {
                TimeSpan timeDifference = DateTime.UtcNow - oldMouseMoveTime;
                byPassMilliseconds = timeDifference.TotalMilliseconds;
            }
            else
            {
                oldMouseMoveTime = DateTime.UtcNow;
            }
            // Moves within 10 ms of the last handled one are skipped without updating the stamp.
            // With moves at 0, 4 and 12 ms, the 4 ms move is skipped and the 12 ms move is
            // handled, since 12 > 10. Skipped distance is not lost, because oldMousePosition.X
            // only changes on a handled move.
            if (byPassMilliseconds > MILLISECONDS_WAIT_FOR_HARD_DISPATCHER_OPERATIONS)
            {
                oldMouseMoveTime = DateTime.UtcNow;
                if (isMouseLeftButtonClick)
                {
                    // If the tickbar is not loaded, the stored X is kept, so the distance builds
                    // up until it loads.
                    if (sparkTickbar.IsLoaded)
                    {
                        Point newmousePosition = e.MouseDevice.GetPosition(this);
                        // Dragging left moves time forward. With MillisecondsForOnePixel 1000, a
                        // move from X 200 to X 150 adds 50 × 1000 = 50,000 ms; dragging right
                        // subtracts.
                        sparkTickbar.CurrentUTCDateTime = sparkTickbar.CurrentUTCDateTime.AddMilliseconds(sparkTickbar.MillisecondsForOnePixel * (oldMousePosition.X - newmousePosition.X));
                        oldMousePosition.X = newmousePosition.X;
                    }
                    // Capture keeps move events arriving while the pointer is outside the control;
                    // it is requested on every handled move with the button down.
                    CaptureMouse();
                }
                else
                {
                    // Capture is released on the first handled move after the button goes up, not
                    // in the release handler itself.
                    if (IsMouseCaptured)
                        ReleaseMouseCapture();
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // A positive delta lowers the zoom level and a negative one raises it, kept within
            // 0..10.
            if (e.Delta > 0)
            {
                if (sparkTickbar.ZoomLevel > 0)
                    sparkTickbar.ZoomLevel -= 1;               
            }
            else{
                if (sparkTickbar.ZoomLevel < 10)
                    sparkTickbar.ZoomLevel += 1;
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// The preview event tunnels before children see the release, so the flag clears even if a
        /// child handles the bubbling event.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            isMouseLeftButtonClick = false;
            oldMousePosition.X = (e.MouseDevice.GetPosition(this)).X;
            base.OnPreviewMouseLeftButtonUp(e);
        }


        /// <summary>
        /// Default DateTime.MinValue; no change callback is attached.
        /// </summary>
        public DateTime StartTimeSelected
        {
            get { return (DateTime)GetValue(StartTimeSelectedProperty); }
            set { SetValue(StartTimeSelectedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for StartTimeSelected.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StartTimeSelectedProperty =
            DependencyProperty.Register("StartTimeSelected", typeof(DateTime), typeof(TimeLineTouchView), new PropertyMetadata(DateTime.MinValue));

        public DateTime StopTimeSelected
        {
            get { return (DateTime)GetValue(StopTimeSelectedProperty); }
            set { SetValue(StopTimeSelectedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for StopTimeSelected.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StopTimeSelectedProperty =
            DependencyProperty.Register("StopTimeSelected", typeof(DateTime), typeof(TimeLineTouchView), new PropertyMetadata(DateTime.MinValue));
        

        /// <summary>
        /// Default 10.0; the callback runs only when the value changes, not for this default.
        /// </summary>
        public double RangeDateTimeLowerValue
        {
            get { return (double)GetValue(RangeDateTimeLowerValueProperty); }
            set { SetValue(RangeDateTimeLowerValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RangeDateTimeLowerValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RangeDateTimeLowerValueProperty =
            DependencyProperty.Register("RangeDateTimeLowerValue", typeof(double), typeof(TimeLineTouchView), new PropertyMetadata(10.0, OnChangeLowerValue));


        /// <summary>
        /// The lower thumb is hidden when the value is at or below 0 and neither the lower nor the
        /// central thumb is dragging, or whenever the value reaches ActualWidth. With ActualWidth
        /// 400, a value of -5 keeps the thumb visible during a lower-thumb drag, while 400 hides it
        /// even mid-drag.
        /// </summary>
        private static void OnChangeLowerValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineTouchView sender = d as TimeLineTouchView;

            if ((((double)e.NewValue) <= 0 && !sender.rangeSlider.IsLowerThumbDragging && !sender.rangeSlider.IsCentralThumbDragging) ||
                ((double)e.NewValue) >= sender.ActualWidth)
            {
                sender.rangeSlider.LowerThumbVisibility = Visibility.Collapsed;

            }
            else{
                sender.rangeSlider.LowerThumbVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Default 90.0; the callback runs only when the value changes.
        /// </summary>
        public double RangeDateTimeUpperValue
        {
            get { return (double)GetValue(RangeDateTimeUpperValueProperty); }
            set { SetValue(RangeDateTimeUpperValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RangeDateTimeUpperValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RangeDateTimeUpperValueProperty =
            DependencyProperty.Register("RangeDateTimeUpperValue", typeof(double), typeof(TimeLineTouchView), new PropertyMetadata(90.0, OnChangeUpperValue));


        /// <summary>
        /// This mirrors the lower check: the upper thumb is hidden at or beyond ActualWidth unless
        /// the upper or central thumb is dragging, and at or below 0 in every case.
        /// </summary>
        private static void OnChangeUpperValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineTouchView sender = d as TimeLineTouchView;

            if ((((double)e.NewValue) >= sender.ActualWidth && !sender.rangeSlider.IsUpperThumbDragging && !sender.rangeSlider.IsCentralThumbDragging) ||
                ((double)e.NewValue) <= 0)
            {
                sender.rangeSlider.UpperThumbVisibility = Visibility.Collapsed ;

            }
            else{
                sender.rangeSlider.UpperThumbVisibility = Visibility.Visible;
            }
        }
        
        public bool IsRangeDateTimeVisible
        {
            get { return (bool)GetValue(IsRangeDateTimeVisibleProperty); }
            set { SetValue(IsRangeDateTimeVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsRangeDateTimeVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsRangeDateTimeVisibleProperty =
            DependencyProperty.Register("IsRangeDateTimeVisible", typeof(bool), typeof(TimeLineTouchView),
             new PropertyMetadata(false, OnRangeDateTimeVisiblePropertyChanged));

        /// <summary>
        /// Any change, to true or to false, disables both buttons; they re-enable only when their
        /// command raises CanExecuteChanged or is reassigned.
        /// </summary>
        private static void OnRangeDateTimeVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineTouchView sender = d as TimeLineTouchView;
            if (sender != null)
            {
                sender.futureButton.IsEnabled = false;
                sender.pastButton.IsEnabled = false;
            }
        }

        public double RangeDateTimeSelectionHeight
        {
            get { return (double)GetValue(RangeDateTimeSelectionHeightProperty); }
            set { SetValue(RangeDateTimeSelectionHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RangeDateTimeSelectionHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RangeDateTimeSelectionHeightProperty =
            DependencyProperty.Register("RangeDateTimeSelectionHeight", typeof(double), typeof(TimeLineTouchView), new PropertyMetadata(0.0));

        public ICommand GoToFuture
        {
            get { return (ICommand)GetValue(GoToFutureProperty); }
            set { SetValue(GoToFutureProperty, value); }
        }

        // Using a DependencyProperty as the backing store for GoToFuture.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GoToFutureProperty =
            DependencyProperty.Register("GoToFuture", typeof(ICommand), typeof(TimeLineTouchView),
            new PropertyMetadata(null, OnGoToFuturePropertyChanged));

        /// <summary>
        /// The handler is detached from the old command so it no longer drives the button. The
        /// direct call syncs the button with the new command's current state at once. Setting the
        /// property to null leaves IsEnabled as it was.
        /// </summary>
        private static void OnGoToFuturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineTouchView sender = d as TimeLineTouchView;
            if (sender != null)
            {
                if (e.OldValue is ICommand)
                    ((ICommand)e.OldValue).CanExecuteChanged -= sender.futureCommand_CanExecuteChanged;
                if (e.NewValue is ICommand)
                {
                    ((ICommand)e.NewValue).CanExecuteChanged += sender.futureCommand_CanExecuteChanged;
                    sender.futureCommand_CanExecuteChanged(e.NewValue, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This reads the GoToFuture property rather than the sender argument and queries
        /// CanExecute with a null parameter.
        /// </summary>
        private void futureCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.futureButton.IsEnabled = this.GoToFuture.CanExecute(null);
        }


        public ICommand GoToPast
        {
            get { return (ICommand)GetValue(GoToPastProperty); }
            set { SetValue(GoToPastProperty, value); }
        }

        // Using a DependencyProperty as the backing store for GoToPast.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GoToPastProperty =
            DependencyProperty.Register("GoToPast", typeof(ICommand), typeof(TimeLineTouchView),
            new PropertyMetadata(null, OnGoToPastPropertyChanged));

        /// <summary>
        /// This works the same way as the GoToFuture callback, but for pastButton.
        /// </summary>
        private static void OnGoToPastPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeLineTouchView sender = d as TimeLineTouchView;
            if (sender != null)
            {
                if (e.OldValue is ICommand)
                    ((ICommand)e.OldValue).CanExecuteChanged -= sender.pastCommand_CanExecuteChanged;
                if (e.NewValue is ICommand)
                {
                    ((ICommand)e.NewValue).CanExecuteChanged += sender.pastCommand_CanExecuteChanged;
                    sender.pastCommand_CanExecuteChanged(e.NewValue, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This reads the GoToPast property and queries CanExecute with a null parameter.
        /// </summary>
        private void pastCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.pastButton.IsEnabled = this.GoToPast.CanExecute(null);
        }
    }
}
