/*
 * Designer view model for a map device that owns a field-of-view shape. It keeps a child shape
 * view model (ShapeVM) and a label view model in step with its own position, size, rotation,
 * selection and alarm state, and copies colour and opacity back from the shape. Initialize runs
 * the base setup, gives a vertex-less FOV a 50x50 default size, then calls InitializeShape.
 * InitializeShape copies geometry from the resource, rebuilds the shape and label, fits the shape
 * inside the parent layer in setup mode, and re-attaches a monitor to the new shape. Two small
 * message types carry a device update and an alarm-layer change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using global::Spark.Client.Sdk;
using global::Spark.DAL;
using global::Spark.Utils;
using global::Spark.Utils.MVVM;
using global::Spark.Utils.Services;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    public abstract class MapDeviceFOVDesignerItemViewModel : MapDeviceBaseDesignerItemViewModel
    {
        /// <summary>
        /// Guards Dispose so the observer is stopped and the shape is disposed only once.
        /// </summary>
        private bool disposed;
        private readonly IViewModelResolver viewModelResolver;
        private const double MIN_MAP_SIZE = 25.0;
        /// <summary>
        /// Monitor on the current ShapeVM. It is stopped before the shape is replaced and on
        /// dispose, so a discarded shape can no longer write colour or opacity back here.
        /// </summary>
        private PropertyChangedMonitor<MapShapeDesignerItemViewModel> propertyObserverForShapeVM;

        #region constructors and destructors

        public MapDeviceFOVDesignerItemViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher,
            IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory
                commonSettingsFactory)
            : base(
                broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;

            // ShapeVM stays null until InitializeFOV creates one.
            SetInitialPropertyValue(() => ShapeVM, () => null);

            #region Property observers

            GetPropertyMetadata(() => IsExpiredRelatedResource).OnChanged(pcv => ShapeVM.IsExpiredRelatedResource = pcv.NewValue);

            GetPropertyMetadata(() => Width).OnChanged(pcv => {});

            // The new height is passed along with the current Top so the shape can recompute its
            // extent. Nothing happens while no shape exists yet.
            GetPropertyMetadata(() => Height).OnChanged(pcv =>
            {
                if (ShapeVM == null)
                    return;
                ShapeVM.RefreshHeight(Top, pcv.NewValue);
                ShapeVM.RefreshShape();
            });

            // Only moves made outside a resize are pushed to the shape as deltas through
            // CascadeNotificationTop.
            GetPropertyMetadata(() => Top).OnChanged(pcv =>
            {
                if (!IsResizing)
                {
                    CascadeNotificationTop(pcv.OldValue, pcv.NewValue);
                }
            });

            GetPropertyMetadata(() => Left).OnChanged(
                pcv =>
                {
                    if (!IsResizing)
                    {
                        CascadeNotificationLeft(pcv.OldValue, pcv.NewValue);
                    }
                });

            // Centre and rotation are forwarded so the shape rotates about the same centre as this
            // item.
            PropertyObserver.For(this).Observe(vm => vm.CenterX).PropertyChanged +=
                (s, e) => ShapeVM.CenterX = CenterX;

            PropertyObserver.For(this).Observe(vm => vm.CenterY).PropertyChanged +=
                (s, e) => ShapeVM.CenterY = CenterY;

            PropertyObserver.For(this).Observe(vm => vm.RotationAngle).PropertyChanged +=
                (s, e) => ShapeVM.Angle = RotationAngle;

            PropertyObserver.For(this).Observe(vm => vm.IsSelected).PropertyChanged +=
                (s, e) =>
                {
                    LabelVM.IsSelected = IsSelected;
                    ShapeVM.IsSelected = IsSelected;
                };

            PropertyObserver.For(this).Observe(vm => vm.IsAlarmed).PropertyChanged += (s, e) =>
            {
                ShapeVM.IsAlarmed = IsAlarmed;
            };

            #endregion
        }
        #endregion

        /// <summary>
        /// Initializes the specified i map device FOV.
        /// </summary>
        /// <param name="MapDeviceFOV">The i map device FOV.</param>
        /// <param name="parent"></param>
        /// <param name="alarmMode">The alarm mode.</param>
        public void Initialize(IMapDeviceFOV MapDeviceFOV, IMapLayerViewModel parent, AlarmMode alarmMode)
        {
            // A null device or parent returns before any setup, which leaves ShapeVM null.
            if (MapDeviceFOV == null || parent == null)
                return;
            
            base.Initialize(MapDeviceFOV, parent, alarmMode);

            // An FOV shape with no vertexes gets a default 50x50 size before the shape is built
            // from it.
            if (!(Resource as IMapDeviceFOV).Shape.Vertexes.Any())
            {
                Resource.Size = new Size(50.0, 50.0);
            }

            InitializeShape();
            
        }

        public virtual void InitializeShape()
        {
            IsExpiredRelatedResource = false;

            Width = Resource.Size.Width;
            Height = Resource.Size.Height;
            Left = Resource.Position.X;
            Top = Resource.Position.Y;
            RotationAngle = Resource.RotationAngle;
            // Stopping the monitor first keeps the disposal of the old shape inside InitializeFOV
            // from pushing its colour or opacity back here.
            propertyObserverForShapeVM?.StopMonitoring();
            InitializeFOV();
            // Colour and opacity are read from the freshly built shape. The rotate grip always
            // takes the background colour.
            BackGroundColor = ShapeVM.BackGroundColor;
            RotateGripColor = BackGroundColor;
            Opacity = ShapeVM.Opacity;

            if (Resource is IMapDeviceFOV fov)
            {
                // The bounding box of the FOV vertexes is used to keep the shape inside the layer
                // below. Max and Min need at least one vertex.
                double maxX = fov.Shape.Vertexes.Max(x => x.PointX);
                double maxY = fov.Shape.Vertexes.Max(x => x.PointY);
                double minX = fov.Shape.Vertexes.Min(x => x.PointX);
                double minY = fov.Shape.Vertexes.Min(x => x.PointY);

                if (ParentLayerViewModel is MapLayerViewModel viewModel)
                {
                    if (viewModel.SetupMode && viewModel != null)
                    {
                        // Horizontal overflow check. For example, with a layer width of 800, a
                        // position X of 700, a size width of 50, maxX 120 and minX 20, the sum is
                        // 700+50+100=850, which exceeds 800. Left then becomes
                        // 800-50-120+20-8=642, keeping an 8-unit margin. Setting Left also runs
                        // the Left change handler.
                        if ((Resource.Position.X + Resource.Size.Width + maxX - minX) > viewModel.Width
                            && viewModel.Width != 0.0)
                        {
                            ShapeVM.Width -= viewModel.Width- Resource.Size.Width - maxX + minX - 8.0 - Left;
                            Left = viewModel.Width - Resource.Size.Width - maxX + minX - 8.0;
                        }

                        // The vertical check uses size height plus maxY and ignores position. For
                        // example, with a layer height of 600, a size height of 50, maxY 580 and a
                        // position Y of 100, the sum is 630, which exceeds 600, so Top becomes
                        // 600-580+100-8=112.
                        if ((Resource.Size.Height + maxY) > viewModel.Height
                            && viewModel.Height != 0.0)
                        {
                            ShapeVM.Height -= viewModel.Height - maxY + Resource.Position.Y - 8.0 - Top;
                            Top = viewModel.Height - maxY + Resource.Position.Y - 8.0;
                        }

                        // When a vertex lies above the origin, the shape takes the full layer
                        // height and Top moves down by -minY+8. For example, minY -30 shifts Top
                        // by 38.
                        if (minY<0 && viewModel.Height != 0)
                        {
                            ShapeVM.Height = viewModel.Height;
                            Top = Top+(-minY + 8.0);
                        }
                    }
                }
            }
            
            // A new monitor is attached to the new shape. Later colour or opacity edits on the
            // shape are copied here and announced.
            propertyObserverForShapeVM = PropertyObserver.For(ShapeVM);
            propertyObserverForShapeVM.Observe(m => m.BackGroundColor).Changed += (m, p) =>
            {
                BackGroundColor = ShapeVM.BackGroundColor;
                RotateGripColor = BackGroundColor;
                OnPropertyChanged(() => BackGroundColor);
            };
            propertyObserverForShapeVM.Observe(m => m.Opacity).Changed += (m, p) =>
            {
                Opacity = ShapeVM.Opacity;
                OnPropertyChanged(() => Opacity);
            };
        }

        /// <summary>
        /// Each call clears any selection, then disposes and recreates both the shape and the
        /// label, so it can be run repeatedly.
        /// </summary>
        private void InitializeFOV()
        {
            if (IsSelected)
                ParentLayerViewModel.ClearSelectedItemsCommand.Execute(null);

            if (ShapeVM != null)
            {
                ShapeVM.Dispose();
                ShapeVM = null;
            }

            ShapeVM = viewModelResolver.GetViewModel<MapShapeDesignerItemViewModel>();
            ShapeVM.Initialize((Resource as IMapDeviceFOV).Shape, ParentLayerViewModel, this);

            if (Resource is IMapCIASRadar)
                ShapeVM.IsCIASSensor = true;

            // When the shape's parent is this FOV item, points 0 and 3 are locked in place.
            // PointsVM must therefore hold at least four points here.
            if (ShapeVM.ParentObjectViewModel is MapDeviceFOVDesignerItemViewModel)
            {
                ShapeVM.PointsVM[0].IsPointLocked = true;
                ShapeVM.PointsVM[0].IsMoveable = false;

                ShapeVM.PointsVM[3].IsPointLocked = true;
                ShapeVM.PointsVM[3].IsMoveable = false;
            }

            ShapeVM.IsAlarmed = IsAlarmed;
            ShapeVM.IsSelectable = IsSelectable;
            ShapeVM.IsSelected = IsSelected;

            // Point handles are visible only in setup mode. A parent that is not a
            // MapLayerViewModel counts as not being in setup mode.
            bool setupMode = (ParentLayerViewModel as MapLayerViewModel)?.SetupMode ?? false;
            ShapeVM.PointsVM.ForEach((x) => x.IsVisible = setupMode);

            if (LabelVM != null)
            {
                LabelVM.Dispose();
                LabelVM = null;
            }

            LabelVM = viewModelResolver.GetViewModel<MapLabelDesignerItemViewModel>();
            LabelVM.Initialize(Resource.Label, ParentLayerViewModel, this);
            LabelVM.IsSelectable = IsSelectable;
            LabelVM.IsSelected = IsSelected;
        }
        /// <summary>
        /// Rotation is allowed only if the shape accepts the delta about this item's centre.
        /// </summary>
        public bool CanRotate(double deltaAngle)
        {
            return ShapeVM.CanRotateShape(CenterX, CenterY, deltaAngle);
        }

        #region Model Properties

        public bool IsExpiredRelatedResource
        {
            get { return GetPropertyValue(() => IsExpiredRelatedResource); }
            set { SetPropertyValue(() => IsExpiredRelatedResource, value); }
        }

        public Color BackGroundColor
        {
            get { return GetPropertyValue(() => BackGroundColor); }
            set { SetPropertyValue(() => BackGroundColor, value); }
        }

        public double Opacity
        {
            get { return GetPropertyValue(() => ShapeVM.Opacity); }
            set { SetPropertyValue(() => Opacity, value); }
        }

        public MapShapeDesignerItemViewModel ShapeVM
        {
            get { return GetPropertyValue(() => ShapeVM); }
            set { SetPropertyValue(() => ShapeVM, value); }
        }

        #endregion

        #region Cascade Notification
        /// <summary>
        /// Moving Top by a delta shifts the shape's top and its points by that delta and shrinks
        /// its height by the same amount. For example, Top going from 100 to 110 gives Top +10,
        /// TopPoints +10 and Height -10.
        /// </summary>
        protected override void CascadeNotificationTop(double oldValue, double newValue)
        {
            ShapeVM.Top += newValue - oldValue;
            ShapeVM.TopPoints += newValue - oldValue;
            ShapeVM.Height -= newValue - oldValue;
            base.CascadeNotificationTop(oldValue, newValue);
        }

        /// <summary>
        /// This mirrors CascadeNotificationTop on the horizontal axis. Left going from 40 to 30
        /// gives shape Left -10, LeftPoints -10 and Width +10.
        /// </summary>
        protected override void CascadeNotificationLeft(double oldValue, double newValue)
        {
            ShapeVM.Left += newValue - oldValue;
            ShapeVM.LeftPoints += newValue - oldValue;
            ShapeVM.Width -= newValue - oldValue;
            base.CascadeNotificationLeft(oldValue, newValue);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// The managed cleanup runs once; the base Dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    propertyObserverForShapeVM?.StopMonitoring();
                    ShapeVM?.Dispose();
                }

                disposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>Device Updated class to update the map device fov</summary>
    public class DeviceUpdated
    {
        /// <summary>
        /// Message carrying the device whose FOV should be refreshed. The device is set only
        /// through the constructor.
        /// </summary>
        public DeviceUpdated(IMapDevice mapDevice)
        {
            MapDevice = mapDevice;
        }

        public IMapDevice MapDevice { get; private set; }
    }

    /// <summary>Alarm map layer reference class to notify when the alarm map layer changes</summary>
    public class AlarmMapLayerReference
    {
        /// <summary>
        /// All values are stored as passed. The list is held by reference, so later changes to the
        /// caller's list show through OriginalMapLayer.
        /// </summary>
        public AlarmMapLayerReference(bool isAlarmed, IMapDevice mapDevice, IMapLayer mapLayer, List<IMapLayer> originalMapLayer)
        {
            IsAlarmed = isAlarmed;
            MapDevice = mapDevice;
            MapLayer = mapLayer;
            OriginalMapLayer = originalMapLayer;
        }

        public IMapDevice MapDevice { get; private set; }

        public IMapLayer MapLayer { get; private set; }

        public List<IMapLayer> OriginalMapLayer { get; private set; }

        public bool IsAlarmed { get; private set; }
    }
}
