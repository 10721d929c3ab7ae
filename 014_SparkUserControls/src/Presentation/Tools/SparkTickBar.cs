/*
 * Draws a horizontal time scale that keeps CurrentUTCDateTime at the horizontal centre, with
 * recordings as bars, alarms as badges and labelled main ticks. ApplyDefaultDimensions picks tick
 * counts, spacing and span for ZoomLevel, and SetTickBarPropertyForLowDimension thins the ticks at
 * widths of 700 or less. CalculateMilliseconds turns span and width into per-pixel rates, and
 * CalculateRenderProperties aligns the window start and computes the pixel shift. These steps must
 * run in that order, because each one reads fields the previous one writes. Recording lists are
 * filtered into cached lists that only change, and only force a redraw, when the visible set
 * differs. Mouse and double-click positions are mapped back to times with the inverse of the same
 * pixel mapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using log4net;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Topics.Radical.Linq;
using Strings = Spark.Localization.Strings;

namespace Spark.UserControls.Presentation.Tools
{
    /// <summary>
    /// Creates a graphical versions of the TickBar object intended to be displayed
    /// in between the seek slider and the action buttons.
    /// </summary>
    public class SparkTickBar : TickBar, INotifyPropertyChanged
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SparkTickBar));

        #region Constants

        /// <summary>
        /// Pixel sizes used by OnRender: labels sit at y 0, minor ticks are 1 px wide, main ticks 2
        /// px wide, and recording bars 4 px high.
        /// </summary>
        protected const int TEXT_TOP = 0;
        protected const int TICK_WIDTH = 1;
        protected const int MAIN_TICK_WIDTH = 2;
        protected const int RECORDING_HEIGHT = 4;
        private const int Y_OFSET_DRAW_LOW_QUALITY = 25;
        private const int Y_OFSET_DRAW_HIGH_QUALITY = 18;
        private const int TICK_TOP = 17;
        private const int MAIN_TICK_HEIGHT = 16;
        private const int TICK_HEIGHT = 12;
        private const int X_OFFSET_DATETIME_VS_TICK = 10;
        private const int NUMBER_TICK_IN_RANGE_FOR_FOUR_MINUTES = 6;
        private const int NUMBER_TICK_IN_RANGE_FOR_TEN_MINUTES = 6;
        private const int NUMBER_TICK_IN_RANGE_FOR_TWENTY_MINUTES = 4;
        private const int NUMBER_TICK_IN_RANGE_FOR_ONE_HOUR = 5;
        private const int NUMBER_TICK_IN_RANGE_FOR_TWO_HOURS = 5;
        private const int NUMBER_TICK_IN_RANGE_FOR_FOUR_HOURS = 6;
        private const int NUMBER_TICK_IN_RANGE_FOR_EIGHT_HOURS = 6;
        private const int NUMBER_TICK_IN_RANGE_FOR_TWELVE_HOURS = 4;
        private const int NUMBER_TICK_IN_RANGE_FOR_SIXTEEN_HOURS = 4;
        private const int NUMBER_TICK_IN_RANGE_FOR_TWENTY_HOUR = 4;
        private const int NUMBER_TICK_IN_RANGE_FOR_TWENTYFOUR_HOUR = 4;
        private const int NUMBER_PIXEL_FOR_ONE_THUMB = 10;

        #endregion

        #region Fields

        /// <summary>
        /// Rebuilt for every main-tick label inside OnRender, so it only ever holds the last label
        /// drawn.
        /// </summary>
        protected FormattedText formattedText;
        /// <summary>
        /// Its brush also fills the tick rectangles and colours the label text, so changing it
        /// restyles the whole scale.
        /// </summary>
        protected Pen pen;
        private SolidColorBrush cameraRecordingsBrush;
        private SolidColorBrush bufferedRecordingsBrush;
        private SolidColorBrush alarmsBrush;
        /// <summary>
        /// Stays null when the badge geometry resource is missing, and OnRender then draws no
        /// alarms at all.
        /// </summary>
        private Drawing alarmsDrawing;
        /// <summary>
        /// Current time at the last redraw that the time handler accepted; later time changes are
        /// measured against it, not against the last recording refilter.
        /// </summary>
        private DateTime lastCurrentTimeUtcWhichCausedRender;
        /// <summary>
        /// Subsets of CameraRecordings and BufferedRecordings that overlap the visible window;
        /// OnRender draws only these, so they must be refreshed whenever the window moves far or
        /// the zoom changes.
        /// </summary>
        private List<RecordingTimeRange> cameraRecordingsToRender;
        private List<BufferedRecordingTimeRange> bufferedRecordingsToRender;
        /// <summary>
        /// Overlap test shared by both recording filters, taking a recording and the window start
        /// and end in UTC.
        /// </summary>
        private Func<RecordingTimeRange, DateTime, DateTime, bool> recordingsToRenderQuery;
        /// <summary>
        /// Span of one pixel in DateTime ticks (100 ns units), derived from TickBarTimeSpan and
        /// ActualWidth; the inverse turns tick differences into pixels by multiplication.
        /// </summary>
        private long ticksForOnePixel;
        private double ticksForOnePixelInverse;
        /// <summary>
        /// One tenth of ticksForOnePixel; a time change smaller than this is dropped without
        /// redrawing.
        /// </summary>
        private long ticksForOnePixelForCurrentUtcTimeRenderingInterval;
        /// <summary>
        /// Three times the full TickBarTimeSpan in ticks; only a jump at least this large refilters
        /// recordings from the time handler.
        /// </summary>
        private long tickbarTimeSpanForRecordingsRefreshTicks;

        #endregion

        #region Constructors

        public SparkTickBar()
        {
            // Loaded and visibility changes recompute the layout, because time and recording
            // updates are ignored while the control is hidden.
            Loaded += SparkTickBar_Loaded;
            IsVisibleChanged += SparkTickBar_IsVisibleChanged;

            pen = new Pen();
            pen.Brush = Brushes.White;
            pen.Thickness = 1;

            // Frozen freezables are read-only and skip change tracking, so OnRender can reuse
            // these objects on every pass.
            if (pen.CanFreeze)
                pen.Freeze();

            // Unboxing a missing resource to Color throws, so both colour resources must exist in
            // Application.Current before construction.
            var srkRecordingsColor = (Color) Application.Current.Resources["SrkRecordingsColor"];
            cameraRecordingsBrush = new SolidColorBrush(srkRecordingsColor);
            if (cameraRecordingsBrush.CanFreeze)
                cameraRecordingsBrush.Freeze();

            bufferedRecordingsBrush = new SolidColorBrush(Colors.White);
            if (bufferedRecordingsBrush.CanFreeze)
                bufferedRecordingsBrush.Freeze();

            var srkAlarmsColor = (Color)Application.Current.Resources["SrkAlarmsColor"];
            alarmsBrush = new SolidColorBrush(srkAlarmsColor);
            if (alarmsBrush.CanFreeze)
                alarmsBrush.Freeze();

            alarmsDrawing = null;
            // An `as`-style cast of a missing resource yields null here, which only disables the
            // alarm badges instead of failing.
            var srkGeometryAlarmTickbarBadge = (StreamGeometry)Application.Current.Resources["SrkGeometryAlarmTickbarBadge"];
            if (srkGeometryAlarmTickbarBadge != null)
            {
                // Freezing the clone leaves the shared application resource modifiable for its
                // other users.
                var alarmsDrawingStreamGeometry = srkGeometryAlarmTickbarBadge.Clone();
                if (alarmsDrawingStreamGeometry.CanFreeze)
                    alarmsDrawingStreamGeometry.Freeze();

                // Flattening replaces curves with line segments, so the badge is drawn from a
                // plain path geometry on every render.
                var alarmsDrawingPathGeometry = alarmsDrawingStreamGeometry.GetFlattenedPathGeometry();
                if (alarmsDrawingPathGeometry.CanFreeze)
                    alarmsDrawingPathGeometry.Freeze();

                alarmsDrawing = new GeometryDrawing(alarmsBrush, null, alarmsDrawingPathGeometry);
                if (alarmsDrawing.CanFreeze)
                    alarmsDrawing.Freeze();
            }

            // MinValue makes the first time change exceed any threshold, so it always triggers a
            // redraw and a recording refilter.
            lastCurrentTimeUtcWhichCausedRender = DateTime.MinValue;
            cameraRecordingsToRender = new List<RecordingTimeRange>();
            bufferedRecordingsToRender = new List<BufferedRecordingTimeRange>();
            // Example, for the window 10:05 to 11:10: a recording from 11:00 to 11:30 passes the
            // first clause, 09:50 to 10:20 passes the second, and 09:00 to 10:00 fails both.
            recordingsToRenderQuery = (rec, startTimeUtc, stopTimeUtc) =>
                 (rec.StartTimeUTC >= startTimeUtc && rec.StartTimeUTC <= stopTimeUtc) // the recording is between the appliacation start and end point
                 || (rec.StartTimeUTC < startTimeUtc && rec.StopTimeUTC > startTimeUtc); // the recording was started before the application starting point and is still ongoing

            // Until CalculateMilliseconds runs, the zero threshold lets every time change through,
            // and the zero inverse maps all times to RenderOffsetX.
            ticksForOnePixel = 0;
            ticksForOnePixelInverse = 0;
            ticksForOnePixelForCurrentUtcTimeRenderingInterval = 0;
            tickbarTimeSpanForRecordingsRefreshTicks = 0;
        }

        #endregion

        #region Dependency Properties

        #region TimeZoneInfo

        /// <summary>
        /// Dependency property for specifying the time zone of the date time text shown on tickbar.
        /// </summary>
        public static readonly DependencyProperty TimeZoneInfoProperty =
            DependencyProperty.Register("TimeZoneInfo", typeof(TimeZoneInfo), typeof(SparkTickBar),
                                        new PropertyMetadata(TimeZoneInfo.Local));

        /// <summary>
        /// Target TimeZoneInfo of the date time text shown on tickbar.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get { return (TimeZoneInfo)GetValue(TimeZoneInfoProperty); }
            set { SetValue(TimeZoneInfoProperty, value); }
        }

        #endregion

        #region OffsetXForDrawTimeText

        /// <summary>
        /// Labels are drawn this many pixels to the left of their main tick, so the text sits
        /// roughly centred on it.
        /// </summary>
        public static readonly DependencyProperty OffsetXForDrawTimeTextProperty =
            DependencyProperty.Register("OffsetXForDrawTimeText", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(X_OFFSET_DATETIME_VS_TICK));

        public int OffsetXForDrawTimeText
        {
            get { return (int)GetValue(OffsetXForDrawTimeTextProperty); }
            set { SetValue(OffsetXForDrawTimeTextProperty, value); }
        }

        #endregion

        #region OffsetYForDrawLowQualityRect

        public static readonly DependencyProperty OffsetYForDrawLowQualityRectProperty =
            DependencyProperty.Register("OffsetYForDrawLowQualityRect", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(Y_OFSET_DRAW_LOW_QUALITY));

        public int OffsetYForDrawLowQualityRect
        {
            get { return (int)GetValue(OffsetYForDrawLowQualityRectProperty); }
            set { SetValue(OffsetYForDrawLowQualityRectProperty, value); }
        }

        #endregion

        #region OffsetYForDrawHighQualityRect

        /// <summary>
        /// Y coordinate of the top of both camera and buffered recording bars.
        /// </summary>
        public static readonly DependencyProperty OffsetYForDrawHighQualityRectProperty =
            DependencyProperty.Register("OffsetYForDrawHighQualityRect", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(Y_OFSET_DRAW_HIGH_QUALITY));

        public int OffsetYForDrawHighQualityRect
        {
            get { return (int)GetValue(OffsetYForDrawHighQualityRectProperty); }
            set { SetValue(OffsetYForDrawHighQualityRectProperty, value); }
        }

        #endregion

        #region FontSize

        /// <summary>
        /// Size of the main-tick time labels, passed straight to FormattedText.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(9));

        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        #endregion

        #region TickHeight

        /// <summary>
        /// Minor ticks are drawn this tall, starting at TickCenter.
        /// </summary>
        public static readonly DependencyProperty TickHeightProperty =
            DependencyProperty.Register("TickHeight", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(TICK_HEIGHT));

        public int TickHeight
        {
            get { return (int)GetValue(TickHeightProperty); }
            set { SetValue(TickHeightProperty, value); }
        }

        #endregion

        #region MainTickHeight

        /// <summary>
        /// Main ticks use this height, starting 3 px above TickCenter so they stand out above the
        /// minor ticks.
        /// </summary>
        public static readonly DependencyProperty MainTickHeightProperty =
            DependencyProperty.Register("MainTickHeight", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(MAIN_TICK_HEIGHT));

        public int MainTickHeight
        {
            get { return (int)GetValue(MainTickHeightProperty); }
            set { SetValue(MainTickHeightProperty, value); }
        }

        #endregion

        #region TickCenter

        /// <summary>
        /// Top y of minor ticks; main ticks start at this value minus 3.
        /// </summary>
        public static readonly DependencyProperty TickCenterProperty =
            DependencyProperty.Register("TickCenter", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(TICK_TOP));

        public int TickCenter
        {
            get { return (int)GetValue(TickCenterProperty); }
            set { SetValue(TickCenterProperty, value); }
        }

        #endregion

        #region ZoomLevel

        /// <summary>
        /// Selects one of the eleven presets, 0 to 10, in ApplyDefaultDimensions; any other value
        /// leaves the previous dimensions in place.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register("ZoomLevel", typeof(int), typeof(SparkTickBar),
                                        new PropertyMetadata(OnCurrentZoomLevelPropertyChanged));

        public int ZoomLevel
        {
            get { return (int)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        /// <summary>
        /// Rebuilds the dimensions from the defaults first, so the low-width thinning is applied
        /// once to fresh values and never compounded.
        /// </summary>
        private static void OnCurrentZoomLevelPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            if (obj != null && obj.DataContext != null)
            {
                obj.ApplyDefaultDimensions();

                // Zero width is excluded because the control may not be laid out yet;
                // OnRenderSizeChanged handles the first real size.
                if (obj.ActualWidth <= 700 && obj.ActualWidth > 0)
                    obj.SetTickBarPropertyForLowDimension();

                obj.CalculateMilliseconds();
                obj.CalculateRenderProperties();
                var newZoomLevel = (int) e.NewValue;
                var oldZoomLevel = (int) e.OldValue;
                // Recordings are refiltered whenever the zoom level, and so the span, changes.
                if (newZoomLevel != oldZoomLevel)
                {
                    obj.CalculateNewCameraRecordingsToRender();
                    obj.CalculateNewBufferedRecordingsToRender();
                }
            }
        }

        #endregion

        #region Time

        /// <summary>
        /// The default DateTime.UtcNow is evaluated once, when the static field is initialised, so
        /// every instance starts from the same moment.
        /// </summary>
        public static readonly DependencyProperty CurrentUTCDateTimeProperty =
            DependencyProperty.Register("CurrentUTCDateTime", typeof(DateTime), typeof(SparkTickBar),
                                        new PropertyMetadata(DateTime.UtcNow, OnCurrentUTCDateTimePropertyChanged));

        public DateTime CurrentUTCDateTime
        {
            get { return (DateTime)GetValue(CurrentUTCDateTimeProperty); }
            set { SetValue(CurrentUTCDateTimeProperty, value); }
        }

        /// <summary>
        /// Redraws only when the time has moved by at least a tenth of a pixel. Example at zoom 0
        /// and a width of 960: 250 ms per pixel gives a 25 ms threshold, so a 10 ms step is
        /// dropped.
        /// </summary>
        private static void OnCurrentUTCDateTimePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            // TickInRange is 0 until ApplyDefaultDimensions has run, and hidden controls skip
            // updates until IsVisibleChanged catches up.
            if (obj != null && obj.TickInRange != 0 && obj.IsVisible)
            {
                var newDateTime = (DateTime) e.NewValue;
                
                // verify if the difference between the last render and the new date is the minum require to re-render one pixel, if not, then we can just drop the update, the pixel did not change
                var distanceBetweenCurrentDateTimeVsLastRenderingDateTime = Math.Abs((newDateTime - obj.lastCurrentTimeUtcWhichCausedRender).Ticks);
                if (distanceBetweenCurrentDateTimeVsLastRenderingDateTime >= obj.ticksForOnePixelForCurrentUtcTimeRenderingInterval)
                {
                    obj.lastCurrentTimeUtcWhichCausedRender = newDateTime;
                    obj.CalculateRenderProperties();
                    // At zoom 0 a jump of 12 minutes or more refilters recordings. Because
                    // lastCurrentTimeUtcWhichCausedRender moves on every redraw, many small steps
                    // never add up to this threshold.
                    if (distanceBetweenCurrentDateTimeVsLastRenderingDateTime >= obj.tickbarTimeSpanForRecordingsRefreshTicks)
                    {
                        obj.CalculateNewCameraRecordingsToRender();
                        obj.CalculateNewBufferedRecordingsToRender();
                    }
                    obj.InvalidateVisual();
                }
            }
        }

        #endregion

        #region MainTickLeft

        /// <summary>
        /// Set to half the width in OnRenderSizeChanged, the x where the current time is always
        /// drawn.
        /// </summary>
        public static readonly DependencyProperty MainTickLeftProperty =
            DependencyProperty.Register("MainTickLeft", typeof(double), typeof(SparkTickBar),
                                        new PropertyMetadata(0.0));

        public double MainTickLeft
        {
            get { return (double)GetValue(MainTickLeftProperty); }
            set { SetValue(MainTickLeftProperty, value); }
        }

        #endregion

        #region SliderPanLeft

        /// <summary>
        /// Set in OnRenderSizeChanged from the centre, MainTickWidth and a fixed offset of 47.
        /// </summary>
        public static readonly DependencyProperty SliderPanLeftProperty =
            DependencyProperty.Register("SliderPanLeft", typeof(double), typeof(SparkTickBar),
                                        new PropertyMetadata(0.0));

        public double SliderPanLeft
        {
            get { return (double)GetValue(SliderPanLeftProperty); }
            set { SetValue(SliderPanLeftProperty, value); }
        }

        #endregion

        #region MousePositionOnTickBar

        /// <summary>
        /// Feeds both MousePositionX and TimeOnMousePosition on every change.
        /// </summary>
        public static readonly DependencyProperty MousePositionOnTickBarProperty =
            DependencyProperty.Register("MousePositionOnTickBar", typeof(Point), typeof(SparkTickBar),
                                        new PropertyMetadata(OnMousePositionOnTickBarPropertyChanged));

        public Point MousePositionOnTickBar
        {
            get { return (Point)GetValue(MousePositionOnTickBarProperty); }
            set { SetValue(MousePositionOnTickBarProperty, value); }
        }

        private static void OnMousePositionOnTickBarPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            if (obj != null)
            {
                obj.MousePositionX = ((Point) e.NewValue).X;
                // Inverts the drawing mapping x = RenderOffsetX + (t - start) / msPerPixel.
                // Example: start 10:00:00, 250 ms per pixel, offset -40, mouse x 480 gives 520 px
                // × 250 ms = 130 s, so 10:02:10.
                obj.TimeOnMousePosition = obj.StartUTCTimeOfTimeLine.AddMilliseconds(obj.MillisecondsForOnePixel * (((Point)e.NewValue).X - obj.RenderOffsetX));
            }
        }

        #endregion

        #region MousePositionOnDoubleClick

        public static readonly DependencyProperty MousePositionOnDoubleClickProperty =
            DependencyProperty.Register("MousePositionOnDoubleClick", typeof(Point), typeof(SparkTickBar),
                                        new PropertyMetadata(OnMousePositionOnDoubleCLickPropertyChanged));

        public Point MousePositionOnDoubleClick
        {
            get { return (Point)GetValue(MousePositionOnDoubleClickProperty); }
            set { SetValue(MousePositionOnDoubleClickProperty, value); }
        }

        private static void OnMousePositionOnDoubleCLickPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            // Same mapping as the mouse position. Assigning CurrentUTCDateTime re-enters the time
            // handler, which re-centres the scale on the clicked time.
            if (obj != null)
                obj.CurrentUTCDateTime = obj.StartUTCTimeOfTimeLine.AddMilliseconds(obj.MillisecondsForOnePixel * (((Point)e.NewValue).X - obj.RenderOffsetX));
        }

        #endregion

        #region CameraRecordings

        public static readonly DependencyProperty CameraRecordingsProperty =
            DependencyProperty.Register("CameraRecordings", typeof (List<RecordingTimeRange>), typeof (SparkTickBar),
                                        new PropertyMetadata(CameraRecordingsChanged));

        /// <summary>
        /// Only assigning a different list instance raises CameraRecordingsChanged; adding to or
        /// removing from the same List goes unnoticed until another trigger refilters.
        /// </summary>
        public List<RecordingTimeRange> CameraRecordings
        {
            get { return (List<RecordingTimeRange>) GetValue(CameraRecordingsProperty); }
            set { SetValue(CameraRecordingsProperty, value); }
        }

        /// <summary>
        /// Redraws only when the filter reports that the set to draw changed.
        /// </summary>
        private static void CameraRecordingsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            if (obj != null  && obj.IsVisible)
                if (obj.CalculateNewCameraRecordingsToRender())
                    obj.InvalidateVisual();
        }

        /// <summary>
        /// Returns true when cameraRecordingsToRender changed. Four cases: source empty or null
        /// with a cached list clears it; no overlapping recordings with a cached list empties it;
        /// an empty cache takes any non-empty candidate; otherwise the cache is replaced only if
        /// SequenceEqual finds a difference.
        /// </summary>
        private bool CalculateNewCameraRecordingsToRender()
        {
            // filter all recording that are in the scope of the current time line
            if (CameraRecordings != null && CameraRecordings.Count > 0)
            {
                var recordingsToRenderCandidate =
                    CameraRecordings.Where(
                        rec => recordingsToRenderQuery(rec, StartUTCTimeOfTimeLine, EndUTCTimeOfTimeLine)).ToList();
                if (recordingsToRenderCandidate.Count > 0)
                {
                    if (cameraRecordingsToRender.Count > 0)
                    {
                        // The comparer is built with the current ticksForOnePixel, so whether two
                        // lists count as equal depends on the zoom and the width.
                        if (!recordingsToRenderCandidate.SequenceEqual(cameraRecordingsToRender,
                                                                       new RecordingsComparerForRendering(
                                                                           ticksForOnePixel)))
                        {
                            cameraRecordingsToRender = recordingsToRenderCandidate;
                            return true;
                        }
                    }
                    else
                    {
                        cameraRecordingsToRender = recordingsToRenderCandidate;
                        return true;
                    }
                }
                else if (cameraRecordingsToRender.Count > 0)
                {
                    // Replaces the cache with the empty candidate list rather than clearing, so
                    // the old instance is left untouched.
                    cameraRecordingsToRender = recordingsToRenderCandidate;
                    return true;
                }
            }
            else if (cameraRecordingsToRender.Count > 0)
            {
                // Clears the cached list in place; every other change swaps in a new list
                // instance.
                cameraRecordingsToRender.Clear();
                return true;
            }
            return false;
        }

        #endregion

        #region BufferedRecordings

        public static readonly DependencyProperty BufferedRecordingsProperty =
            DependencyProperty.Register("BufferedRecordings", typeof(List<BufferedRecordingTimeRange>), typeof(SparkTickBar),
                                        new PropertyMetadata(BufferedRecordingsChanged));

        public List<BufferedRecordingTimeRange> BufferedRecordings
        {
            get { return (List<BufferedRecordingTimeRange>)GetValue(BufferedRecordingsProperty); }
            set { SetValue(BufferedRecordingsProperty, value); }
        }

        private static void BufferedRecordingsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var obj = sender as SparkTickBar;
            if (obj != null  && obj.IsVisible)
                if (obj.CalculateNewBufferedRecordingsToRender())
                    obj.InvalidateVisual();
        }

        /// <summary>
        /// Same rules and return value as CalculateNewCameraRecordingsToRender, applied to
        /// BufferedRecordings and bufferedRecordingsToRender.
        /// </summary>
        private bool CalculateNewBufferedRecordingsToRender()
        {
            // filter all recording that are in the scope of the current time line
            if (BufferedRecordings != null && BufferedRecordings.Count > 0)
            {
                var recordingsToRenderCandidate =
                    BufferedRecordings.Where(
                        rec => recordingsToRenderQuery(rec, StartUTCTimeOfTimeLine, EndUTCTimeOfTimeLine)).ToList();
                if (recordingsToRenderCandidate.Count > 0)
                {
                    if (bufferedRecordingsToRender.Count > 0)
                    {
                        if (!recordingsToRenderCandidate.SequenceEqual(bufferedRecordingsToRender,
                                                                       new RecordingsComparerForRendering(
                                                                           ticksForOnePixel)))
                        {
                            bufferedRecordingsToRender = recordingsToRenderCandidate;
                            return true;
                        }
                    }
                    else
                    {
                        bufferedRecordingsToRender = recordingsToRenderCandidate;
                        return true;
                    }
                }
                else if (bufferedRecordingsToRender.Count > 0)
                {
                    bufferedRecordingsToRender = recordingsToRenderCandidate;
                    return true;
                }
            }
            else if (bufferedRecordingsToRender.Count > 0)
            {
                bufferedRecordingsToRender.Clear();
                return true;
            }
            return false;
        }

        #endregion

        #region SelectedCulture

        /// <summary>
        /// AffectsRender redraws the labels on change. GetCultureInfo throws for an unknown culture
        /// name, so OnRender needs a valid name here.
        /// </summary>
        public static readonly DependencyProperty SelectedCultureProperty =
                DependencyProperty.Register("SelectedCulture", typeof(string), typeof(SparkTickBar),
                                            new FrameworkPropertyMetadata("en-US", FrameworkPropertyMetadataOptions.AffectsRender));

        public string SelectedCulture
        {
            get { return (string)GetValue(SelectedCultureProperty); }
            set { SetValue(SelectedCultureProperty, value); }
        }

        #endregion

        #region TimeOnMousePosition

        /// <summary>
        /// Holds the time under the mouse in the same UTC frame as StartUTCTimeOfTimeLine; the
        /// default is fixed once, when the static field is initialised.
        /// </summary>
        public static readonly DependencyProperty TimeOnMousePositionProperty =
            DependencyProperty.Register("TimeOnMousePosition", typeof(DateTime), typeof(SparkTickBar),
                                        new PropertyMetadata(DateTime.UtcNow));

        public DateTime TimeOnMousePosition
        {
            get { return (DateTime)GetValue(TimeOnMousePositionProperty); }
            set { SetValue(TimeOnMousePositionProperty, value); }
        }

        #endregion

        #region MillisecondsBetweenTwoThumbs

        /// <summary>
        /// Ten times MillisecondsForOnePixel, set in CalculateMilliseconds;
        /// CalculateRenderProperties does nothing while it is 0.
        /// </summary>
        public static readonly DependencyProperty MillisecondsBetweenTwoThumbsProperty =
            DependencyProperty.Register("MillisecondsBetweenTwoThumbs", typeof(uint), typeof(SparkTickBar),
                                        new PropertyMetadata((uint)0));

        public uint MillisecondsBetweenTwoThumbs
        {
            get { return (uint)GetValue(MillisecondsBetweenTwoThumbsProperty); }
            set { SetValue(MillisecondsBetweenTwoThumbsProperty, value); }
        }

        #endregion

        #region MillisecondsForOnePixel

        /// <summary>
        /// Milliseconds per pixel rounded to one decimal, used for the mouse and double-click
        /// mapping; 0 means not yet measured.
        /// </summary>
        public static readonly DependencyProperty MillisecondsForOnePixelProperty =
            DependencyProperty.Register("MillisecondsForOnePixel", typeof(double), typeof(SparkTickBar),
                                        new PropertyMetadata(0.0));

        public double MillisecondsForOnePixel
        {
            get { return (double)GetValue(MillisecondsForOnePixelProperty); }
            set { SetValue(MillisecondsForOnePixelProperty, value); }
        }

        #endregion

        #region MainTickWidth

        public static readonly DependencyProperty MainTickWidthProperty =
            DependencyProperty.Register("MainTickWidth", typeof(double), typeof(SparkTickBar),
                                        new PropertyMetadata(0.0));

        public double MainTickWidth
        {
            get { return (double)GetValue(MainTickWidthProperty); }
            set { SetValue(MainTickWidthProperty, value); }
        }

        #endregion

        #region TickBarTimeSpan

        /// <summary>
        /// Full visible span without the extra main-tick group; written by ApplyDefaultDimensions
        /// and read to derive per-pixel rates.
        /// </summary>
        public static readonly DependencyProperty TickBarTimeSpanProperty =
            DependencyProperty.Register("TickBarTimeSpan", typeof(TimeSpan), typeof(TickBar),
                new PropertyMetadata(TimeSpan.MinValue));

        public TimeSpan TickBarTimeSpan
        {
            get { return (TimeSpan)GetValue(TickBarTimeSpanProperty); }
            set { SetValue(TickBarTimeSpanProperty, value); }
        }

        #endregion

        #region IsHighQualityDisabled

        public static readonly DependencyProperty IsHighQualityDisabledProperty =
            DependencyProperty.Register("IsHighQualityDisabled", typeof(bool), typeof(SparkTickBar),
                                        new PropertyMetadata(false));

        public bool IsHighQualityDisabled
        {
            get { return (bool)GetValue(IsHighQualityDisabledProperty); }
            set { SetValue(IsHighQualityDisabledProperty, value); }
        }

        #endregion

        #region AlarmsHistory

        public static readonly DependencyProperty AlarmsHistoryProperty =
            DependencyProperty.Register("AlarmsHistory", typeof(IEnumerable<IAlarm>), typeof(SparkTickBar),
                new PropertyMetadata(OnAlarmsHistoryPropertyChanged));

        public IEnumerable<IAlarm> AlarmsHistory
        {
            get { return (IEnumerable<IAlarm>)GetValue(AlarmsHistoryProperty); }
            set { SetValue(AlarmsHistoryProperty, value); }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so only
        /// the current history triggers redraws.
        /// </summary>
        private static void OnAlarmsHistoryPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var oldAlarmsCollection = e.OldValue as INotifyCollectionChanged;
            var alarmsCollection = e.NewValue as INotifyCollectionChanged;
            var control = sender as SparkTickBar;

            if (control?.DataContext != null)
            {
                if (oldAlarmsCollection != null)
                    oldAlarmsCollection.CollectionChanged -= control.AlarmsHistory_OnCollectionChanged;
                if (alarmsCollection != null)
                    alarmsCollection.CollectionChanged += control.AlarmsHistory_OnCollectionChanged;
                if (control.IsVisible)
                    control.InvalidateVisual();
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Start is the aligned time minus half the span. End adds the span plus one main-tick
        /// group, both set by CalculateRenderProperties.
        /// </summary>
        public DateTime StartUTCTimeOfTimeLine { get; private set; }

        public DateTime EndUTCTimeOfTimeLine { get; private set; }

        /// <summary>
        /// Time between adjacent ticks; main ticks fall every TickInRange ticks.
        /// </summary>
        public int MillisecondsBetweenTwoTick { get; private set; }

        /// <summary>
        /// Half of TickBarTimeSpan, subtracted from the aligned time so that time lands at the
        /// centre.
        /// </summary>
        public TimeSpan TickbarHalfTimeSpan { get; private set; }

        /// <summary>
        /// Ticks per main-tick group; Maximum divided by this is the number of labelled groups.
        /// </summary>
        public int TickInRange { get; private set; }

        public int TickTop { get; private set; }

        public int TickBottom { get; private set; }

        /// <summary>
        /// Zero or negative pixel shift: how far the current time is past the last main-tick
        /// boundary, moving the whole scale left.
        /// </summary>
        public double RenderOffsetX { get; private set; }

        /// <summary>
        /// Pixel spacing between ticks, ActualWidth / Maximum; Maximum spacings span the full
        /// width.
        /// </summary>
        public double SparkTickFrequencySize { get; private set; }

        #region MousePositionX

        private double mousePositionX;
        /// <summary>
        /// This is an auxiliary property that is notified everytime the position of the mouse has changed,
        /// it is used only to show the timestamp of teh mouse position near the bar.
        /// </summary>
        public double MousePositionX
        {
            get
            {
                return mousePositionX;
            }
            set
            {
                // Plain CLR property, so bindings learn of changes only through the
                // PropertyChanged event raised here.
                mousePositionX = value;
                OnPropertyChanged("MousePositionX");
            }
        }

        #endregion

        #endregion

        #region Overridded Virtual Methods

        /// <summary>
        /// Runs the full chain in order. Before layout ActualWidth is 0, so CalculateMilliseconds
        /// and CalculateRenderProperties return early and Loaded finishes the job.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ApplyDefaultDimensions();
            CalculateMilliseconds();
            CalculateRenderProperties();
            CalculateNewCameraRecordingsToRender();
            CalculateNewBufferedRecordingsToRender();
        }

        /// <summary>
        /// Re-centres the main tick and switches between full and thinned dimensions when the width
        /// crosses 700, then recomputes the rates and redraws.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // ignore the widht = infinity
            if (sizeInfo.NewSize.Width != double.PositiveInfinity)
            {
                MainTickLeft = (sizeInfo.NewSize.Width / 2);
                SliderPanLeft = (sizeInfo.NewSize.Width / 2) - (47 - (MainTickWidth / 2));

                // Thins the ticks when the width drops from above 700, or on the first layout
                // (previous width 0). Widths staying at or below 700 keep the thinned values, so
                // thinning is never applied twice.
                if (sizeInfo.NewSize.Width <= 700 && sizeInfo.PreviousSize.Width > 700
                    || sizeInfo.NewSize.Width <= 700 && sizeInfo.PreviousSize.Width == 0)// the between case is when the Render function get called for the first time
                {
                    SetTickBarPropertyForLowDimension();
                }
                else if (sizeInfo.NewSize.Width > 700)
                {
                    // Growing back above 700 restores the full preset before the rates are
                    // recomputed.
                    if (sizeInfo.PreviousSize.Width <= 700)
                        ApplyDefaultDimensions();
                }
                CalculateMilliseconds();
                CalculateRenderProperties();
                InvalidateVisual();
            }
            
            base.OnRenderSizeChanged(sizeInfo);
        }
        
        /// <summary>
        /// Draws recording bars, then alarm badges, then ticks and labels, so the ticks paint over
        /// the bars.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // Nothing is drawn before layout, before a time is set, before loading, or while
            // hidden.
            if (ActualWidth == 0 || CurrentUTCDateTime == DateTime.MinValue || !IsLoaded || !IsVisible)
                return;

            if (cameraRecordingsToRender != null && cameraRecordingsToRender.Count > 0)
            {
                try
                {
                    // render he camera recordings
                    cameraRecordingsToRender.ForEach(recording =>
                    {
                        // recording duration in pixel
                        var recordingDurationInPixel = (recording.StopTimeUTC.Ticks - recording.StartTimeUTC.Ticks) * ticksForOnePixelInverse;
                        // Bars are sized by multiplying tick differences by
                        // ticksForOnePixelInverse. Example at 250 ms per pixel: a 60 s recording
                        // is 600,000,000 × 0.0000004 = 240 px wide.
                        if (recordingDurationInPixel > 0)
                        {
                            // recording offset from line starts in pixel
                            var recordingOffsetFromLineStartInPixel = RenderOffsetX + ((recording.StartTimeUTC.Ticks - StartUTCTimeOfTimeLine.Ticks) * ticksForOnePixelInverse);
                            // x = RenderOffsetX + (start - window start) in pixels. A recording
                            // starting 30 s into the window is drawn 120 px right of the offset.
                            dc.DrawRectangle(cameraRecordingsBrush, null, new Rect(recordingOffsetFromLineStartInPixel, OffsetYForDrawHighQualityRect, recordingDurationInPixel, RECORDING_HEIGHT));
                        }
                    });
                }
                catch (Exception)
                {
                    /*
                            This exception can happen because the cameraRecordingsToRender list could be updated
                            in another thread while that this thread still renders over it.
                            It will be redrawn in the next render anyway, so, we just ignore it.
                    */
                }
            }

            if (bufferedRecordingsToRender != null && bufferedRecordingsToRender.Count > 0)
            {
                try
                {
                    // render the buffered recordings
                    bufferedRecordingsToRender.ForEach(recording =>
                    {
                        // recording duration in pixel
                        var recordingDurationInPixel = (recording.StopTimeUTC.Ticks - recording.StartTimeUTC.Ticks) * ticksForOnePixelInverse;
                        // Buffered bars share the camera bars' y position and height; being drawn
                        // later, they paint over camera bars where both overlap.
                        if (recordingDurationInPixel > 0)
                        {
                            // recording offset from line starts in pixel
                            var recordingOffsetFromLineStartInPixel = RenderOffsetX + ((recording.StartTimeUTC.Ticks - StartUTCTimeOfTimeLine.Ticks) * ticksForOnePixelInverse);
                            dc.DrawRectangle(bufferedRecordingsBrush, null, new Rect(recordingOffsetFromLineStartInPixel, OffsetYForDrawHighQualityRect, recordingDurationInPixel, RECORDING_HEIGHT));
                        }
                    });
                }
                catch (Exception)
                {
                    /*
                            This exception can happen because the bufferedRecordingsToRender list could be updated
                            in another thread while that this thread still renders over it.
                            It will be redrawn in the next render anyway, so, we just ignore it.
                    */
                }
            }
            
            // Draw Alarms Pins
            if (alarmsDrawing != null)
            {
                // Alarms are read straight from AlarmsHistory on every render with no window
                // filter, positioned by SignaledTime with the same pixel mapping.
                AlarmsHistory?.ForEach(alarm =>
                                        {
                                            var alarmSignalOffsetFromLineStartInPixel = RenderOffsetX + ((alarm.SignaledTime.Ticks - StartUTCTimeOfTimeLine.Ticks) * ticksForOnePixelInverse);
                                            // Each badge is scaled to 0.9 and shifted horizontally
                                            // only; Pop restores the context, so later drawing is
                                            // unaffected.
                                            dc.PushTransform(new MatrixTransform(0.9, 0, 0, 0.9, alarmSignalOffsetFromLineStartInPixel - 5, 0)); // offset is half the scaling of the geometry drawing
                                            dc.DrawDrawing(alarmsDrawing);
                                            dc.Pop();
                                        });
            }

            // draw the tick bar
            for (var i = 0; i <= Maximum; i++)
            {
                // For i from 0 to Maximum: a tick more than one spacing left of 0, unless i+1 is a
                // multiple of TickInRange, is redrawn as a minor tick Maximum+1 spacings further
                // right. A tick more than one spacing past the right edge is redrawn Maximum+1
                // spacings left at main-tick height. Other ticks draw in place only when x is at
                // least 0.
                if (SparkTickFrequencySize * i + RenderOffsetX < (-1 * SparkTickFrequencySize) && (i + 1) % TickInRange != 0)
                    dc.DrawRectangle(pen.Brush, pen, new Rect(SparkTickFrequencySize * (Maximum + 1 + i) + RenderOffsetX, TickCenter, TICK_WIDTH, TickHeight));
                else if (SparkTickFrequencySize * i + RenderOffsetX >= ActualWidth + SparkTickFrequencySize && (i - 1) % TickInRange != 0)
                    dc.DrawRectangle(pen.Brush, pen, new Rect(SparkTickFrequencySize * (i - Maximum - 1) + RenderOffsetX, TickCenter - 3, TICK_WIDTH, MainTickHeight));
                else if (i % TickInRange == 0)
                {
                    // Every TickInRange-th tick is a main tick, wider and taller, with a time
                    // label.
                    if (SparkTickFrequencySize * i + RenderOffsetX >= 0)
                        dc.DrawRectangle(pen.Brush, pen, new Rect(SparkTickFrequencySize * i + RenderOffsetX, TickCenter - 3, MAIN_TICK_WIDTH, MainTickHeight));

                    //Draw date time text
                    var formattedTime = ConverterTickToLocalDateTime(i, StartUTCTimeOfTimeLine);
                    // The label is built even when its tick is left of 0 and then not drawn.
                    formattedText = new FormattedText(formattedTime, CultureInfo.GetCultureInfo(SelectedCulture) ,FlowDirection.LeftToRight, new Typeface("Segoe UI"), FontSize, pen.Brush);
                    if (SparkTickFrequencySize * i + RenderOffsetX >= 0)
                        dc.DrawText(formattedText, new Point(SparkTickFrequencySize * i - OffsetXForDrawTimeText + RenderOffsetX, TEXT_TOP));
                }
                else if (SparkTickFrequencySize * i + RenderOffsetX >= 0)
                    dc.DrawRectangle(pen.Brush, pen, new Rect(SparkTickFrequencySize * i + RenderOffsetX , TickCenter, TICK_WIDTH, TickHeight));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Turns a tick index into label text, using the window start plus index times tick
        /// spacing, shown in TimeZoneInfo with the TickBarShortTime format.
        /// </summary>
        protected string ConverterTickToLocalDateTime(int tick, DateTime startUTCTimeOfTimeLine)
        {
            // Example at zoom 3: a start of 10:05 and tick 5 with 60,000 ms spacing gives 10:10.
            startUTCTimeOfTimeLine = startUTCTimeOfTimeLine.AddMilliseconds(MillisecondsBetweenTwoTick*tick);            
            return startUTCTimeOfTimeLine.SpecifyTimeZone(TimeZoneInfo).ToString(Strings.TickBarShortTime);
        }

        /// <summary>
        /// Presets keep Maximum × MillisecondsBetweenTwoTick equal to TickBarTimeSpan. For example,
        /// zoom 0 has 24 × 10 s = 4 minutes and zoom 10 has 48 × 30 min = 24 hours.
        /// </summary>
        private void ApplyDefaultDimensions()
        {
            switch (ZoomLevel)
            {
                // Zoom 0: 6 ticks of 10 s per labelled group, so a main tick every minute, 4
                // groups across the width.
                case 0: // four minutes
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_FOUR_MINUTES;
                    Maximum = 24;
                    MillisecondsBetweenTwoTick = 10000;
                    TickbarHalfTimeSpan = new TimeSpan(0, 2, 0);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    // The recordings refilter threshold is three full spans, 12 minutes at this
                    // level.
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 1: // ten minutes
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TEN_MINUTES;
                    Maximum = 60;
                    MillisecondsBetweenTwoTick = 10000;
                    TickbarHalfTimeSpan = new TimeSpan(0, 5, 0);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 2: // twenty minutes
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TWENTY_MINUTES;
                    Maximum = 40;
                    MillisecondsBetweenTwoTick = 30000;
                    TickbarHalfTimeSpan = new TimeSpan(0, 10, 0);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 3: // one hour
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_ONE_HOUR;
                    Maximum = 60;
                    MillisecondsBetweenTwoTick = 60000;
                    TickbarHalfTimeSpan = new TimeSpan(0, 30, 0);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 4: // two hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TWO_HOURS;
                    Maximum = 60;
                    MillisecondsBetweenTwoTick = 120000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(1);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 5: // four hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_FOUR_HOURS;
                    Maximum = 48;
                    MillisecondsBetweenTwoTick = 300000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(2);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 6: // eight hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_EIGHT_HOURS;
                    Maximum = 48;
                    MillisecondsBetweenTwoTick = 600000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(4);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 7: // twelve hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TWELVE_HOURS;
                    Maximum = 48;
                    MillisecondsBetweenTwoTick = 900000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(6);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 8: // sixteen hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_SIXTEEN_HOURS;
                    Maximum = 32;
                    MillisecondsBetweenTwoTick = 1800000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(8);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 9: // twenty hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TWENTY_HOUR;
                    Maximum = 40;
                    MillisecondsBetweenTwoTick = 1800000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(10);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;

                case 10: // twenty four hours
                    TickInRange = NUMBER_TICK_IN_RANGE_FOR_TWENTYFOUR_HOUR;
                    Maximum = 48;
                    MillisecondsBetweenTwoTick = 1800000;
                    TickbarHalfTimeSpan = TimeSpan.FromHours(12);
                    TickBarTimeSpan = new TimeSpan(TickbarHalfTimeSpan.Ticks * 2);
                    tickbarTimeSpanForRecordingsRefreshTicks = TickBarTimeSpan.Ticks * 3;
                    break;
            }
        }

        /// <summary>
        /// Expects the untouched preset from ApplyDefaultDimensions; calling it again would thin
        /// further. It keeps both the number of labelled groups and their duration, and only drops
        /// ticks inside each group.
        /// </summary>
        private void SetTickBarPropertyForLowDimension()
        {
            // this condition only occur when the width of the window for teh tickbar changed and went under 700
            // at that point we must restructure the items on the tick bar, the MillisecondsBetweenTwoTick must change as well, since the timespan moved from tickinrange stay the same
            var oldMillisecondsTwoTick = MillisecondsBetweenTwoTick * TickInRange;
            // TickInRange 6 becomes 3, and 5 becomes 2. Zoom 0: Maximum 24 becomes 24 - 4×3 = 12,
            // still 4 groups.
            if (TickInRange != 4)
            {
                Maximum = Maximum - ((Maximum/TickInRange)*3);
                TickInRange = TickInRange - 3;
            }
            else
            {
                // TickInRange 4 becomes 2. Zoom 2: Maximum 40 becomes 40 - 10×2 = 20, still 10
                // groups.
                Maximum = Maximum - ((Maximum/TickInRange)*2);
                TickInRange = TickInRange - 2;
            }
            // Spreads the unchanged group duration over the fewer ticks. Zoom 0: 60,000 / 3 =
            // 20,000 ms per tick; zoom 3: 300,000 / 2 = 150,000 ms.
            MillisecondsBetweenTwoTick = oldMillisecondsTwoTick / TickInRange;
        }

        /// <summary>
        /// Calculate the properties which will enable the right rending of the tickbar, containing the time line timespan and the offset for rendering.
        /// </summary>
        private void CalculateRenderProperties()
        {
            // Waits until CalculateMilliseconds has measured a real width, because RenderOffsetX
            // depends on ticksForOnePixelInverse.
            if (CurrentUTCDateTime == DateTime.MinValue || MillisecondsForOnePixel == 0 || MillisecondsBetweenTwoThumbs == 0)
                return;

            //-----------------------Calculate the time line interval-----------------------
            var currentDateTime = new DateTime(CurrentUTCDateTime.Year, CurrentUTCDateTime.Month, CurrentUTCDateTime.Day, CurrentUTCDateTime.Hour, CurrentUTCDateTime.Minute, 0);

            // we check for current time at multiple of settings interval with exact second/millisecond
            while ((currentDateTime.Hour * 60 * 60 + currentDateTime.Minute * 60) % (TickInRange * MillisecondsBetweenTwoTick / 1000.0) != 0)
            {
                // Steps back a minute at a time until the time of day in seconds is a multiple of
                // one main-tick group. At zoom 3, a group is 5 × 60 s = 300 s, so 10:37 becomes
                // 10:35. Midnight always qualifies, which bounds the loop.
                currentDateTime = currentDateTime.AddMinutes(-1);
            }

            // At zoom 3, the 10:35 boundary minus 30 minutes gives a start of 10:05; the fields'
            // Kind is forced to Utc.
            StartUTCTimeOfTimeLine =
                DateTime.SpecifyKind(currentDateTime.AddMilliseconds(-TickbarHalfTimeSpan.TotalMilliseconds), DateTimeKind.Utc);
            // The extra group covers the right edge after the leftward shift of up to one group.
            // Zoom 3: 10:05 + 60 min + 5 min = 11:10.
            EndUTCTimeOfTimeLine = DateTime.SpecifyKind(StartUTCTimeOfTimeLine.AddMilliseconds((TickBarTimeSpan.Ticks / 10000.0) + (MillisecondsBetweenTwoTick * TickInRange)),
                DateTimeKind.Utc);

            // Example at 3 s per pixel: current time 10:37:30 is 150 s past 10:35, so the offset
            // is -50 px. This keeps the current time at exactly half the width.
            RenderOffsetX = (-1) * ((CurrentUTCDateTime.Ticks - currentDateTime.Ticks)*ticksForOnePixelInverse);
        }

        /// <summary>
        /// Example at zoom 0 and width 960: a 4-minute span is 2,400,000,000 ticks, giving
        /// 2,500,000 ticks (250 ms) per pixel. That yields a 25 ms redraw threshold, 2,500 ms
        /// between thumbs and a 40 px tick spacing.
        /// </summary>
        private void CalculateMilliseconds()
        {
            // A zero width gives a zero spacing and keeps the previous rates unchanged.
            SparkTickFrequencySize = ActualWidth / Maximum;
            if (SparkTickFrequencySize == 0)
                return;

            // apply smoothing to get the same time span difference on each turn
            ticksForOnePixel = (long)Math.Round(TickBarTimeSpan.Ticks / ActualWidth, 1);
            
            // calculate the number of ticks per pixel
            if (ticksForOnePixel != 0)
                ticksForOnePixelInverse = 1 / (double)ticksForOnePixel;
            else
                ticksForOnePixelInverse = 1;
            // Per-pixel ticks are rounded to one decimal and then truncated by the cast; the
            // redraw threshold is a tenth of a pixel.
            ticksForOnePixelForCurrentUtcTimeRenderingInterval = (long)Math.Round(ticksForOnePixel/10.0, 1);

            // aggregate for exposure 
            MillisecondsForOnePixel = Math.Round(ticksForOnePixel / 10000.0, 1);
            // A thumb spans ten pixels' worth of time.
            MillisecondsBetweenTwoThumbs = (uint)(MillisecondsForOnePixel * NUMBER_PIXEL_FOR_ONE_THUMB);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Dimensions were already applied in OnInitialized; this adds the now-known width and
        /// draws for the first time.
        /// </summary>
        private void SparkTickBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                CalculateMilliseconds();
                CalculateRenderProperties();
                CalculateNewCameraRecordingsToRender();
                CalculateNewBufferedRecordingsToRender();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Width is unchanged by visibility, so only the window and recordings are refreshed from
        /// updates skipped while hidden.
        /// </summary>
        private void SparkTickBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                CalculateRenderProperties();
                CalculateNewCameraRecordingsToRender();
                CalculateNewBufferedRecordingsToRender();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Any add, remove or reset in the alarm history redraws, because OnRender reads the
        /// collection directly.
        /// </summary>
        private void AlarmsHistory_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsVisible)
                InvalidateVisual();
        }

        #endregion

        #region INotifyPropertyChangedMethods

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local avoids a null call if the last handler unsubscribes between the
            // check and the invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
