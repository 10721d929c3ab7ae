using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Presentation.VideoMaps.Helpers
{
    /// <summary>
    /// The selection rectangle dragged on the map canvas: it follows the mouse from the start point and, when the
    /// button is released, selects the selectable items it touches and removes itself.
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        private readonly Canvas designerCanvas;
        private readonly Point? startPoint;
        private readonly Pen rubberbandPen;
        private Point? endPoint;

        public RubberbandAdorner(Canvas designerCanvas, Point? dragStartPoint)
            : base(designerCanvas)
        {
            this.designerCanvas = designerCanvas;
            this.startPoint = dragStartPoint;
            this.rubberbandPen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                {
                    CaptureMouse();
                }

                endPoint = e.GetPosition(this);
                InvalidateVisual();
            }
            else if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            SelectItems();

            var layer = AdornerLayer.GetAdornerLayer(designerCanvas);
            if (layer != null)
            {
                layer.Remove(this);
            }

            e.Handled = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // without a background the adorner gets no mouse events
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));

            if (startPoint.HasValue && endPoint.HasValue)
            {
                drawingContext.DrawRectangle(Brushes.Transparent, rubberbandPen, new Rect(startPoint.Value, endPoint.Value));
            }
        }

        private void SelectItems()
        {
            if (!startPoint.HasValue || !endPoint.HasValue)
            {
                return;
            }

            var rubberband = new Rect(startPoint.Value, endPoint.Value);
            foreach (var item in designerCanvas.Children.OfType<FrameworkElement>()
                .Select(element => element.DataContext as IMapItemSelectableDesignerBaseViewModel)
                .Where(item => item != null && item.IsSelectable))
            {
                if (rubberband.IntersectsWith(new Rect(item.Left, item.Top, item.Width, item.Height)))
                {
                    item.IsSelected = true;
                }
            }
        }
    }
}
