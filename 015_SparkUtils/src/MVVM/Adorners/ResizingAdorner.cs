/*
 * Puts four corner thumbs over a FrameworkElement; dragging a thumb changes the element's Width
 * and Height (and, for the left and top thumbs, moves it through its Canvas position) so that the
 * opposite corner stays where it is. The size never goes below the thumb size.
 */
namespace Spark.Utils.MVVM.Adorners
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    public class ResizingAdorner : Adorner
    {
        private const double ThumbSize = 10;

        private readonly VisualCollection visualChildren;
        private readonly Thumb topLeft;
        private readonly Thumb topRight;
        private readonly Thumb bottomLeft;
        private readonly Thumb bottomRight;

        public ResizingAdorner(FrameworkElement adornedElement)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);

            topLeft = BuildCorner(Cursors.SizeNWSE, (element, e) => Resize(element, -e.HorizontalChange, -e.VerticalChange, true, true));
            topRight = BuildCorner(Cursors.SizeNESW, (element, e) => Resize(element, e.HorizontalChange, -e.VerticalChange, false, true));
            bottomLeft = BuildCorner(Cursors.SizeNESW, (element, e) => Resize(element, -e.HorizontalChange, e.VerticalChange, true, false));
            bottomRight = BuildCorner(Cursors.SizeNWSE, (element, e) => Resize(element, e.HorizontalChange, e.VerticalChange, false, false));
        }

        protected override int VisualChildrenCount
        {
            get { return visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var width = AdornedElement.RenderSize.Width;
            var height = AdornedElement.RenderSize.Height;
            var half = ThumbSize / 2;

            topLeft.Arrange(new Rect(-half, -half, ThumbSize, ThumbSize));
            topRight.Arrange(new Rect(width - half, -half, ThumbSize, ThumbSize));
            bottomLeft.Arrange(new Rect(-half, height - half, ThumbSize, ThumbSize));
            bottomRight.Arrange(new Rect(width - half, height - half, ThumbSize, ThumbSize));

            return finalSize;
        }

        private Thumb BuildCorner(Cursor cursor, Action<FrameworkElement, DragDeltaEventArgs> onDrag)
        {
            var thumb = new Thumb
            {
                Cursor = cursor,
                Width = ThumbSize,
                Height = ThumbSize,
                Opacity = 0.6,
                Background = Brushes.White,
                BorderBrush = Brushes.Black
            };

            thumb.DragDelta += (s, e) =>
            {
                var element = AdornedElement as FrameworkElement;
                if (element != null)
                {
                    onDrag(element, e);
                }
            };

            visualChildren.Add(thumb);
            return thumb;
        }

        private static void Resize(FrameworkElement element, double deltaWidth, double deltaHeight, bool movesLeft, bool movesTop)
        {
            var width = double.IsNaN(element.Width) ? element.ActualWidth : element.Width;
            var height = double.IsNaN(element.Height) ? element.ActualHeight : element.Height;

            var newWidth = Math.Max(width + deltaWidth, ThumbSize);
            var newHeight = Math.Max(height + deltaHeight, ThumbSize);

            if (movesLeft)
            {
                var left = Canvas.GetLeft(element);
                if (!double.IsNaN(left))
                    Canvas.SetLeft(element, left - (newWidth - width));
            }

            if (movesTop)
            {
                var top = Canvas.GetTop(element);
                if (!double.IsNaN(top))
                    Canvas.SetTop(element, top - (newHeight - height));
            }

            element.Width = newWidth;
            element.Height = newHeight;
        }
    }
}
