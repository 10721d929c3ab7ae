/*
 * Lets a selected, top-level map shape be dragged across its enclosing Canvas by moving a
 * TranslateTransform that serves as the element's RenderTransform. Left-button down records the
 * pointer position relative to the main window and captures the mouse. Each move while captured
 * converts the pointer delta into canvas units, clamps the offset to keep the shape's points
 * inside the canvas, and writes it to the transform and to the view model. Left-button up releases
 * capture and stores the offset, so the next drag continues from there. Dropping a map layer onto
 * a layer reference links it while the parent layer is in setup mode.
 */
using Spark.UserControls.Presentation.VideoMaps.Models;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Spark.Localization;
using System.Windows.Interactivity;

namespace Spark.UserControls.Presentation.VideoMaps.Behaviors
{
    public class ShapeDragBehavior: Behavior<UIElement>
    {
        /// <summary>
        /// One transform instance per behavior; it carries the accumulated drag offset and is read
        /// back on mouse up.
        /// </summary>
        private TranslateTransform transform = new TranslateTransform();

        private Point mouseStartPosition;
        private Point StartPosition;
        private Canvas parentCanvas;
        private Window parentWindow;

      
        protected override void OnAttached()
        {
            parentWindow = Application.Current.MainWindow;
            AssociatedObject.RenderTransform = transform;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.Drop += AssociatedObject_Drop;
            // Found once on attach by walking up the visual tree; if there is no Canvas ancestor
            // it stays null, and OnMouseMove stops before moving anything.
            this.parentCanvas = GetCanvas(this.AssociatedObject as FrameworkElement) as Canvas;
            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_OnMouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp += AssociatedObject_OnMouseLeftButtonUp;
            this.AssociatedObject.MouseMove += AssociatedObject_OnMouseMove;
        }

        private void AssociatedObject_OnMouseMove(object sender, MouseEventArgs e)
        {
            var item = e.Source as FrameworkElement;

            if (item != null)
            {
                // Only top-level selectable items, those with no parent object, get the hand
                // cursor or can be dragged.
                if (!(item.DataContext is MapItemSelectableDesignerBaseViewModel)) return;
                if ((item.DataContext as MapItemSelectableDesignerBaseViewModel).ParentObjectViewModel != null) return;
                item.Cursor = System.Windows.Input.Cursors.Hand;
                if (AssociatedObject.IsMouseCaptured && item.DataContext is MapShapeDesignerItemViewModel &&
                    (item.DataContext as MapShapeDesignerItemViewModel).IsSelectable)
                {
                    var mapDesignerItem = item.DataContext as MapShapeDesignerItemViewModel;

                    // Pointer movement since the press, divided by the layer's canvas scale so
                    // that screen pixels become canvas units; for example, a 40 px move at
                    // CanvasScaleX 2 shifts the shape by 20.
                    var deltaPosition = e.GetPosition(this.parentWindow) - this.mouseStartPosition;
                    deltaPosition.X /= (mapDesignerItem.ParentLayerViewModel as MapLayerViewModel).CanvasScaleX;
                    deltaPosition.Y /= (mapDesignerItem.ParentLayerViewModel as MapLayerViewModel).CanvasScaleY;
                    if (this.parentCanvas == null) return;
                    var minX = mapDesignerItem.Points.Min(point => point.X);
                    var maxX = mapDesignerItem.Points.Max(point => point.X);

                    // Accepts the new X offset only if the leftmost point stays at or right of 0
                    // and the rightmost point stays at or left of ActualWidth - 10; otherwise it
                    // snaps to the violated edge. For example, minX 5, StartPosition.X 0 and delta
                    // -20 give -15 < 0, so transform.X becomes -5 and the leftmost point sits at
                    // 0.
                    if (minX + this.StartPosition.X + deltaPosition.X >= 0 && maxX + this.StartPosition.X + deltaPosition.X <= this.parentCanvas.ActualWidth - 10)
                    {
                        this.transform.X = this.StartPosition.X + deltaPosition.X;
                    }
                    else
                    {
                        if (minX + this.StartPosition.X + deltaPosition.X < 0)
                        {
                            this.transform.X = -minX;
                        }
                        else
                        {
                            if (maxX + StartPosition.X + deltaPosition.X > this.parentCanvas.ActualWidth - 10)
                            {
                                this.transform.X = this.parentCanvas.ActualWidth - 10 - maxX;
                            }
                        }
                    }

                    // Here minY holds the largest point Y and maxY the smallest; the checks below
                    // keep the smallest plus the offset at least 0 and the largest plus the offset
                    // at most ActualHeight - 10, mirroring the X clamp.
                    var minY = mapDesignerItem.Points.Max(point => point.Y);
                    var maxY = mapDesignerItem.Points.Min(point => point.Y);

                    if (maxY + this.StartPosition.Y + deltaPosition.Y >= 0 && minY + this.StartPosition.Y + deltaPosition.Y <= this.parentCanvas.ActualHeight - 10)
                    {
                        this.transform.Y = this.StartPosition.Y + deltaPosition.Y;
                    }
                    else
                    {
                        if (maxY + this.StartPosition.Y + deltaPosition.Y < 0)
                        {
                            this.transform.Y = -maxY;
                        }
                        else if (minY + this.StartPosition.Y + deltaPosition.Y > this.parentCanvas.ActualHeight - 10)
                        {
                            this.transform.Y = this.parentCanvas.ActualHeight - 10 - minY;
                        }
                    }
                    // The clamped offset goes into the view model on every move, not only at
                    // release.
                    mapDesignerItem.LeftPoints = this.transform.X;
                    mapDesignerItem.TopPoints = this.transform.Y;



                    e.Handled = true;
                }
            }
        }

        private void AssociatedObject_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = e.Source as FrameworkElement;
            if (item != null)
            {

                var shape = item.DataContext as MapItemSelectableDesignerBaseViewModel;
                if(shape == null || !shape.IsSelected || shape.ParentObjectViewModel != null) return;
                this.mouseStartPosition = e.GetPosition(this.parentWindow);

                // Capture keeps MouseMove arriving even after the pointer leaves the element, and
                // OnMouseMove drags only while capture is held.
                AssociatedObject.CaptureMouse();
                e.Handled = true;
            }
        }

        private void AssociatedObject_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = e.Source as FrameworkElement;
            if (item != null)
            {

                var shape = item.DataContext as MapItemSelectableDesignerBaseViewModel;
                if(shape == null || !shape.IsSelected || shape.ParentObjectViewModel != null) return;
                AssociatedObject.ReleaseMouseCapture();
                var layerReference = item.DataContext as MapLayerReferenceDesignerItemViewModel;
                if (layerReference != null)
                {
                    // A layer reference dragged past the left or top edge grows by the overshoot:
                    // for example, canvas Width 800 and transform.X -50 give a Width of 850.
                    if (transform.X < 0)
                    {
                        layerReference.Width = parentCanvas.Width - transform.X;
                    }
                    if (transform.Y < 0)
                    {
                        layerReference.Height = parentCanvas.Height - transform.Y;
                    }
                }
                // Saving the offset here lets the next drag start from the current position
                // instead of jumping back to the previous one.
                StartPosition.X = this.transform.X;
                StartPosition.Y = this.transform.Y;
                e.Handled = true;

            }
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            var mapDesignerItem = (e.Source as FrameworkElement)?.DataContext as MapLayerReferenceDesignerItemViewModel;

         if (mapDesignerItem != null)
            {
                // Reads the payload stored under the "MapLayer" format; anything that is not an
                // IMapLayer is ignored.
                var data = e.Data.GetData("MapLayer");

                if (data is Client.Sdk.IMapLayer)
                {
                    // The link is set only while the parent layer is in setup mode; a missing
                    // parent layer compares as null and skips the assignment.
                    if ((mapDesignerItem.ParentLayerViewModel as MapLayerViewModel)?.SetupMode == true)
                    {
                        mapDesignerItem.LinkedMapLayer = (data as Client.Sdk.IMapLayer).Uid;
                    }

                }
            }
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
         
        }

        /// <summary>
        /// Recurses through visual parents until it reaches a Canvas, and returns null at the top
        /// of the tree.
        /// </summary>
        private static DependencyObject GetCanvas(FrameworkElement element)
        {
            var parent = VisualTreeHelper.GetParent(element);

            if (parent == null)
            {
                return null;
            }
            if (parent is Canvas)
            {
                return parent;
            }
            return GetCanvas(parent as FrameworkElement);
        }

        protected override void OnDetaching()
        {
            // Removes each handler added in OnAttached, so the element no longer holds references
            // to this behavior.
            base.OnDetaching();
            this.AssociatedObject.DragOver -= AssociatedObject_DragOver;
            this.AssociatedObject.Drop -= AssociatedObject_Drop;
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_OnMouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp -= AssociatedObject_OnMouseLeftButtonUp;
            this.AssociatedObject.MouseMove -= AssociatedObject_OnMouseMove;
        }
    }


}
