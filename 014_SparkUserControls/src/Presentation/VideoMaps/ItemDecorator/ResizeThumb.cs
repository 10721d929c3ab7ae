/*
 * Resizes a map item by dragging one of the thumbs placed on its edges or corners. The thumb's own
 * VerticalAlignment and HorizontalAlignment choose which edge moves. DragStarted stores the item's
 * ContentPresenter, its parent Canvas, its rotation angle and its transform origin. DragDelta uses
 * these to work out the new size and position, and it moves the item only when the result stays
 * inside the canvas. The view model's IsResizing flag is true from DragStarted until
 * DragCompleted. Resizing works only while the owning layer is in setup mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Presentation.VideoMaps.ItemDecorator
{
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Stored in radians, converted from the RotateTransform's degrees at drag start. It is 0
        /// when the item has no RotateTransform.
        /// </summary>
        private double angle;
        /// <summary>
        /// This is a fraction of the item size, for example (0.5, 0.5) for the centre. The edge
        /// formulas use it to offset the position so the rotation pivot stays consistent as the
        /// size changes.
        /// </summary>
        private Point transformOrigin;
        private ContentPresenter designerItem;
        private Canvas designerCanvas;

        public ResizeThumb()
        {
            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
            DragCompleted += ResizeThumb_DragCompleted;
            MouseMove += ResizeThumb_MouseMove;
        }

        private void ResizeThumb_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            designerItem = DataContext as ContentPresenter;
            // IsResizing stays true until DragCompleted resets it.
            if (designerItem?.DataContext is MapItemSelectableDesignerBaseViewModel)
            {
                ((MapItemSelectableDesignerBaseViewModel)designerItem.DataContext).IsResizing = true;
            }

            if (designerItem != null)
            {
                designerCanvas = VisualTreeHelper.GetParent(designerItem) as Canvas;
                transformOrigin = designerItem.RenderTransformOrigin;
                RotateTransform rotateTransform = designerItem.RenderTransform as RotateTransform;
                if (rotateTransform != null)
                {
                    angle = rotateTransform.Angle * Math.PI / 180d;
                }
                else
                {
                    angle = 0d;
                }
            }

            e.Handled = true;
        }

        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            designerItem = DataContext as ContentPresenter;
            if (designerItem?.DataContext is MapItemSelectableDesignerBaseViewModel)
            {
                ((MapItemSelectableDesignerBaseViewModel)designerItem.DataContext).IsResizing = false;
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // This uses a fresh lookup rather than the stored field. It returns early when the
            // item is not a selectable map item or its layer is not in setup mode.
            MapItemSelectableDesignerBaseViewModel item = (DataContext as ContentPresenter)?.DataContext as MapItemSelectableDesignerBaseViewModel;
            if (item == null)
            {
                return;
            }

            if (!((item.ParentLayerViewModel as AbstractDockableViewModel)?.SetupMode ?? false))
            {
                return;
            }

            if (designerItem.DataContext is MapItemRoteableDesignerViewModel)
            {
                // This is the rotation pivot in canvas coordinates. For example, a 100x60 item
                // with origin (0.5, 0.5) maps local (50, 30) into the canvas. The pivot is written
                // to the view model on every step.
                Point center = designerItem.TranslatePoint(new Point(designerItem.Width * designerItem.RenderTransformOrigin.X, designerItem.Height * designerItem.RenderTransformOrigin.Y), designerCanvas);
                ((MapItemRoteableDesignerViewModel)designerItem.DataContext).CenterX = center.X;
                ((MapItemRoteableDesignerViewModel)designerItem.DataContext).CenterY = center.Y;
            }

            if (designerItem != null)
            {
                double deltaVertical = 0d;
                double deltaHorizontal = 0d;
                // These are the half-width and half-height of the rotated item's extent. At 0°
                // they are W/2 and H/2. At 90° they swap to H/2 and W/2. They shrink the allowed
                // range for the item's left and top.
                double halfExtentX = Math.Max(Math.Abs(Math.Sin(angle) * (designerItem.Height / 2d)), Math.Abs(Math.Cos(angle) * (designerItem.Width / 2d)));
                double maxLeft = designerCanvas.Width - halfExtentX;
                double halfExtentY = Math.Max(Math.Abs(Math.Cos(angle) * (designerItem.Height / 2d)), Math.Abs(Math.Sin(angle) * (designerItem.Width / 2d)));
                double maxTop = designerCanvas.Height - halfExtentY;
                double left = Canvas.GetLeft(designerItem);
                double top = Canvas.GetTop(designerItem);
                double newLeft = left;
                double newTop = top;

                // A positive delta shrinks the item. Both edges are capped by the actual size
                // minus MinHeight or MinWidth, so the item cannot shrink below its minimum.
                switch (VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        deltaVertical = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        // With no rotation, newLeft stays at left and newTop becomes top plus the
                        // delta, so the top edge tracks the pointer while the bottom stays fixed.
                        newLeft = left + deltaVertical * Math.Sin(-angle) - transformOrigin.Y * deltaVertical * Math.Sin(-angle);
                        newTop = top + deltaVertical * Math.Cos(-angle) + transformOrigin.Y * deltaVertical * (1d - Math.Cos(-angle));
                        break;
                    case VerticalAlignment.Bottom:
                        // The change is negated, so dragging down gives a negative delta and the
                        // item grows. Growth is capped at the canvas bottom. For example, with a
                        // 600-high canvas, top 400 and height 150, the bottom is at 550. Dragging
                        // down 80 gives -80, which is limited to -50, and the new height is 200.
                        deltaVertical = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        double bottom = top + designerItem.Height;
                        if (bottom <= designerCanvas.Height || deltaVertical > 0d)
                        {
                            if (-deltaVertical > designerCanvas.Height - bottom)
                            {
                                deltaVertical = -(designerCanvas.Height - bottom);
                            }
                        }
                        else
                        {
                            // When the bottom edge already lies past the canvas, it may shrink but
                            // not grow further.
                            deltaVertical = 0d;
                        }

                        newLeft = left - deltaVertical * transformOrigin.Y * Math.Sin(-angle);
                        newTop = top + transformOrigin.Y * deltaVertical * (1d - Math.Cos(-angle));
                        if (designerItem.Height <= deltaVertical)
                        {
                            deltaVertical = 0d;
                        }
                        break;
                }

                switch (HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        deltaHorizontal = Math.Min(e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                        // Growth to the left is limited by the current left offset. For example,
                        // with left at 30, a drag of -20 is allowed and moves left to 10 while
                        // adding 20 to the width. When the item already lies left of 0, it may
                        // only shrink.
                        if (left >= 0d || deltaHorizontal > 0d)
                        {
                            if (-deltaHorizontal * Math.Cos(angle) > left)
                            {
                                deltaHorizontal = -left;
                            }
                        }
                        else
                        {
                            deltaHorizontal = 0d;
                        }

                        newLeft = left + deltaHorizontal * Math.Cos(angle) + transformOrigin.X * deltaHorizontal * (1d - Math.Cos(angle));
                        newTop = top + deltaHorizontal * Math.Sin(angle) - transformOrigin.X * deltaHorizontal * Math.Sin(angle);
                        break;
                    case HorizontalAlignment.Right:
                        // Device items never resize from the right edge, so deltaHorizontal stays
                        // 0 for them.
                        if (!(designerItem.DataContext is MapDeviceBaseDesignerItemViewModel))
                        {
                            deltaHorizontal = Math.Min(-e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                            if (designerItem.Width <= deltaHorizontal)
                            {
                                deltaHorizontal = 0d;
                            }

                            newLeft = left + deltaHorizontal * transformOrigin.X * (1d - Math.Cos(angle));
                            newTop = top - transformOrigin.X * deltaHorizontal * Math.Sin(angle);
                        }
                        break;
                }

                // The whole step is applied only when the new position lies strictly inside the
                // canvas range. Otherwise nothing changes: not the position, not the size, not the
                // view model.
                if (newLeft > 0d && newLeft < maxLeft && newTop > 0d && newTop < maxTop)
                {
                    Canvas.SetLeft(designerItem, newLeft);
                    Canvas.SetTop(designerItem, newTop);
                    // A shrink at least as large as the current width or height is skipped, which
                    // keeps both dimensions positive.
                    if (deltaHorizontal < designerItem.Width)
                    {
                        designerItem.Width -= deltaHorizontal;
                    }

                    if (deltaVertical < designerItem.Height)
                    {
                        designerItem.Height -= deltaVertical;
                    }

                    // The edge that was dragged and the final size are copied to the view model.
                    item.HorizontalAlignment = HorizontalAlignment;
                    item.VerticalAlignment = VerticalAlignment;
                    item.Width = designerItem.Width;
                    item.Height = designerItem.Height;
                }
            }

            e.Handled = true;
        }
    }
}
