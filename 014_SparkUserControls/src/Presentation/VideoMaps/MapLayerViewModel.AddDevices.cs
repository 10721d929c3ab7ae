/*
 * Adds dragged devices to a map layer and handles the layer's snapshot, print, cancel, touch and
 * dispose actions. Each AddNew method accepts only one kind of dropped content. It asks MapLayer
 * to create the map device and places it at the drop point. It then builds a designer item for the
 * device and pushes that item and its companion view models into MapObjectItems, which holds
 * everything drawn on the layer. SaveSnapshot and PrintSnapshot share one approach: find the
 * MapDesignerCanvas in the view, render it to a bitmap, and either encode it to files or send it
 * to a print dialog. Dispose tears down the broker subscription and the MapObjectItems contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spark.Client.Sdk;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.VideoMaps.Helpers;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Spark.Utils;
using Spark.Localization;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using DataObject = System.Windows.DataObject;
using Point = System.Windows.Point;
using Spark.UserControls.Presentation.VideoMaps;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using Size = System.Windows.Size;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Style = System.Windows.Style;
using System.Windows.Media.Animation;
using Path = System.IO.Path;
using System.IO;
using System.Drawing;
using Rect = System.Windows.Rect;
using System.Windows.Shapes;
using Spark.Utils.Extensions;
using Spark.DAL;
using Spark.DAL.Properties;
namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapLayerViewModel : AbstractMapLayerViewModel, IMapLayerViewModel, IExpectViewLoadedCallback
    {
        #region public properties

        /// <summary>
        /// Stored and read through the base class property helpers, keyed on this property, so
        /// there is no explicit backing field.
        /// </summary>
        public bool IsOutlinedTextChecked
        {
            get { return this.GetPropertyValue(() => this.IsOutlinedTextChecked); }
            set { this.SetPropertyValue(() => this.IsOutlinedTextChecked, value); }
        }
        #endregion

        #region protected methods
        protected void FireOnDrawingMode()
        {
            // Copying the event to a local first means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.OnDrawingMode;
            if (handler is not null) handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Adds the new CIAS barrier on map when drag dropped
        /// </summary>
        /// <param name="dataParameter">The associated data</param>
        private void AddNewCIASBarrier(MapDragObject dataParameter)
        {
            // Content that is not an ICIASSensor is silently ignored. For a sensor, the barrier is
            // created from its Uid and Name, and Name also becomes the Alias. Nothing is added to
            // the layer if MapLayer returns no device.
            object res = dataParameter.Content;

            ICIASSensor sensor = null;
            if (res is ICIASSensor)
            {
                sensor = res as ICIASSensor;
            }

            if (sensor is not null)
            {
                var newDevice = MapLayer.CreateCIASBarrier(sensor.Uid, sensor.Name);

                if (newDevice is not null)
                {
                    newDevice.Alias = sensor.Name;

                    if (dataParameter.Position is not null)
                    {
                        // Convert.ToInt16 rounds each coordinate to the nearest whole number, with
                        // halves going to the even neighbour. For example, 120.6 becomes 121 and
                        // 2.5 becomes 2. A coordinate outside -32768 to 32767 throws an
                        // OverflowException, which is not caught here.
                        newDevice.Position = new Point(Convert.ToInt16(dataParameter.Position.Value.X), Convert.ToInt16(dataParameter.Position.Value.Y));
                    }
                    else
                    {
                        // A drop without a position puts the device at the canvas origin.
                        newDevice.Position = new Point(0, 0);
                    }

                    var designerItem = viewModelResolver.GetViewModel<MapDeviceCIASBarrierDesignerItemViewModel>();
                    // Runs on the device before Initialize, so whatever it sets is already in
                    // place when the designer item is built from that device.
                    MapDeviceBaseDesignerItemViewModel.SetNewDeviceLabel(newDevice);
                    designerItem.Initialize(newDevice, this, AlarmMode.Normal);
                    designerItem.IsSelected = true;

                    // Barriers contribute only two entries to the layer: the designer item and its
                    // label view model. They have no shape or point entries.
                    this.MapObjectItems.Add(designerItem);
                    this.MapObjectItems.Add(designerItem.LabelVM);

                    broker.Broadcast(this, new DeviceUpdated(newDevice)); //to flag every opened Map containing the devide
                }
            }
        }



        /// <summary>
        /// Adds the new widget CIAS new widget
        /// </summary>
        /// <param name="dataParameter">The associated data</param>
        private void AddNewCIASWidget(MapDragObject dataParameter)
        {
            // Follows the same steps as AddNewCIASBarrier. The difference is that the sensor's
            // SensorType is also passed to the factory, and a widget designer item is resolved.
            var res = dataParameter.Content;

            ICIASSensor sensor = null;
            if (res is ICIASSensor)
            {
                sensor = res as ICIASSensor;
            }

            if (sensor is not null)
            {
                var newDevice = MapLayer.CreateCIASWidget(sensor.Uid, sensor.Name, sensor.SensorType);

                if (newDevice is not null)
                {
                    newDevice.Alias = sensor.Name;

                    if (dataParameter.Position is not null)
                    {
                        newDevice.Position = new Point(Convert.ToInt16(dataParameter.Position.Value.X), Convert.ToInt16(dataParameter.Position.Value.Y));
                    }
                    else
                    {
                        newDevice.Position = new Point(0, 0);
                    }
                    var designerItem = viewModelResolver.GetViewModel<MapDeviceCIASWidgetDesignerItemViewModel>();

                    MapDeviceBaseDesignerItemViewModel.SetNewDeviceLabel(newDevice);
                    designerItem.Initialize(newDevice, this, AlarmMode.Normal);
                    designerItem.IsSelected = true;

                    this.MapObjectItems.Add(designerItem);
                    this.MapObjectItems.Add(designerItem.LabelVM);
                    broker.Broadcast(this, new DeviceUpdated(newDevice)); //to flag every opened Map containing the devide
                }
            }
        }


        /// <summary>
        /// Adds the new widget CIAS new radar
        /// </summary>
        /// <param name="dataParameter">The associated data</param>
        private void AddNewCIASRadar(MapDragObject dataParameter)
        {
            var res = dataParameter.Content;

            ICIASSensor sensor = null;
            if (res is ICIASSensor)
            {
                sensor = res as ICIASSensor;
            }

            if (sensor is not null)
            {
                // Radar devices also carry a shape, so more entries are added to the layer below
                // than for barriers or widgets.
                var newDevice = MapLayer.CreateCIASRadar(sensor.Uid, sensor.Name);
                if (newDevice is not null)
                {
                    newDevice.Alias = sensor.Name;

                    if (dataParameter.Position is not null)
                    {
                        newDevice.Position = new Point(Convert.ToInt16(dataParameter.Position.Value.X), Convert.ToInt16(dataParameter.Position.Value.Y));
                    }
                    else
                    {
                        newDevice.Position = new Point(0, 0);
                    }
                    var designerItem = viewModelResolver.GetViewModel<MapDeviceCIASRadarDesignerItemViewModel>();

                    MapDeviceBaseDesignerItemViewModel.SetNewDeviceLabel(newDevice);
                    designerItem.Initialize(newDevice, this, AlarmMode.Normal);
                    designerItem.IsSelected = true;

                    // Order added is the item, its shape, then its label, and finally every point
                    // of the shape.
                    this.MapObjectItems.Add(designerItem);
                    this.MapObjectItems.Add(designerItem.ShapeVM);
                    this.MapObjectItems.Add(designerItem.LabelVM);

                    // Each shape point view model becomes its own entry in MapObjectItems, so a
                    // shape with four points adds four more items.
                    designerItem.ShapeVM.PointsVM.ForEach(x => { this.MapObjectItems.Add(x); });
                    broker.Broadcast(this, new DeviceUpdated(newDevice)); //to flag every opened Map containing the devide

                }
            }
        }


        /// <summary>
        /// Adds the new video cam on map when drag dropped
        /// </summary>
        /// <param name="dataParameter">The associated data</param>
        private void AddNewVideoCam(MapDragObject dataParameter)
        {
            var res = dataParameter.Content;



            // Accepts either a single video input or a whole device. For a device, the first of
            // its video inputs is used.
            if ((res is IVideoInput || res is IDevice))
            {
                IVideoInput videoInput = res as IVideoInput;

                // Only reached when the content is a device rather than an input. A device whose
                // VideoInputs is null or empty leaves videoInput null, and nothing is added.
                if (videoInput is null && (res as IDevice).VideoInputs is not null)
                {
                    videoInput = Enumerable.FirstOrDefault((res as IDevice).VideoInputs);
                }

                if (videoInput is not null)
                {
                    var newDevice = MapLayer.CreateVideoCam(videoInput.Uid, videoInput.DisplayName);

                    if (newDevice is not null)
                    {
                        if (dataParameter.Position is not null)
                        {
                            newDevice.Position = new Point(Convert.ToInt16(dataParameter.Position.Value.X), Convert.ToInt16(dataParameter.Position.Value.Y));
                        }
                        else
                        {
                            newDevice.Position = new Point(0, 0);
                        }

                        var designerItem = viewModelResolver.GetViewModel<MapDeviceVideoCamDesignerItemViewModel>();

                        MapDeviceBaseDesignerItemViewModel.SetNewDeviceLabel(newDevice);
                        designerItem.Initialize(newDevice, this, AlarmMode.Normal);
                        designerItem.IsSelected = true;
                        // The camera item inherits this layer's QuadContainerId.
                        designerItem.QuadContainerId = QuadContainerId;

                        this.MapObjectItems.Add(designerItem);
                        this.MapObjectItems.Add(designerItem.ShapeVM);
                        this.MapObjectItems.Add(designerItem.LabelVM);

                        designerItem.ShapeVM.PointsVM.ForEach(x => { this.MapObjectItems.Add(x); });
                        broker.Broadcast(this, new DeviceUpdated(newDevice)); //to flag every opened Map containing the devide

                    }
                }
            }
        }

        /// <summary>
        /// Adds the new IO input/output on map when drag dropped
        /// </summary>
        /// <param name="dataParameter">The associated data</param>
        private void AddNewIOSensor(MapDragObject dataParameter)
        {
            var res = dataParameter.Content;

            // Only IAuxOutput content is handled; any other dropped content is ignored.
            if (res is IAuxOutput)
            {
                IAuxOutput auxOutput = res as IAuxOutput;

                var newDevice = MapLayer.CreateIOSensor(auxOutput.Uid, auxOutput.DisplayName);

                if (newDevice is not null)
                {
                    if (dataParameter.Position is not null)
                    {
                        newDevice.Position = new Point(Convert.ToInt16(dataParameter.Position.Value.X), Convert.ToInt16(dataParameter.Position.Value.Y));
                    }
                    else
                    {
                        newDevice.Position = new Point(0, 0);
                    }

                    var designerItem = viewModelResolver.GetViewModel<MapIODesignerItemViewModel>();

                    MapDeviceBaseDesignerItemViewModel.SetNewDeviceLabel(newDevice);
                    // Unlike the other device kinds, this item is initialized without an
                    // AlarmMode. No DeviceUpdated message is broadcast for it.
                    designerItem.Initialize(newDevice, this);
                    designerItem.IsSelected = true;

                    this.MapObjectItems.Add(designerItem);
                    this.MapObjectItems.Add(designerItem.LabelVM);
                }
            }
        }







        #endregion

        public override void SwitchToFullScreenView(FullScreenBehaviorArgs args)
        {
            // CanCancelContent depends on IsFullScreen, so a change notification is raised after
            // the switch to refresh anything bound to it.
            this.SwitchToFullScreen?.Invoke(this, new FullScreenEventArgs(args));
            OnPropertyChanged(() => CanCancelContent);
        }

        public override bool CanCancelContent
        {
            get
            {

                // True only in setup mode while not full screen. For example, SetupMode true with
                // IsFullScreen true gives false.
                return SetupMode && !IsFullScreen;
            }
        }

        /// <summary>
        /// Cancel the content presently loaded drop the device or the map layer
        /// </summary>
        public override void CancelContent()
        {
            // The result is read right after Dispatch returns, so the answer must be set on msg by
            // then. Any answer other than Yes leaves the content untouched.
            ShowMetroMessageBoxInsideWindow msg = new ShowMetroMessageBoxInsideWindow(Strings.EmptyTileQuestion, Strings.Question, MessageBoxButton.YesNo,
                 MessageBoxImage.Question);
            this.broker.Dispatch(this, msg);

            if (msg.Result == MessageBoxResult.Yes)
            {
                CancelContentEvent?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Find child UIElement of type T on the visual tree 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="depObj">"The object serached to its visual childs"</param>
        /// <returns>an interator of T if found or null</returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
        where T : DependencyObject
        {
            // Walks the visual tree depth first and lazily, yielding each matching element before
            // its own descendants. A null argument yields nothing, and non-matching elements are
            // still searched below.
            if (depObj is not null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is not null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursion covers every child, whether or not it matched, so matches nested
                    // inside a match are returned too.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        // Snapshot a layer
        public override void SaveSnapshot()
        {

            // Does nothing if the view or its MapDesignerCanvas is not found. Otherwise it always
            // writes the full image and, when zoomed in, also writes a cropped image first. Every
            // failure inside the try is logged and reported through a message box instead of being
            // thrown.
            var view = conventions.GetViewOfViewModel(this);
            if (view is not null)
            {
                var mapCanvas = FindVisualChildren<MapDesignerCanvas>(view).FirstOrDefault();
                if (mapCanvas is not null)
                {
                    try
                    {
                        var source = PresentationSource.FromVisual(mapCanvas);
                        // At 96 DPI, the bitmap's pixel size equals the canvas render size in
                        // device-independent units, with fractions dropped by the int cast. For
                        // example, 800.7 wide gives 800 pixels.
                        RenderTargetBitmap bmp = new RenderTargetBitmap((int)mapCanvas.RenderSize.Width, (int)mapCanvas.RenderSize.Height, 96, 96, PixelFormats.Default);
                        VisualBrush brush = new VisualBrush(mapCanvas);

                        DrawingVisual drawingVisual = new DrawingVisual();
                        DrawingContext drawingContext = drawingVisual.RenderOpen();
                        using (drawingContext)
                        {
                            // Painting the canvas through a VisualBrush into a rectangle at the
                            // origin places it at the bitmap's top-left, wherever the canvas sits
                            // inside its parent.
                            drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), new Point(mapCanvas.RenderSize.Width, mapCanvas.RenderSize.Height)));
                        }
                        bmp.Render(drawingVisual);

                        // An unset or blank folder setting is replaced by a Snapshot folder under
                        // the client configuration directory. That folder is saved back to the
                        // settings, so later snapshots reuse it.
                        var path = Settings.Default.SnapshotSaveFolder;
                        if (string.IsNullOrWhiteSpace(path))
                        {
                            path = ConfigurationExtensions.GetSparkClientConfigurationDirectory(Strings.SparkClientProductName);
                            path = Path.Combine(path, "Snapshot");
                            Settings.Default.SnapshotSaveFolder = path;
                            Settings.Default.Save();
                        }

                        // The folder is created on demand, so the first snapshot also works on a
                        // fresh install.
                        if (!System.IO.Directory.Exists(path))
                        {
                            log.Debug(Strings.CreatingDirectory);
                            System.IO.Directory.CreateDirectory(path);
                            log.Debug(Strings.DirectoryCreated);
                        }

                        string extension = string.Empty;
                        BitmapEncoder encoder = null;
                        // The configured format picks both the file extension and the encoder.
                        // JPEG uses the top quality of 100, and WMP uses ImageQualityLevel 1.0,
                        // the top of its 0 to 1 range.
                        switch (Settings.Default.SnapshotSaveFormat)
                        {
                            case ImageFileFormat.Bitmap:
                                extension = "bmp";
                                encoder = new BmpBitmapEncoder();
                                break;
                            case ImageFileFormat.Jpeg:
                                extension = "jpg";
                                encoder = new JpegBitmapEncoder { QualityLevel = 100 };
                                break;
                            case ImageFileFormat.Png:
                                extension = "png";
                                encoder = new PngBitmapEncoder();
                                break;
                            case ImageFileFormat.Gif:
                                extension = "gif";
                                encoder = new GifBitmapEncoder();
                                break;
                            case ImageFileFormat.Tiff:
                                extension = "tiff";
                                encoder = new TiffBitmapEncoder();
                                break;
                            case ImageFileFormat.Wmp:
                                extension = "wdp";
                                encoder = new WmpBitmapEncoder { QualityLevel = 1, ImageQualityLevel = 1f };
                                break;
                        }

                        //First save a cropped image if the zoom level is greater than 1
                        if (ZoomLevel > 1)
                        {
                            // Cropped file names take the form "MapLAyer
                            // {Title}_{dd_MM_yyyy_HH_mm_ss_fff}__Cropped.{extension}".
                            // DateTime.Now is read separately for this name and for the full image
                            // name, so the two timestamps may differ.
                            var filename = $"{Title}_{DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss_fff")}__Cropped.{extension}";
                            filename = "MapLAyer " + filename;
                            log.Debug(string.Format(Strings.SnapshotSaving, filename, path));

                            // TopLeftZoommedSource and RoiImage are treated as percentages of
                            // FullFrame. For example, with FullFrame 1000x800, a top-left of
                            // (25,10) and RoiImage 50x50, the crop starts at (250,80) and is
                            // 500x400 pixels. The int casts drop fractions.
                            var x = (TopLeftZoommedSource.X * this.FullFrame.Width) / 100;
                            var y = (TopLeftZoommedSource.Y * this.FullFrame.Height) / 100;
                            var x2 = (RoiImage.Width * this.FullFrame.Width) / 100;
                            var y2 = (RoiImage.Height * this.FullFrame.Height) / 100;

                            // The crop is cut from the same rendered bitmap that is saved in full
                            // below, so both images show the same moment.
                            var cb = new CroppedBitmap(bmp, new Int32Rect((int)x, (int)y, (int)x2, (int)y2));

                            if (cb is not null)
                            {
                                BitmapEncoder encoderCropped = null;
                                switch (Settings.Default.SnapshotSaveFormat)
                                {
                                    case ImageFileFormat.Bitmap:
                                        extension = "bmp";
                                        encoderCropped = new BmpBitmapEncoder();
                                        break;
                                    case ImageFileFormat.Jpeg:
                                        extension = "jpg";
                                        encoderCropped = new JpegBitmapEncoder { QualityLevel = 100 };
                                        break;
                                    case ImageFileFormat.Png:
                                        extension = "png";
                                        encoderCropped = new PngBitmapEncoder();
                                        break;
                                    case ImageFileFormat.Gif:
                                        extension = "gif";
                                        encoderCropped = new GifBitmapEncoder();
                                        break;
                                    case ImageFileFormat.Tiff:
                                        extension = "tiff";
                                        encoderCropped = new TiffBitmapEncoder();
                                        break;
                                    case ImageFileFormat.Wmp:
                                        extension = "wdp";
                                        encoderCropped = new WmpBitmapEncoder { QualityLevel = 1, ImageQualityLevel = 1f };
                                        break;
                                }

                                // FileMode.Create overwrites a file of the same name. The
                                // millisecond timestamp makes name clashes unlikely.
                                using (FileStream stream = new FileStream(System.IO.Path.Combine(path, filename), FileMode.Create))
                                {
                                    encoderCropped.Frames.Add(BitmapFrame.Create(cb.CloneCurrentValue()));
                                    encoderCropped.Save(stream);
                                }

                            }
                        }

                        // Full image names match the cropped ones without the __Cropped suffix.
                        var filename0 = $"{Title}_{DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss_fff")}.{extension}";
                        filename0 = "MapLAyer " + filename0;
                        log.Debug(string.Format(Strings.SnapshotSaving, filename0, path));
                        using (FileStream stream = new FileStream(System.IO.Path.Combine(path, filename0), FileMode.Create))
                        {
                            encoder.Frames.Add(BitmapFrame.Create(bmp.CloneCurrentValue()));
                            encoder.Save(stream);
                        }



                        // Only the full image file is named in the success message, even when a
                        // cropped file was also written.
                        var message = string.Format(Strings.SnapshotSaved, filename0, path);
                        log.Info(message);
                        ShowMetroMessageBoxInsideWindow msg = new ShowMetroMessageBoxInsideWindow(message, Strings.Info, MessageBoxButton.OK,
                      MessageBoxImage.Asterisk);
                        this.broker.Broadcast(this, msg);
                    }
                    catch (Exception ex)
                    {
                        // Catches anything from rendering, folder creation, cropping, encoding or
                        // file writing. Any file already written before the failure stays on disk.
                        string msg = string.Format(Strings.SnapshotSaveError, ex.Message);
                        log.Error(msg, ex);
                        ShowMetroMessageBoxInsideWindow msgDisplay = new ShowMetroMessageBoxInsideWindow(msg, Strings.Error, MessageBoxButton.OK,
                         MessageBoxImage.Hand);
                        this.broker.Broadcast(this, msgDisplay);
                    }
                }
            }
        }

        public override void PrintSnapshot()
        {
            // Nothing happens unless FullFrame is set. The canvas is rendered exactly as in
            // SaveSnapshot, and the bitmap is printed inside a 15-unit margin, scaled uniformly to
            // the printable area so its aspect ratio is kept.
            if (FullFrame is not null)
            {
                try
                {
                    var view = conventions.GetViewOfViewModel(this);
                    if (view is not null)
                    {
                        var mapCanvas = FindVisualChildren<MapDesignerCanvas>(view).FirstOrDefault();
                        if (mapCanvas is not null)
                        {
                            var source = PresentationSource.FromVisual(mapCanvas);
                            RenderTargetBitmap bmp = new RenderTargetBitmap((int)mapCanvas.RenderSize.Width, (int)mapCanvas.RenderSize.Height, 96, 96, PixelFormats.Default);
                            VisualBrush brush = new VisualBrush(mapCanvas);

                            DrawingVisual drawingVisual = new DrawingVisual();
                            DrawingContext drawingContext = drawingVisual.RenderOpen();
                            using (drawingContext)
                            {
                                drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), new Point(mapCanvas.RenderSize.Width, mapCanvas.RenderSize.Height)));
                            }
                            bmp.Render(drawingVisual);

                            var printDialog = new System.Windows.Controls.PrintDialog();
                            // ShowDialog returns a nullable bool, so both a cancel (false) and a
                            // null result skip printing.
                            if (printDialog.ShowDialog() == true)
                            {
                                // Create a StackPanel to contain the UI element.
                                var sp = new StackPanel { Margin = new Thickness(15d) };

                                // Create arbitrary UI element to print.
                                var image = new Image { Stretch = Stretch.Uniform, Source = bmp };


                                // Add UI element to the StackPanel.
                                sp.Children.Add(image);

                                // Allow the StackPanel to determine its own desired size.
                                sp.Measure(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));

                                // Lay out the contents of the StackPanel based on the printable area size.
                                sp.Arrange(new Rect(new Point(0, 0), sp.DesiredSize));

                                // Print the StackPanel.
                                printDialog.PrintVisual(sp, this.Title + " Snapshot");

                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    string msg = string.Format(Strings.PrintError, exception.Message);
                    log.Error(msg, exception);
                    ShowMetroMessageBoxInsideWindow msgDisplay = new ShowMetroMessageBoxInsideWindow(msg, Strings.Error, MessageBoxButton.OK,
                     MessageBoxImage.Hand);
                    this.broker.Broadcast(this, msgDisplay);
                }
            }
        }

        /// <summary>
        /// Desperate research of a node
        /// </summary>
        /// <param name="resourceUID"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        private MapHierarchicalTreeViewItemViewModel TreeviewItemSearch(Guid resourceUID, MapHierarchicalTreeViewItemViewModel root = null)
        {
            // Searches only the first entry of NavigationMapLayers. The root itself is compared
            // only on the top-level call; recursive calls compare children only. Returns null when
            // the list is null, empty or starts with null, or when no node has the given Uid.
            if (root is null)
            {
                if (NavigationMapLayers is null || NavigationMapLayers.Count == 0 || NavigationMapLayers[0] is null) return null;
                root = NavigationMapLayers[0];
                if (root.EntityUid == resourceUID) return root;
            }

            // Depth-first: each child is compared and then fully searched before its next sibling,
            // so the first match in that order is returned.
            foreach (MapHierarchicalTreeViewItemViewModel item in root.Children)
            {
                if (item.EntityUid == resourceUID)
                    return item;
                var childResult = TreeviewItemSearch(resourceUID, item);

                if (childResult is not null)
                    return childResult;
            }

            return null;
        }

        private static Guid HomeMapLayerUid = Guid.Empty;
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AbstractTileBaseViewModel));

        protected override void CascadeNotificationToolBarVisibleChanged(object sender, System.EventArgs e)
        {
            // Keeps the toolbar visible while any font, size, thickness or colour drop-down or the
            // navigation tree is open. It never hides the toolbar itself. The second lambda is
            // passed as a condition that turns false once the view model is disposed.
            dispatcher.SafeAccess(() =>
            {
                if (IsFontDropDownOpen || IsFontSizeDropDownOpen || IsTicknessDropDownOpen || IsColorDropDownOpen || IsOpenedNavigationTreeView)
                {
                    this.IsToolbarVisible = true;
                }
            }, () => !disposed);
        }

        // dispose ressource
        #region IDisposable

        public override void TouchEvent(TouchEventBehaviourArgs args)
        {
            // Toggles the touch toolbar whenever the finger count is a nonzero multiple of three.
            // For example, 3 or 6 fingers toggle it, while 0 or 4 do not.
            fingerCount = args.FingerCount;

            if (IsTouchControlEnable && fingerCount != 0 && fingerCount % 3 == 0)
            {
                IsToolbarTouchVisible = !IsToolbarTouchVisible;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes the cleanup run once. base.Dispose is still called on every
            // call.
            if (!disposed)
            {
                if (disposing)
                {
                    // get rid of managed resources
                    broker.Broadcast(this, new ViewModelClosed(this));
                    // ViewModelClosed is broadcast before unsubscribing, so other listeners hear
                    // about the close while this instance is still registered.
                    broker.Unsubscribe(this);

                    // The handler is detached before clearing, so the Clear below does not run
                    // MapObjectItems_CollectionChanged. Each item is disposed before the
                    // collection is emptied.
                    MapObjectItems.CollectionChanged -= MapObjectItems_CollectionChanged;
                    MapObjectItems.ForEach(item => item.Dispose());
                    MapObjectItems.Clear();

                    NavigationMapLayers = null;

                    MapLayer = null;

                    ColorTable?.Clear();
                }

                disposed = true;
            }
            // Called whether or not disposal already happened here, leaving the base class to
            // apply its own once-only rule.
            base.Dispose(disposing);
        }

        #endregion
    }
}
