/*
 * Turns mouse clicks and drag-and-drop on a WPF canvas into commands on the map-layer view model
 * held in its DataContext. Depending on which add command can currently execute, a click adds a
 * vertex to a hot-zone or perimeter polygon, places a text label, or starts a rubberband
 * selection. The vertices drawn so far live in one queue shared by mouse down, mouse move and
 * drop. Drops carrying a "Camera" payload are routed by device or sensor type to the matching add
 * command. Loaded and Unloaded pair the subscriptions to the view model's drawing-mode event,
 * which empties that queue.
 */
namespace Spark.UserControls.Presentation.VideoMaps
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Media;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;

    using Topics.Radical.Linq;

    using Spark.UserControls.Presentation.VideoMaps.Adorners;
    using Spark.UserControls.Presentation.VideoMaps.Helpers;
    using Spark.UserControls.Presentation.VideoMaps.Models;
    using Spark.Client.Sdk;

    #endregion

    public class MapDesignerCanvas : Canvas
    {
        /// <summary>
        /// Radius, in the canvas's device-independent units, within which two points count as the
        /// same when ending or closing a polygon; see AreClose.
        /// </summary>
        private const double POINT_CLOSENESS = 15;
        /// <summary>
        /// Where the left button went down on the bare canvas; null means no rubberband selection
        /// is in progress. OnMouseMove clears it once the button is up.
        /// </summary>
        private Point? rubberbandSelectionStartPoint = null;
        /// <summary>
        /// Object taken from the last drop (a video input, or the aux output or sensor itself) and
        /// passed to the add commands' CanExecute; cleared when a perimeter is closed or a click
        /// matches no drawing mode.
        /// </summary>
        private object draggedObject = null;
        /// <summary>
        /// Vertices of the open polygon in click order: First() is the starting vertex and Last()
        /// the newest one. Empty means no polygon is open.
        /// </summary>
        private Queue<Point> polygonalChain = null;

        public MapDesignerCanvas()
        {
            polygonalChain = new Queue<Point>();
            // Without this, the canvas does not receive drop events and OnDrop never runs.
            this.AllowDrop = true;
            this.DataContextChanged += OnDataContextChanged;

            // Loaded and Unloaded pair the event subscriptions, so the control can leave and
            // re-enter the visual tree without losing its handlers.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;

           
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Remove-then-add stops a reload from adding a second handler on top of the
            // constructor's.
            this.DataContextChanged -= OnDataContextChanged;
            this.DataContextChanged += OnDataContextChanged;
            FrameworkElement rootGridElement = null;
            FrameworkElement imageElement = null;

            DependencyObject visual = sender as DependencyObject;

            // Climbs from the canvas to the nearest Grid ancestor; the first Image among that
            // Grid's children is taken as the map picture.
            while (!(visual is Grid))
            {
                visual = System.Windows.Media.VisualTreeHelper.GetParent(visual); 
            }

            rootGridElement = visual as FrameworkElement;
            foreach (UIElement element in (visual as Grid).Children)
            {
                if (element is Image)
                {
                    imageElement = element as FrameworkElement;
                    break; 
                }
            } 


            // Copies the rendered sizes of the image and of the Grid into the concrete
            // MapLayerViewModel. Unsubscribe-then-subscribe leaves a single drawing-mode handler.
            IMapLayerViewModel vm = this.DataContext as IMapLayerViewModel;
            if (vm != null)
            {
                vm.OnDrawingMode -= Vm_OnDrawingMode;
                vm.OnDrawingMode += Vm_OnDrawingMode;
                if (imageElement != null)
                {
                    ((MapLayerViewModel)vm).ImageHeight = imageElement.ActualHeight;
                    ((MapLayerViewModel)vm).ImageWidth = imageElement.ActualWidth;
                }

                if (rootGridElement != null)
                {
                    ((MapLayerViewModel)vm).GridHeight = rootGridElement.ActualHeight;
                    ((MapLayerViewModel)vm).GridWidth = rootGridElement.ActualWidth;
                }
            }

        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Moves the drawing-mode handler from the old view model to the new one, so the old
            // view model can no longer clear this canvas's polygon.
            IMapLayerViewModel oldVm = e.OldValue as IMapLayerViewModel;
            if (oldVm != null)
                oldVm.OnDrawingMode -= Vm_OnDrawingMode;

            IMapLayerViewModel vm = this.DataContext as IMapLayerViewModel;

            if (vm != null)
                vm.OnDrawingMode += new EventHandler(Vm_OnDrawingMode);

        }

        /// <summary>
        /// Whenever the view model raises OnDrawingMode, the queued vertices are dropped, so the
        /// next click starts a new polygon.
        /// </summary>
        void Vm_OnDrawingMode(object sender, EventArgs e)
        {
            //resets drawing
            polygonalChain.Clear();
        }

        /// <summary>
        /// One mode acts per click, chosen by the first add command whose CanExecute is true, in
        /// the order zone, label, perimeter. Closing a polygon or placing a label marks the event
        /// handled and returns. Every other path falls through to the rubberband check.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.DataContext != null)
            {
                IMapLayerViewModel vm = this.DataContext as IMapLayerViewModel;

                if (vm != null && vm.AddDrawZoneItemCommand.CanExecute(null))
                {
                    Point clickPoint = e.GetPosition(this);

                    // if there are no points in the polygon, it would become the first one
                    if (polygonalChain.None())
                    {
                        polygonalChain.Enqueue(clickPoint);
                        vm.AddDrawZoneItemCommand.Execute(new MapDragObject(clickPoint, new DrawPoint(clickPoint, true)));
                    }
                    else
                    {
                        // Example with POINT_CLOSENESS 15 and chain (100,100),(200,100): a click
                        // at (300,150) is far from both, so a line from (200,100) is added and the
                        // click becomes Last(). A click at (105,108) lies within 15 of the first
                        // point, so it closes the zone in the next branch. A click near the last
                        // vertex does neither and drops to the rubberband code.
                        if (!AreClose(polygonalChain.First(), clickPoint) && !AreClose(polygonalChain.Last(), clickPoint))
                        {
                            // If the click is not close to the first of last point, then is normal click
                            vm.AddDrawZoneItemCommand.Execute(new MapDragObject(clickPoint, new DrawLine(polygonalChain.Last(), clickPoint)));
                            polygonalChain.Enqueue(clickPoint);
                        }
                        else if (!AreClose(polygonalChain.Last(), clickPoint))

                        {
                            //If the click is not close to the last point we complete the zone. 
                            //This covers the case in which the user clicks  in the last point to finish  the zone. In this case, the click is not tested for closeness to the first point
                            //since the last point might be the first one if the first point is only initial as a starting point, but might mot be the last. 
                            vm.AddDrawZoneItemCommand.Execute(new MapDragObject(clickPoint, new DrawLine(polygonalChain.Last(), polygonalChain.First(), true)));
                            // Sets the canvas's last child to ZIndex -1, drawing it behind
                            // children left at the default of 0.
                            Panel.SetZIndex(this.Children[this.Children.Count - 1], -1);
                            polygonalChain.Clear();
                            e.Handled = true;
                            base.OnMouseDown(e);
                            return;
                        }
                    }
                }
                else if (vm != null && vm.AddLabelItemCommand.CanExecute(null))
                {
                    Point clickPoint = e.GetPosition(this);
                    //clear selected items
                    vm.ClearSelectedItemsCommand.Execute(null);
                    //add new item
                    vm.AddLabelItemCommand.Execute(new MapDragObject(clickPoint, new DrawPoint(clickPoint)));
                    e.Handled = true;
                    base.OnMouseDown(e);
                    return;
                }
                else if (vm != null && vm.AddDrawPerimeterItemCommand.CanExecute(null))
                {
                    Point clickPoint = e.GetPosition(this);

                    // Only dropping a PERIMETER sensor starts a perimeter chain (see OnDrop). With
                    // an empty chain, the click simply falls through to rubberband selection.
                    if (polygonalChain.Any())
                    {
                        if (!AreClose(polygonalChain.Last(), clickPoint))
                        {
                            // If the click is not close to the last point, then is a normal click
                            vm.AddDrawPerimeterItemCommand.Execute(new MapDragObject(clickPoint, new DrawLine(polygonalChain.Last(), clickPoint)));
                            polygonalChain.Enqueue(clickPoint);
                        }
                        else if (polygonalChain.Any(p => !p.Equals(polygonalChain.First()) && !AreClose(polygonalChain.First(), p)))
                        {
                            //If the click is close to the last point we complete the zone. 
                            //This covers the case in which the user clicks  in the last point to finish  the zone. In this case, the click is not tested for closeness to the first point
                            //since the last point might be the first one if the first point is only initial as a starting point, but might mot be the last. 
                            vm.AddDrawPerimeterItemCommand.Execute(new MapDragObject(clickPoint, new DrawLine(polygonalChain.Last(), polygonalChain.First(), true)));
                            Panel.SetZIndex(this.Children[this.Children.Count - 1], -1);
                            polygonalChain.Clear();
                            draggedObject = null;
                            e.Handled = true;
                            base.OnMouseDown(e);
                            return;
                        }
                    }
                }
                else
                {
                    // No drawing mode is active, so any half-drawn polygon and the dropped object
                    // are discarded.
                    polygonalChain.Clear();
                    draggedObject = null;
                }
                // start rubberband selection
                if (e.Source == this)
                {
                    rubberbandSelectionStartPoint = e.GetPosition(this);
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        if (vm != null && vm.ClearSelectedItemsCommand.CanExecute(null))
                        {
                            vm.ClearSelectedItemsCommand.Execute(null);
                        }
                    }
                    e.Handled = false;
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Shows a pen cursor while text or hot-zone insertion is checked. While a polygon is open,
        /// each move to a new position sends a MovePoint through the zone command, or through the
        /// perimeter command if the zone command cannot execute. Both are gated by
        /// IsHotZoneChecked.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.DataContext is MapLayerViewModel)
            {
                var _DataContext = (MapLayerViewModel) this.DataContext;
                if (_DataContext.IsInsertTextChecked || _DataContext.IsHotZoneChecked)
                {
                    this.Cursor = Cursors.Pen;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }

                var p = e.GetPosition(this);
                if (((MapLayerViewModel)this.DataContext).IsHotZoneChecked && polygonalChain.Any() && polygonalChain.Last() != p)
                {
                    if (_DataContext.AddDrawZoneItemCommand.CanExecute(null))
                            _DataContext.AddDrawZoneItemCommand.Execute(new MapDragObject(p, new MovePoint(p)));
                    else if (_DataContext.AddDrawPerimeterItemCommand.CanExecute(null))
                        _DataContext.AddDrawPerimeterItemCommand.Execute(new MapDragObject(p, new MovePoint(p)));
                }

            }

            // Releasing the button ends the selection, so the adorner code below runs only during
            // a left-button drag that began on the bare canvas.
            if (e.LeftButton != MouseButtonState.Pressed)
                rubberbandSelectionStartPoint = null;

            // update rubberband selection
            if (rubberbandSelectionStartPoint.HasValue)
            {
                var layer = AdornerLayer.GetAdornerLayer(this);
                if (layer != null)
                {
                    // A new RubberbandAdorner, given the canvas and the start point, is added on
                    // every move while dragging.
                    var adorner = new RubberbandAdorner(this, rubberbandSelectionStartPoint);
                    if (adorner != null)
                    {
                        layer.Add(adorner);
                    }
                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// For a "Camera" payload, picks the CanExecute argument, clears the selection, then tries
        /// the add commands in a fixed order and returns after the first that can execute. Each
        /// command gets the drop position plus the dropped object, except the perimeter command,
        /// which gets a starting DrawPoint.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (e.Data == null)
            {
                e.Handled = true;
                return;
            }

            var _vm = this.DataContext as IMapLayerViewModel;
            if (_vm != null)
            {
                #region camera drop
                if (e.Data.GetData("Camera") != null)
                {
                    object dataContext = e.Data.GetData("Camera");
                    draggedObject = dataContext as IVideoInput;
                    // A device stands for its first video input, or null if it has none. Aux
                    // outputs and sensors are used as they are.
                    if (draggedObject == null && dataContext is IDevice && ((IDevice)dataContext).VideoInputs != null)
                    {
                        draggedObject = ((IDevice)dataContext).VideoInputs.FirstOrDefault();
                    }

                    else if (dataContext is IAuxOutput || dataContext is ICIASGroup || dataContext is ICIASSensor)
                    {
                        draggedObject = dataContext;
                    }

                    _vm.ClearSelectedItemsCommand.Execute(null);
                    var clickPoint = e.GetPosition(this);
                    // These four sensor types become widgets; RADAR, GATE and PERIMETER have their
                    // own commands below. When a command's CanExecute is false, the object falls
                    // through to the later checks and finally to the SetupMode result.
                    if (dataContext is ICIASSensor && ((dataContext as ICIASSensor).SensorType == CIASSensorType.FIRE ||
                        ((ICIASSensor)dataContext).SensorType == CIASSensorType.HOTSPOT ||
                        ((ICIASSensor)dataContext).SensorType == CIASSensorType.SMOKE ||
                        ((ICIASSensor)dataContext).SensorType == CIASSensorType.NorvevoCCTVWiper))
                    {
                        if (_vm.AddCIASWidgetCommand.CanExecute(draggedObject))
                        {
                            _vm.AddCIASWidgetCommand.Execute(new MapDragObject(clickPoint, dataContext));
                            return;
                        }
                    }

                    if (dataContext is ICIASSensor && (dataContext as ICIASSensor).SensorType == CIASSensorType.RADAR)
                    {
                        if (_vm.AddCIASRadarCommand.CanExecute(draggedObject))
                        {
                            _vm.AddCIASRadarCommand.Execute(new MapDragObject(clickPoint, dataContext));
                            return;
                        }
                    }

                    if (dataContext is ICIASSensor && (dataContext as ICIASSensor).SensorType == CIASSensorType.GATE)
                    {
                        if (_vm.AddCIASBarrierCommand.CanExecute(draggedObject))
                        {
                            _vm.AddCIASBarrierCommand.Execute(new MapDragObject(clickPoint, dataContext));
                            return;
                        }
                    }
                    if (dataContext is ICIASSensor && (dataContext as ICIASSensor).SensorType == CIASSensorType.PERIMETER)
                    {
                        if (_vm.AddDrawPerimeterItemCommand.CanExecute(draggedObject))
                        {
                            _vm.AddDrawPerimeterItemCommand.Execute(new MapDragObject(clickPoint, new DrawPoint(clickPoint, true, dataContext)));

                            // The drop position becomes the first vertex of a new perimeter chain,
                            // replacing any open one, so later clicks in OnMouseDown extend it.
                            polygonalChain.Clear();
                            polygonalChain.Enqueue(clickPoint);
                            return;
                        }
               

                    }

                    if ( dataContext is IDevice || dataContext is IVideoInput)
                    {
                        if (_vm.AddVideoCamCommand.CanExecute(draggedObject))
                        {
                            _vm.AddVideoCamCommand.Execute(new MapDragObject(clickPoint, dataContext));
                            return;
                        }
                    }

               

                    if (dataContext is IAuxOutput)
                    {
                        if (_vm.AddIOSensorCommand.CanExecute((draggedObject)))
                        {
                            _vm.AddIOSensorCommand.Execute(new MapDragObject(clickPoint, dataContext));
                            return;
                        }
                    }

                    // No command accepted the drop; it counts as handled only in setup mode and
                    // otherwise keeps routing.
                    if (((MapLayerViewModel)_vm).SetupMode)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }

                    return;
                }
                #endregion

                #region move map icon

                else if (!((MapLayerViewModel)_vm).SetupMode && e.Data.GetData("MapLayer") != null)
                {
                    // Outside setup mode, a "MapLayer" drop is left unhandled so it keeps routing
                    // to other elements.
                    e.Handled = false;
                    return;
                }

                #endregion
            }

            // Reached with no view model, with data carrying neither payload, or with a "MapLayer"
            // drop in setup mode.
            e.Handled = true;

        }

        /// <summary>
        /// Euclidean distance test, inclusive at the limit: (0,0) and (9,12) are exactly 15 apart
        /// and count as close, while (0,0) and (12,12) are about 17 apart and do not.
        /// </summary>
        private static bool AreClose(Point a, Point b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2)) <= POINT_CLOSENESS;
        }

        /// <summary>
        /// Drops both subscriptions; OnLoaded adds them back if the canvas is loaded again.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.DataContextChanged -= OnDataContextChanged;
            IMapLayerViewModel vm = this.DataContext as IMapLayerViewModel;
            if (vm != null)
                vm.OnDrawingMode -= Vm_OnDrawingMode;
        }
    }
}
