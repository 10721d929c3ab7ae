using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Spark.UserControls.Controls
{
    /// <summary>
    /// Selects a range [LowerValue, UpperValue] between Minimum and Maximum with three thumbs laid
    /// along its width: the lower thumb ends where LowerValue falls, the upper thumb starts where
    /// UpperValue falls and the central thumb spans the range between them. Dragging the lower or
    /// upper thumb moves one end (never past the other end nor out of [Minimum, Maximum]); dragging
    /// the central thumb moves the whole range keeping its length. Values outside [Minimum, Maximum]
    /// are kept as set and only their thumbs are drawn at the nearest edge.
    /// </summary>
    public class RangeSlider : FrameworkElement
    {
        private const double THUMB_WIDTH = 8;

        private readonly VisualCollection children;
        private readonly Thumb lowerThumb;
        private readonly Thumb centralThumb;
        private readonly Thumb upperThumb;

        #region DependencyProperties

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion

        public RangeSlider()
        {
            this.lowerThumb = new Thumb();
            this.centralThumb = new Thumb { Opacity = 0.5 };
            this.upperThumb = new Thumb();

            this.lowerThumb.DragDelta += this.LowerThumb_DragDelta;
            this.centralThumb.DragDelta += this.CentralThumb_DragDelta;
            this.upperThumb.DragDelta += this.UpperThumb_DragDelta;

            // the central thumb goes first so that the end thumbs stay on top of it
            this.children = new VisualCollection(this) { this.centralThumb, this.lowerThumb, this.upperThumb };
        }

        #region PublicProperties

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        public bool IsLowerThumbDragging
        {
            get { return this.lowerThumb.IsDragging; }
        }

        public bool IsUpperThumbDragging
        {
            get { return this.upperThumb.IsDragging; }
        }

        public bool IsCentralThumbDragging
        {
            get { return this.centralThumb.IsDragging; }
        }

        public Visibility LowerThumbVisibility
        {
            get { return this.lowerThumb.Visibility; }
            set { this.lowerThumb.Visibility = value; }
        }

        public Visibility UpperThumbVisibility
        {
            get { return this.upperThumb.Visibility; }
            set { this.upperThumb.Visibility = value; }
        }

        #endregion

        #region NonPublicMethods

        /// <summary>
        /// Value span covered by one pixel of the track (the whole width); 0 when there is no span
        /// or no width yet.
        /// </summary>
        private double ValueForOnePixel()
        {
            var span = this.Maximum - this.Minimum;
            return (span > 0 && this.ActualWidth > 0) ? span / this.ActualWidth : 0;
        }

        private double ValueToPixel(double value, double width)
        {
            var span = this.Maximum - this.Minimum;
            if (span <= 0)
                return 0;
            var pixel = (value - this.Minimum) * width / span;
            return Math.Max(0, Math.Min(width, pixel));
        }

        private void LowerThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var lower = this.LowerValue + e.HorizontalChange * this.ValueForOnePixel();
            this.LowerValue = Math.Max(this.Minimum, Math.Min(Math.Min(this.UpperValue, this.Maximum), lower));
        }

        private void UpperThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var upper = this.UpperValue + e.HorizontalChange * this.ValueForOnePixel();
            this.UpperValue = Math.Min(this.Maximum, Math.Max(Math.Max(this.LowerValue, this.Minimum), upper));
        }

        private void CentralThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var delta = e.HorizontalChange * this.ValueForOnePixel();
            // the range keeps its length: the move stops where one end reaches Minimum or Maximum
            if (delta < 0)
                delta = Math.Max(delta, Math.Min(0, this.Minimum - this.LowerValue));
            else
                delta = Math.Min(delta, Math.Max(0, this.Maximum - this.UpperValue));
            if (delta == 0)
                return;
            this.LowerValue += delta;
            this.UpperValue += delta;
        }

        protected override int VisualChildrenCount
        {
            get { return this.children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.children[index];
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var height = 0.0;
            foreach (Thumb thumb in this.children)
            {
                thumb.Measure(new Size(THUMB_WIDTH, availableSize.Height));
                height = Math.Max(height, thumb.DesiredSize.Height);
            }
            return new Size(2 * THUMB_WIDTH, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var lower = this.ValueToPixel(this.LowerValue, finalSize.Width);
            var upper = Math.Max(lower, this.ValueToPixel(this.UpperValue, finalSize.Width));

            this.lowerThumb.Arrange(new Rect(lower - THUMB_WIDTH, 0, THUMB_WIDTH, finalSize.Height));
            this.centralThumb.Arrange(new Rect(lower, 0, upper - lower, finalSize.Height));
            this.upperThumb.Arrange(new Rect(upper, 0, THUMB_WIDTH, finalSize.Height));
            return finalSize;
        }

        #endregion
    }
}
