using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Spark.UserControls.Presentation.Tools
{
    /// <summary>
    /// One adorner hosting several elements over the adorned element: each child is measured to its own size and
    /// placed by its alignment inside the adorned element, moved by the offsets set for it.
    /// </summary>
    public class FrameworkElementMultiChildAdorner : Adorner
    {
        private readonly VisualCollection visuals;
        private readonly IList<FrameworkElement> children;
        private readonly Dictionary<FrameworkElement, Vector> offsets = new Dictionary<FrameworkElement, Vector>();

        public FrameworkElementMultiChildAdorner(IList<FrameworkElement> children, UIElement adornedElement)
            : base(adornedElement)
        {
            this.children = children;
            this.visuals = new VisualCollection(this);
            foreach (var child in children)
            {
                this.visuals.Add(child);
            }
        }

        /// <summary>Moves <paramref name="child"/> horizontally by <paramref name="offset"/>.</summary>
        public void OffsetX(FrameworkElement child, double offset)
        {
            Vector current;
            this.offsets.TryGetValue(child, out current);
            this.offsets[child] = new Vector(offset, current.Y);
            InvalidateArrange();
        }

        /// <summary>Moves <paramref name="child"/> vertically by <paramref name="offset"/>.</summary>
        public void OffsetY(FrameworkElement child, double offset)
        {
            Vector current;
            this.offsets.TryGetValue(child, out current);
            this.offsets[child] = new Vector(current.X, offset);
            InvalidateArrange();
        }

        protected override int VisualChildrenCount
        {
            get { return this.visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visuals[index];
        }

        protected override Size MeasureOverride(Size constraint)
        {
            foreach (var child in this.children)
            {
                child.Measure(constraint);
            }
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var child in this.children)
            {
                var size = child.DesiredSize;
                double x = 0, y = 0;
                switch (child.HorizontalAlignment)
                {
                    case HorizontalAlignment.Right: x = finalSize.Width - size.Width; break;
                    case HorizontalAlignment.Center: x = (finalSize.Width - size.Width) / 2; break;
                }
                switch (child.VerticalAlignment)
                {
                    case VerticalAlignment.Bottom: y = finalSize.Height - size.Height; break;
                    case VerticalAlignment.Center: y = (finalSize.Height - size.Height) / 2; break;
                }
                Vector offset;
                this.offsets.TryGetValue(child, out offset);
                child.Arrange(new Rect(new Point(x + offset.X, y + offset.Y), size));
            }
            return finalSize;
        }
    }
}
