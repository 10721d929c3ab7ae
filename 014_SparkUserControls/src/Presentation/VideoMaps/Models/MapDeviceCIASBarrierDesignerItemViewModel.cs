/*
 * A map-designer view model that draws a CIAS barrier as a resizable, rotatable shape with a
 * label, and mirrors the live state of the sensor it is linked to. The constructor wires property
 * observers so that geometry, selection and alarm flags flow from this item into the child ShapeVM
 * and LabelVM. Initialize() sizes and places the item from its Resource and rebuilds those
 * children, while Initialize(barrier, parent, alarmMode) looks the sensor up through the client
 * SDK and subscribes to its connection, status and module-availability events. Those events are
 * marshalled through the dispatcher and skipped once disposed; resource appear and expire events
 * re-link the sensor or mark it expired.
 */
using System;
using System.Windows.Media;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Spark.Client.Sdk;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Spark.Utils.MVVM;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.DAL;
using Spark.UserControls.Messaging;
using Spark.Utils.MVVM.Behaviour;
using Spark.Localization;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// Gets movement, selection and resource plumbing from its base class, and is IDisposable
    /// because it holds event subscriptions on the SDK sensor and its module.
    /// </summary>
    public class MapDeviceCIASBarrierDesignerItemViewModel : MapDeviceBaseDesignerItemViewModel, IDisposable
    {
        #region private members

        /// <summary>
        /// Kept so InitializeBarrier can create a fresh ShapeVM and LabelVM each time it runs.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Its own SDK client from the factory, used here only to look up the linked sensor by id.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// The sensor whose events this item listens to; replaced on each Initialize(barrier, ...)
        /// after its handlers are removed, and detached again in Dispose.
        /// </summary>
        private ICIASSensor relatedSensor;
        /// <summary>
        /// Checked by every dispatched callback, so work queued before disposal does nothing once
        /// it runs afterwards.
        /// </summary>
        private bool disposed;

        #endregion

        #region ctors

        public MapDeviceCIASBarrierDesignerItemViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            this.viewModelResolver = viewModelResolver;
            clientSdk = clientSdkFactory.Create();

            // Defaults before any sensor is linked: disconnected, no alarm flags, and a tooltip
            // saying the device is not connected.
            SetInitialPropertyValue((() => IsConnected), false);
            SetInitialPropertyValue((() => IsNoAnswer), false);
            SetInitialPropertyValue((() => IsPreAlarmed), false);
            SetInitialPropertyValue((() => IsAlarmStatus), false);
            SetInitialPropertyValue((() => IsTamper), false);
            SetInitialPropertyValue((() => IsFault), false);
            SetInitialPropertyValue((() => IsExpiredRelatedResource), false);
            SetInitialPropertyValue((() => IsForcedSensorType), false);
            SetInitialPropertyValue((() => Tooltip), Strings.DeviceNotConnected);

            // These handlers write into ShapeVM, which exists only after InitializeBarrier has
            // run. When the connection drops, every alarm-type flag is cleared and re-announced so
            // the shape stops showing a stale state from a sensor that can no longer report.
            GetPropertyMetadata((() => IsConnected)).OnChanged(pcv =>
                {
                    ShapeVM.IsConnected = pcv.NewValue;

                    if (!pcv.NewValue)
                    {
                        IsPreAlarmed = false;
                        IsAlarmStatus = false;
                        IsTamper = false;
                        IsFault = false;
                        IsNoAnswer = false;

                        OnPropertyChanged(() => IsPreAlarmed);
                        OnPropertyChanged(() => IsAlarmStatus);
                        OnPropertyChanged(() => IsTamper);
                        OnPropertyChanged(() => IsFault);
                        OnPropertyChanged(() => IsNoAnswer);
                    }
                });

            // The remaining alarm flags are pushed to the shape as they change; IsNoAnswer is not
            // forwarded here and shows only through the tooltip.
            GetPropertyMetadata((() => IsAlarmStatus)).OnChanged(pcv => ShapeVM.IsAlarmStatus = pcv.NewValue);
            GetPropertyMetadata((() => IsPreAlarmed)).OnChanged(pcv => ShapeVM.IsPreAlarmed = pcv.NewValue);
            GetPropertyMetadata((() => IsTamper)).OnChanged(pcv => ShapeVM.IsTamper = pcv.NewValue);
            GetPropertyMetadata((() => IsFault)).OnChanged(pcv => ShapeVM.IsFault = pcv.NewValue);

            // The shape area is the item box minus a margin: width loses 30 (MIN_MAP_SIZE_HEIGHT)
            // and height loses 5, so a 100 x 30 item gives a 70 x 25 shape. Initialize() uses the
            // same formulas for the starting values.
            PropertyObserver.For(this)
                .Observe(vm => vm.Width)
                .PropertyChanged += (s, e) => ShapeWidth = Width - MIN_MAP_SIZE_HEIGHT;

            PropertyObserver.For(this)
                .Observe(vm => vm.Height)
                .PropertyChanged += (s, e) => ShapeHeight = Height - 5.0;

            // Centre and angle are copied so the shape rotates about the same point as the item.
            PropertyObserver.For(this)
                .Observe(vm => vm.CenterX)
                .PropertyChanged += (s, e) => ShapeVM.CenterX = CenterX;

            PropertyObserver.For(this)
                .Observe(vm => vm.CenterY)
                .PropertyChanged += (s, e) => ShapeVM.CenterY = CenterY;

            PropertyObserver.For(this)
                .Observe(vm => vm.RotationAngle)
                .PropertyChanged += (s, e) => ShapeVM.Angle = RotationAngle;

            // Selection is mirrored to both children so the item, its shape and its label
            // highlight together.
            PropertyObserver.For(this)
                .Observe(vm => vm.IsSelected)
                .PropertyChanged += (s, e) =>
            {
                LabelVM.IsSelected = IsSelected;
                ShapeVM.IsSelected = IsSelected;
            };

            PropertyObserver.For(this)
                .Observe(vm => vm.IsAlarmed)
                .PropertyChanged += (s, e) => ShapeVM.IsAlarmed = IsAlarmed;
        }

        #endregion

        #region public properties

        public bool IsAlarmStatus
        {
            get { return GetPropertyValue(() => IsAlarmStatus); }
            set { SetPropertyValue(() => IsAlarmStatus, value); }
        }

        /// <summary>
        /// Rotation is allowed only if the shape, turned by deltaAngle about this item's centre,
        /// passes the shape's own check.
        /// </summary>
        public bool CanRotate(double deltaAngle)
        {
            return ShapeVM.CanRotateShape(CenterX, CenterY, deltaAngle);
        }

        public virtual bool IsForcedSensorType
        {
            get { return GetPropertyValue(() => IsForcedSensorType); }
            set { SetPropertyValue(() => IsForcedSensorType, value); }
        }

        /// <summary>
        /// Copy of the shape's colour, also used as the rotate grip colour; kept in step by the
        /// ShapeVM observer in Initialize().
        /// </summary>
        public Color BackGroundColor
        {
            get { return GetPropertyValue(() => BackGroundColor); }
            set { SetPropertyValue(() => BackGroundColor, value); }
        }

        /// <summary>
        /// Stored under the expression for ShapeVM.Opacity; the ShapeVM observer in Initialize()
        /// copies the shape's value in whenever it changes, and Tickness works the same way.
        /// </summary>
        public double Opacity
        {
            get { return GetPropertyValue(() => ShapeVM.Opacity); }
            set { SetPropertyValue(() => ShapeVM.Opacity, value); }
        }

        public uint Tickness
        {
            get { return GetPropertyValue(() => ShapeVM.Tickness); }
            set { SetPropertyValue(() => ShapeVM.Tickness, value); }
        }

        /// <summary>
        /// Replaced rather than reused by InitializeBarrier, which disposes the previous instance
        /// first.
        /// </summary>
        public MapShapeDesignerItemViewModel ShapeVM
        {
            get { return GetPropertyValue(() => ShapeVM); }
            set { SetPropertyValue(() => ShapeVM, value); }
        }

        /// <summary>
        /// When the top edge moves, the shape moves by the same delta and shrinks by it so its
        /// bottom stays put: top 10 to 15 adds 5 to Top and TopPoints and takes 5 from Height. The
        /// base class then handles the item itself.
        /// </summary>
        protected override void CascadeNotificationTop(double oldValue, double newValue)
        {
            ShapeVM.Top += newValue - oldValue;
            ShapeVM.TopPoints += newValue - oldValue;
            ShapeVM.Height -= newValue - oldValue;
            base.CascadeNotificationTop(oldValue, newValue);
        }

        /// <summary>
        /// Same cascade for the left edge: the shape and its points shift by the delta and its
        /// width shrinks by it.
        /// </summary>
        protected override void CascadeNotificationLeft(double oldValue, double newValue)
        {
            ShapeVM.Left += newValue - oldValue;
            ShapeVM.LeftPoints += newValue - oldValue;
            ShapeVM.Width -= newValue - oldValue;
            base.CascadeNotificationLeft(oldValue, newValue);
        }

        public double ShapeWidth
        {
            get { return GetPropertyValue(() => ShapeWidth); }
            set { SetPropertyValue(() => ShapeWidth, value); }
        }

        public double ShapeHeight
        {
            get { return GetPropertyValue(() => ShapeHeight); }
            set { SetPropertyValue(() => ShapeHeight, value); }
        }

        public bool IsConnected
        {
            get { return GetPropertyValue(() => IsConnected); }
            set { SetPropertyValue(() => IsConnected, value); }
        }

        public bool IsNoAnswer
        {
            get { return GetPropertyValue(() => IsNoAnswer); }
            set { SetPropertyValue(() => IsNoAnswer, value); }
        }

        public bool IsPreAlarmed
        {
            get { return GetPropertyValue(() => IsPreAlarmed); }
            set { SetPropertyValue(() => IsPreAlarmed, value); }
        }

        public bool IsTamper
        {
            get { return GetPropertyValue(() => IsTamper); }
            set { SetPropertyValue(() => IsTamper, value); }
        }

        public bool IsFault
        {
            get { return GetPropertyValue(() => IsFault); }
            set { SetPropertyValue(() => IsFault, value); }
        }

        public string Tooltip
        {
            get { return GetPropertyValue(() => Tooltip); }
            set { SetPropertyValue(() => Tooltip, value); }
        }

        public bool IsExpiredRelatedResource
        {
            get { return GetPropertyValue(() => IsExpiredRelatedResource); }
            set { SetPropertyValue(() => IsExpiredRelatedResource, value); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Enabled exactly when IsSelectable is false.
        /// </summary>
        public bool CanDeviceStatusView
        {
            get { return !IsSelectable; }
        }

        /// <summary>
        /// Only informs the user, through a broadcast message box, when the sensor has expired or
        /// is disconnected; expiry is checked first, so an expired sensor gets that message rather
        /// than the disconnected one. A connected, live sensor produces no action in this method.
        /// </summary>
        public void DeviceStatusView(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (IsExpiredRelatedResource)
            {
                var showMessage = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorRemoved, Strings.Info, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                broker.Broadcast(this, showMessage);
                return;
            }

            if (!IsConnected)
            {
                var showMessage = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorDisconnected, Strings.Info, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                broker.Broadcast(this, showMessage);
                return;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Also subtracted from Width to give ShapeWidth, besides being the minimum height.
        /// </summary>
        private const double MIN_MAP_SIZE_HEIGHT = 30.0;
        private const double MIN_MAP_SIZE_WIDTH = 100.0;
        /// <summary>
        /// Barrier, parent and alarm mode are remembered so a reappearing sensor can re-run
        /// Initialize with the same arguments.
        /// </summary>
        private IMapCIASBarrier barrier;
        private IMapLayerViewModel parent;
        private AlarmMode alarmMode;
        /// <summary>
        /// Watches the current ShapeVM; stopped before the shape is replaced so an old shape's
        /// changes stop flowing into this item.
        /// </summary>
        private PropertyChangedMonitor<MapShapeDesignerItemViewModel> propertyObserverForShapeVM;

        /// <summary>
        /// A null barrier or parent leaves the item untouched; not even the base initialization
        /// runs.
        /// </summary>
        public void Initialize(IMapCIASBarrier barrier, IMapLayerViewModel parent, AlarmMode alarmMode)
        {
            if (barrier == null || parent == null)
                return;

            base.Initialize(barrier, parent, alarmMode);

            this.barrier = barrier;
            this.parent = parent;
            this.alarmMode = alarmMode;

            // Handlers are removed from the previous sensor before the lookup, so re-initializing
            // after a resource reappears does not subscribe twice.
            if (relatedSensor != null)
            {
                relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;
                relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;
                relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
            }

            // A null result means the SDK does not hold the sensor, which is treated as an expired
            // resource.
            relatedSensor = clientSdk.GetResource<ICIASSensor>(barrier.SensorID);

            if (relatedSensor != null)
            {
                // Connected only when both the resource and the sensor itself report connected.
                IsConnected = relatedSensor.IsConnected && relatedSensor.IsSensorConnected;
                IsExpiredRelatedResource = false;
                // Forced when the configured sensor type differs from its native type.
                IsForcedSensorType = relatedSensor.SensorType != relatedSensor.NativeSensorType;

                // Status flags and the status and module subscriptions are set up only when the
                // AlarmMode property is Normal; in other modes the flags keep their current values
                // and only connection changes are followed.
                if (AlarmMode == Client.Sdk.AlarmMode.Normal)
                {
                    IsAlarmStatus = relatedSensor.IsAlarmed;
                    IsPreAlarmed = relatedSensor.IsPreAlarmed;
                    IsTamper = relatedSensor.IsTamper;
                    IsFault = relatedSensor.IsFault;
                    IsNoAnswer = relatedSensor.IsNoAnswer;

                    relatedSensor.OnSensorStatusChanged += RelatedSensor_OnSensorStatusChanged;
                    relatedSensor.Module.OnAvailableStatusChanged += Module_OnAvailableStatusChanged;
                }

                // Runs after the flags are set because it reads IsExpiredRelatedResource and
                // IsConnected.
                SetTooltip();
                relatedSensor.OnIsConnectedChanged += RelatedSensor_OnIsConnectedChanged;
            }
            else
            {
                IsConnected = false;
                IsExpiredRelatedResource = true;
                Tooltip = Strings.ResourceExpired;
            }

            // Raised explicitly, in addition to any notification from the setter, so bindings
            // refresh after re-linking.
            OnPropertyChanged(() => IsConnected);
        }

        /// <summary>
        /// Builds the layout from Resource and returns at once when there is none.
        /// </summary>
        public override void Initialize()
        {
            if (Resource == null) return;

            // Only a resource with both dimensions zero gets the 100 x 30 default; zero height
            // with a non-zero width is kept.
            if (Resource.Size.Height == 0)
            {
                if (Resource.Size.Width == 0)
                {
                    Resource.Size = new System.Windows.Size(MIN_MAP_SIZE_WIDTH, MIN_MAP_SIZE_HEIGHT);
                }
            }

            SetInitialPropertyValue(() => MinWidth, MIN_MAP_SIZE_WIDTH);
            SetInitialPropertyValue(() => MinHeight, MIN_MAP_SIZE_HEIGHT);

            SetInitialPropertyValue(() => Width, Resource.Size.Width);
            SetInitialPropertyValue(() => Height, Resource.Size.Height);
            SetInitialPropertyValue(() => RotationAngle, (double)Resource.RotationAngle);
            // Same margins as the constructor observers: a 100 x 30 resource gives a 70 x 25
            // shape.
            SetInitialPropertyValue(() => ShapeWidth, Resource.Size.Width - MIN_MAP_SIZE_HEIGHT);
            SetInitialPropertyValue(() => ShapeHeight, Resource.Size.Height - 5.0);

            //stop observing the ShapeVM
            propertyObserverForShapeVM?.StopMonitoring();

            //intialize barrier with new ShapeVM
            InitializeBarrier();

            // Colour, opacity and thickness are read from the ShapeVM that InitializeBarrier just
            // built, so these lines must follow that call.
            SetInitialPropertyValue(() => BackGroundColor, ShapeVM.BackGroundColor);
            RotateGripColor = BackGroundColor;
            SetInitialPropertyValue(() => Opacity, ShapeVM.Opacity);
            SetInitialPropertyValue(() => Tickness, ShapeVM.Tickness);

            // Keeps the item inside its layer; a zero layer size skips the clamp. With a layer 800
            // wide, X at 750 and width 100, the right edge 850 overflows, so X becomes 700; Left
            // and Top are then set from the clamped position.
            var parent = ParentLayerViewModel as MapLayerViewModel;
            if (parent != null)
            {
                if (Resource.Position.X + Resource.Size.Width > parent.Width && parent.Width != 0)
                {
                    Resource.Position = new System.Windows.Point(parent.Width - Resource.Size.Width, Resource.Position.Y);
                }
                if (Resource.Position.Y + Resource.Size.Height > parent.Height && parent.Height != 0)
                {
                    Resource.Position = new System.Windows.Point(Resource.Position.X, parent.Height - Resource.Size.Height);
                }
            }

            SetInitialPropertyValue(() => Left, Resource.Position.X);
            SetInitialPropertyValue(() => Top, Resource.Position.Y);

            //Start observing new ShapeVM
            propertyObserverForShapeVM = PropertyObserver.For(ShapeVM);
            // Changes made on the shape flow back into this item, and the rotate grip follows the
            // colour.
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
            propertyObserverForShapeVM.Observe(m => m.Tickness).Changed += (m, p) =>
            {
                Tickness = ShapeVM.Tickness;
                OnPropertyChanged(() => Tickness);
            };

            // Re-announces the status flags so bindings on the rebuilt item pick up the current
            // values.
            OnPropertyChanged(() => IsConnected);
            OnPropertyChanged(() => IsPreAlarmed);
            OnPropertyChanged(() => IsAlarmStatus);
            OnPropertyChanged(() => IsTamper);
            OnPropertyChanged(() => IsFault);
            OnPropertyChanged(() => IsExpiredRelatedResource);
        }

        /// <summary>
        /// Tears down and recreates ShapeVM and LabelVM from the Resource; nothing happens without
        /// a parent layer.
        /// </summary>
        private void InitializeBarrier()
        {
            if (ParentLayerViewModel == null) return;

            // unselect if selected
            if (IsSelected)
            {
                // Selection is cleared through the layer before the children are replaced.
                ParentLayerViewModel.ClearSelectedItemsCommand.Execute(null);
            }

            //dispose old ShapeVM, to release event subscriptions
            if (ShapeVM != null)
            {
                // Disposing releases the old shape's event subscriptions; the property is then set
                // to null before the new one is assigned.
                ShapeVM.Dispose();
                ShapeVM = null;
            }

            // create a new ShapeVM
            ShapeVM = viewModelResolver.GetViewModel<MapShapeDesignerItemViewModel>();
            // Needs the Resource to implement IMapDeviceFOV, since the cast supplies the shape
            // definition.
            ShapeVM.Initialize((Resource as IMapDeviceFOV).Shape, ParentLayerViewModel, this);
            // The new shape starts fresh, and the constructor observers only fire on later
            // changes, so current state is copied in here.
            ShapeVM.IsCIASSensor = true;
            ShapeVM.IsAlarmed = IsAlarmed;
            ShapeVM.IsSelectable = IsSelectable;
            ShapeVM.IsSelected = IsSelected;

            var parent = ParentLayerViewModel as MapLayerViewModel;
            var isSetupMode = parent != null ? parent.SetupMode : false;

            // The shape's control points are visible only in the layer's setup mode; a layer that
            // is not a MapLayerViewModel counts as not in setup mode.
            ShapeVM.PointsVM.ForEach(x => x.IsVisible = isSetupMode);

            // The label is replaced the same way as the shape: dispose, resolve, initialize, copy
            // selection state.
            LabelVM?.Dispose();
            LabelVM = viewModelResolver.GetViewModel<MapLabelDesignerItemViewModel>();
            LabelVM.Initialize(Resource.Label, ParentLayerViewModel, this);
            LabelVM.IsSelectable = IsSelectable;
            LabelVM.IsSelected = IsSelected;
        }

        /// <summary>
        /// Priority is expired, then disconnected, then connected with at most one suffix, tried in
        /// the order no-answer, pre-alarm, alarm, tamper, fault. A connected sensor in both
        /// pre-alarm and tamper shows the connected text plus " - " and the pre-alarm text only.
        /// The suffixes read relatedSensor directly, not this item's flags.
        /// </summary>
        private void SetTooltip()
        {
            Tooltip = string.Empty;

            if (IsExpiredRelatedResource)
            {
                Tooltip = Strings.ResourceExpired;
                return;
            }

            if (!IsConnected)
            {
                Tooltip = Strings.DeviceDisconnected;
                return;
            }

            Tooltip = Strings.DeviceConnected;

            if (relatedSensor.IsNoAnswer)
            {
                Tooltip += " - " + Strings.CIAS_NoAnswer;
                return;
            }

            if (relatedSensor.IsPreAlarmed)
            {
                Tooltip += " - " + Strings.CIAS_PreAlarmed;
                return;
            }

            if (relatedSensor.IsAlarmed)
            {
                Tooltip += " - " + Strings.CIAS_Alarmed;
                return;
            }

            if (relatedSensor.IsTamper)
            {
                Tooltip += " - " + Strings.CIAS_Tamper;
                return;
            }

            if (relatedSensor.IsFault)
            {
                Tooltip += " - " + Strings.CIAS_Fault;
            }
        }

        /// <summary>
        /// Sensor events are marshalled through SafeAccessAsync and skipped after disposal.
        /// e.NewValue picks which flag changes and the value comes from bsea, built from e.Status;
        /// for Online it is also combined with the resource connection. Statuses not listed change
        /// no flag but still refresh the tooltip.
        /// </summary>
        private void RelatedSensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            var bsea = new BooleanStatusEventArgs(e.Status, false, false);

            dispatcher.SafeAccessAsync(() =>
            {
                switch (e.NewValue)
                {
                    case CIASSensorStatus.Online:
                        IsConnected = relatedSensor.IsConnected && bsea.NewValue;
                        break;
                    case CIASSensorStatus.NoAnswer:
                        IsNoAnswer = bsea.NewValue;
                        break;
                    case CIASSensorStatus.PreAlarm:
                        IsPreAlarmed = bsea.NewValue;
                        break;
                    case CIASSensorStatus.Alarm:
                        IsAlarmStatus = bsea.NewValue;
                        break;
                    case CIASSensorStatus.Fault:
                        IsFault = bsea.NewValue;
                        break;
                    case CIASSensorStatus.Tamper:
                        IsTamper = bsea.NewValue;
                        break;
                }

                SetTooltip();

            }, () => !disposed);
        }

        /// <summary>
        /// The entity's connection is combined with the sensor's own connected flag, as in
        /// Initialize.
        /// </summary>
        private void RelatedSensor_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                IsConnected = e.Entity.IsConnected && relatedSensor.IsSensorConnected;
                SetTooltip();
            }, () => !disposed);
        }

        /// <summary>
        /// An unavailable module forces the item disconnected; when it becomes available again the
        /// connection is recomputed from the sensor.
        /// </summary>
        private void Module_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (e.NewValue == false)
                {
                    IsConnected = false;
                }
                else
                {
                    IsConnected = relatedSensor.IsConnected && relatedSensor.IsSensorConnected;
                }
                SetTooltip();
            }, () => !disposed);
        }

        #endregion

        #region event handling of ClientSdk events

        /// <summary>
        /// When the linked sensor reappears, Initialize re-runs with the remembered arguments and
        /// resubscribes. Other resources and other sensors are ignored, and before a barrier has
        /// been stored the null-conditional comparison does not match.
        /// </summary>
        protected override void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var ciasSensor = e.Resource as ICIASSensor;
            if (ciasSensor != null)
            {
                if (barrier?.SensorID == ciasSensor.Uid)
                {
                    //reinitialize sensorcell
                    Initialize(barrier, parent, alarmMode);
                }
            }
        }

        /// <summary>
        /// Expiry only marks the item and sets the tooltip on the dispatcher; the existing
        /// subscriptions are left in place.
        /// </summary>
        protected override void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var ciasSensor = e.Resource as ICIASSensor;
            if (ciasSensor != null)
            {
                if (barrier?.SensorID == ciasSensor.Uid)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        IsExpiredRelatedResource = true;
                        Tooltip = Strings.ResourceExpired;
                        OnPropertyChanged(() => IsExpiredRelatedResource);
                    }, () => !disposed);
                }
            }
        }

        #endregion

        #region Dipose Pattern

        /// <summary>
        /// The guard makes repeated calls release only once: the shape observer stops, the shape is
        /// disposed and the three sensor handlers are removed, the module one only when a module is
        /// present. The base Dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    propertyObserverForShapeVM?.StopMonitoring();
                    ShapeVM?.Dispose();

                    if (relatedSensor != null)
                    {
                        relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;
                        relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;
                        if (relatedSensor.Module != null)
                        {
                            relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
                        }
                    }
                }

                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.
            }
            // Set after the guard so any callback still queued on the dispatcher sees it and does
            // nothing.
            disposed = true;

            // If it is available, make the call to the
            // base class's Dispose(Boolean) method
            base.Dispose(disposing);
        }

        #endregion
    }
}
