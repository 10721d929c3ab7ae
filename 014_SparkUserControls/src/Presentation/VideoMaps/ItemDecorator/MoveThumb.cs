/*
 * Lets the user drag a map item around its parent Canvas while keeping it inside the canvas edges.
 * The thumb's DataContext is the item's ContentPresenter. DragStarted finds that presenter and its
 * canvas and keeps them in fields that DragDelta later reads. Field-of-view items get their
 * movement limits at drag start. Other items are limited against the live canvas size on every
 * step. Shape items are never moved directly. When a point that belongs to a shape moves, the
 * shape redraws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Presentation.VideoMaps.ItemDecorator
{
    public class MoveThumb : Thumb
    {
        private ContentPresenter designerItem;
        private Canvas parentCanvas;
        /// <summary>
        /// These limits are set only in DragStarted and only for field-of-view items. DragDelta
        /// reads them only for those items.
        /// </summary>
        private double minX;
        private double minY;
        private double maxX;
        private double maxY;

        public MoveThumb()
        {
            DragDelta += MoveThumb_DragDelta;
            DragStarted += MoveThumb_DragStarted;
            MouseMove += MoveThumb_MouseMove;
        }

        private void MoveThumb_MouseMove(object sender, MouseEventArgs e)
        {
            // Marks bubbling MouseMove as handled, so ancestor handlers that ignore handled events
            // do not react while the thumb is under the pointer.
            e.Handled = true;
        }

        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = DataContext as ContentPresenter;
            if (designerItem != null)
            {
                parentCanvas = VisualTreeHelper.GetParent(designerItem) as Canvas;
            }

            MapDeviceFOVDesignerItemViewModel fovItem = designerItem != null ? designerItem.DataContext as MapDeviceFOVDesignerItemViewModel : null;
            if (fovItem != null && !fovItem.IsExpiredRelatedResource)
            {
                minX = 0d;
                minY = 0d;
                // The upper limit is the canvas size minus the item size. For example, an 800-wide
                // canvas and a 100-wide item give a maxX of 700.
                maxX = parentCanvas != null ? parentCanvas.ActualWidth - designerItem.ActualWidth : double.PositiveInfinity;
                maxY = parentCanvas != null ? parentCanvas.ActualHeight - designerItem.ActualHeight : double.PositiveInfinity;
            }

            e.Handled = true;
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Shape items are skipped here. They change only when their points move (see the end
            // of this method).
            if (designerItem != null && !(designerItem.DataContext is MapShapeDesignerItemViewModel))
            {
                Point dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
                // The thumb's delta is reported in the item's rotated frame. Passing it through
                // the item's RotateTransform turns it into canvas movement, so a rotated item
                // follows the pointer.
                RotateTransform rotateTransform = designerItem.RenderTransform as RotateTransform;
                if (rotateTransform != null)
                {
                    dragDelta = rotateTransform.Transform(dragDelta);
                }

                double left = Canvas.GetLeft(designerItem) + dragDelta.X;
                double top = Canvas.GetTop(designerItem) + dragDelta.Y;

                if (designerItem.DataContext is MapDeviceFOVDesignerItemViewModel && !(designerItem.DataContext as MapDeviceFOVDesignerItemViewModel).IsExpiredRelatedResource)
                {
                    // This uses the bounds stored at drag start. With maxX 700, a computed left of
                    // 750 becomes 700, and a left of -20 becomes 0.
                    if (left < minX)
                    {
                        left = minX;
                    }
                    else if (left > maxX)
                    {
                        left = maxX;
                    }

                    if (top < minY)
                    {
                        top = minY;
                    }
                    else if (top > maxY)
                    {
                        top = maxY;
                    }

                    Canvas.SetLeft(designerItem, left);
                    Canvas.SetTop(designerItem, top);
                }
                else
                {
                    // Items that are not field-of-view items are clamped at 0 first. The far edges
                    // are clamped only when the parent canvas was found.
                    if (left < 0d)
                    {
                        left = 0d;
                    }

                    if (top < 0d)
                    {
                        top = 0d;
                    }

                    if (parentCanvas != null)
                    {
                        if (left > parentCanvas.ActualWidth - designerItem.ActualWidth)
                        {
                            left = parentCanvas.ActualWidth - designerItem.ActualWidth;
                        }

                        if (top > parentCanvas.ActualHeight - designerItem.ActualHeight)
                        {
                            top = parentCanvas.ActualHeight - designerItem.ActualHeight;
                        }
                    }

                    Canvas.SetLeft(designerItem, left);
                    Canvas.SetTop(designerItem, top);

                    // A point that belongs to a shape asks the shape to rebuild its geometry, so
                    // the outline follows the dragged point.
                    if (designerItem.DataContext is MapPointDesignerItemViewModel)
                    {
                        MapPointDesignerItemViewModel point = designerItem.DataContext as MapPointDesignerItemViewModel;
                        if (point.ParentObjectViewModel is MapShapeDesignerItemViewModel)
                        {
                            ((MapShapeDesignerItemViewModel)point.ParentObjectViewModel).RefreshShape();
                        }
                    }
                }
            }

            e.Handled = true;
        }
    }
}
