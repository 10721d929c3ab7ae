/*
 * Keeps one CIAS Sioux perimeter on a video map in step with the live state of the sensor it is
 * tied to. Initialize looks the sensor up through a client SDK created per instance, copies its
 * flags, subscribes to its status, connection and module events, and builds a companion label view
 * model. Each event handler marshals its work through the dispatcher with a guard that turns false
 * after disposal, then refreshes the flags and the tooltip. SDK appear and expire events re-run
 * Initialize or mark the perimeter expired. Moves and selection changes are forwarded to the
 * label, and Dispose detaches every subscription made along the way.
 */
namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Spark.Client.Sdk;
    using Spark.DAL;
    using Spark.Localization;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.MVVM.Behaviour;
    using Spark.Utils.Services;
    using Spark.UserControls.Messaging;

    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;
    using Topics.Radical.Observers;

    public partial class MapDeviceCIASSiouxDesignerItemViewModel : MapShapeDesignerItemViewModel, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and kept for the life of the instance; its appear and
        /// expire events stay subscribed until Dispose.
        /// </summary>
        private readonly IClientSdk clientSdk;

        #region Dispose Pattern Fields
        /// <summary>
        /// Set in Dispose and read by every dispatcher guard, so callbacks queued before disposal
        /// can see that the instance is gone.
        /// </summary>
        private bool disposed;
        #endregion

        /// <summary>
        /// Kept separately from the base class so that Initialize and FillLabelResource can build
        /// new label view models.
        /// </summary>
        private IViewModelResolver viewModelRes;

        /// <summary>
        /// Wires the SDK events, seeds the state flags, and attaches the property callbacks that
        /// keep the label and the start marker in step with the shape.
        /// </summary>
        public MapDeviceCIASSiouxDesignerItemViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IViewModelResolver viewModelResolver,
            IClientSdkFactory clientSdkFactory,
            ISystemTouchSupported systemTouchSupported,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, viewModelResolver, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelRes = viewModelResolver;
            this.disposed = false;
            // Each instance gets its own SDK object, so the resource events below reach only this
            // perimeter's handlers.
            this.clientSdk = clientSdkFactory.Create();
            this.clientSdk.OnResourceAppear += this.ClientSdk_OnResourceAppear;
            this.clientSdk.OnResourceExpire += this.ClientSdk_OnResourceExpire;

            // Initial values are seeded through SetInitialPropertyValue rather than the setters,
            // so the view starts disconnected with a "not connected" tooltip.
            this.SetInitialPropertyValue(() => this.Top, 0d);
            this.SetInitialPropertyValue(() => this.Left, 0d);
            this.SetInitialPropertyValue(() => this.IsConnected, false);
            this.SetInitialPropertyValue(() => this.IsNoAnswer, false);
            this.SetInitialPropertyValue(() => this.IsAlarmStatus, false);
            this.SetInitialPropertyValue(() => this.IsPreAlarmed, false);
            this.SetInitialPropertyValue(() => this.IsTamper, false);
            this.SetInitialPropertyValue(() => this.IsFault, false);
            this.SetInitialPropertyValue(() => this.IsForcedSensorType, false);
            this.SetInitialPropertyValue(() => this.IsExpiredRelatedResource, false);
            this.SetInitialPropertyValue(() => this.Tooltip, Strings.DeviceNotConnected);

            // Vertex moves are passed on as deltas, so the label follows the shape; see the two
            // CascadeNotification overrides below.
            this.GetPropertyMetadata(() => this.TopPoints).OnChanged(pcv => this.CascadeNotificationTopPoints(pcv.OldValue, pcv.NewValue));
            this.GetPropertyMetadata(() => this.LeftPoints).OnChanged(pcv => this.CascadeNotificationLeftPoints(pcv.OldValue, pcv.NewValue));
            this.GetPropertyMetadata(() => this.IsSelected).OnChanged(pcv => this.CascadeNotificationIsSelectedChanged(pcv.NewValue));
            // Keeps the label's selectability the same as the shape's; before a label exists the
            // change is skipped.
            PropertyObserver.For(this).Observe(vm => vm.IsSelectable).PropertyChanged += (s, e) =>
                {
                    if (this.LabelVM != null)
                        this.LabelVM.IsSelectable = this.IsSelectable;
                };

            // On disconnect, stale pre-alarm, alarm, tamper and fault flags are cleared and
            // announced, so a disconnected perimeter never shows an old alarm state.
            PropertyObserver.For(this).Observe(vm => vm.IsConnected).PropertyChanged += (s, e) =>
            {
                if (!this.IsConnected)
                {
                    this.IsPreAlarmed = false;
                    this.IsAlarmStatus = false;
                    this.IsTamper = false;
                    this.IsFault = false;
                    this.OnPropertyChanged(() => this.IsPreAlarmed);
                    this.OnPropertyChanged(() => this.IsAlarmStatus);
                    this.OnPropertyChanged(() => this.IsTamper);
                    this.OnPropertyChanged(() => this.IsFault);

                }
            };

            // The start marker sits 10 units up and left of the first point, e.g. a first point at
            // (100, 50) gives Thickness(90, 40, 0, 0); an empty point list leaves it unchanged.
            PropertyObserver.For(this).Observe(vm => vm.PointsForOverview).PropertyChanged += (s, e) =>
                {
                    if (this.Points != null && this.Points.Any())
                    {
                        this.StartPoint = new Thickness(this.Points[0].X - 10, this.Points[0].Y - 10, 0, 0);
                        this.OnPropertyChanged(() => this.StartPoint);
                    }
                };
        }

        /// <summary>
        /// Shows a Sioux perimeter: its shape, its label and the state of the sensor it belongs to.
        /// </summary>
        public void Initialize(IMapCIASSioux sioux, IMapLayerViewModel parent, AlarmMode alarmMode = AlarmMode.Normal)
        {
            // Detaches the handlers of the previously bound sensor before RelatedSensor is
            // replaced. ClientSdk_OnResourceAppear calls this method again, so without this step
            // the handlers would pile up and fire several times.
            if (this.RelatedSensor != null)
            {
                this.RelatedSensor.OnIsConnectedChanged -= this.RelatedSensor_OnIsConnectedChanged;
                this.RelatedSensor.OnSensorStatusChanged -= this.RelatedSensor_OnSensorStatusChanged;
                this.RelatedSensor.Module.OnAvailableStatusChanged -= this.Module_OnAvailableStatusChanged;
            }

            this.Resource = sioux;
            this.AlarmMode = alarmMode;
            // May yield null when the SDK has no such sensor; the private Initialize then treats
            // the resource as expired.
            this.RelatedSensor = this.clientSdk.GetResource<ICIASSensor>(sioux.SensorID);

            // The base shape must be initialized first, because the private Initialize reads
            // Points and PointsVM from it.
            base.Initialize(sioux.Shape, parent);
            this.Initialize();
        }

        /// <summary>
        /// Applies the current sensor state to the view. It hides the vertex handles outside setup
        /// mode and rebuilds the label while the shape is not finalized. Then it either copies the
        /// sensor flags and subscribes, or marks the resource as expired.
        /// </summary>
        private void Initialize()
        {
            var mapLayerViewModel = this.ParentLayerViewModel as MapLayerViewModel;
            if (mapLayerViewModel != null && mapLayerViewModel.SetupMode == false)
            {
                this.PointsVM.ForEach(x => x.IsVisible = false);
            }

            // For a shape that is not finalized, any earlier label is disposed and replaced.
            // Reading Points[0] here needs the shape to have at least one point.
            if (!this.Finalized)
            {
                if (this.LabelVM != null)
                    this.LabelVM.Dispose();
                this.LabelVM = this.viewModelRes.GetViewModel<MapLabelDesignerItemViewModel>();
                this.LabelVM.Initialize(this.Resource.Label, this.ParentLayerViewModel, this);

                this.StartPoint = new Thickness(this.Points[0].X - 10, this.Points[0].Y - 10, 0, 0);
            }

            if (this.RelatedSensor != null)
            {
                this.IsExpiredRelatedResource = false;
                // Connected only when both the device and the sensor report a connection.
                this.IsConnected = this.RelatedSensor.IsConnected && this.RelatedSensor.IsSensorConnected;

                // Status flags and the status and module events are taken only in Normal alarm
                // mode. In other modes the flags keep their previous values and only connection
                // changes are tracked.
                if (this.AlarmMode == AlarmMode.Normal)
                {
                    this.IsAlarmStatus = this.RelatedSensor.IsAlarmed;
                    this.IsPreAlarmed = this.RelatedSensor.IsPreAlarmed;
                    this.IsTamper = this.RelatedSensor.IsTamper;
                    this.IsFault = this.RelatedSensor.IsFault;
                    this.IsNoAnswer = this.RelatedSensor.IsNoAnswer;
                    this.RelatedSensor.OnSensorStatusChanged += this.RelatedSensor_OnSensorStatusChanged;
                    this.RelatedSensor.Module.OnAvailableStatusChanged += this.Module_OnAvailableStatusChanged;
                }

                this.SetTooltip();

                // Forced mode means the configured sensor type differs from the native one, e.g. a
                // forced type on a sensor whose native type is something else.
                if (this.RelatedSensor.SensorType != this.RelatedSensor.NativeSensorType)
                {
                    // Device is running in forced mode
                    this.IsForcedSensorType = true;
                }
                else
                {
                    this.IsForcedSensorType = false;
                }

                // Subscribed in every alarm mode. The public Initialize detaches it first, so it
                // is attached only once per bound sensor.
                this.RelatedSensor.OnIsConnectedChanged += this.RelatedSensor_OnIsConnectedChanged;
            }
            else
            {
                this.IsConnected = false;
                this.IsExpiredRelatedResource = true;
                this.Tooltip = Strings.ResourceExpired;
            }

            // Raised explicitly so that observers, including the constructor's disconnect handler,
            // run even when IsConnected kept its previous value.
            this.OnPropertyChanged(() => this.IsConnected);
        }

        /// <summary>
        /// Builds the tooltip in order of precedence: expired, then disconnected, then connected
        /// with at most one status suffix. The first true sensor flag in the else-if chain wins,
        /// followed by an optional pin point.
        /// </summary>
        private void SetTooltip()
        {
            this.Tooltip = string.Empty;

            if (this.IsExpiredRelatedResource)
            {
                this.Tooltip = Strings.ResourceExpired;
                return;
            }

            if (!this.IsConnected)
            {
                this.Tooltip = Strings.DeviceDisconnected;
                return;
            }

            this.Tooltip = Strings.DeviceConnected;

            // These checks read RelatedSensor directly, not the view model flags. In other alarm
            // modes the text therefore still reflects the live sensor.
            if (this.RelatedSensor.IsNoAnswer)
            {
                this.Tooltip += " - " + Strings.CIAS_NoAnswer;
            }
            else if (this.RelatedSensor.IsPreAlarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_PreAlarmed;
            }
            else if (this.RelatedSensor.IsAlarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_Alarmed;
            }
            else if (this.RelatedSensor.IsTamper)
            {
                this.Tooltip += " - " + Strings.CIAS_Tamper;
            }
            else if (this.RelatedSensor.IsFault)
            {
                this.Tooltip += " - " + Strings.CIAS_Fault;
            }
            else if (this.RelatedSensor.IsFenceClimb)
            {
                this.Tooltip += " - " + Strings.CIAS_FenceClimbing;
            }
            else if (this.RelatedSensor.IsFenceAlarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_FenceAlarm;
            }
            else if (this.RelatedSensor.IsFencePrealarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_FencePreAlarm;
            }
            else if (this.RelatedSensor.IsCutAlarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_CutAlarm;
            }
            else if (this.RelatedSensor.IsCutPrealarmed)
            {
                this.Tooltip += " - " + Strings.CIAS_CutPreAlarm;
            }

            // The pin point is shown only for Dead22Channel sensors and only when it is not -1.
            // For example, a connected sensor that is pre-alarmed with pin point 7 gives
            // DeviceConnected + " - " + CIAS_PreAlarmed + " - " + CIAS_PinPoint + ": 7".
            if (this.RelatedSensor.PinPoint != -1 && this.RelatedSensor.SensorType == CIASSensorType.Dead22Channel)
            {
                this.Tooltip += " - " + Strings.CIAS_PinPoint + ": " + this.RelatedSensor.PinPoint;
            }
        }

        /// <summary>
        /// Maps one status change onto a single flag. e.NewValue selects which status changed, and
        /// the boolean is taken from a BooleanStatusEventArgs built from e.Status.
        /// </summary>
        private void RelatedSensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            var stringeArgs = new BooleanStatusEventArgs(e.Status, false);

            // Flag updates and the tooltip refresh run through the dispatcher and only while the
            // instance is not disposed.
            this.dispatcher.SafeAccessAsync(() => 
            {
                switch (e.NewValue)
                {
                    // A sensor-level connection change still needs the device to be connected. A
                    // true status on a disconnected device leaves IsConnected false.
                    case CIASSensorStatus.Connection:
                        this.IsConnected = this.RelatedSensor.IsConnected && stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.NoAnswer:
                        this.IsNoAnswer = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.PreAlarm:
                        this.IsPreAlarmed = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.Alarm:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.Fault:
                        this.IsFault = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.Tamper:
                        this.IsTamper = stringeArgs.NewValue;
                        break;
                    // Synthetic, fence, cut and input alarms all write IsAlarmStatus, so the most
                    // recent of these events decides the flag.
                    case CIASSensorStatus.SyntheticAlarmDual2:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.SyntheticAlarmDual3:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.FenceAlarmStatus:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.CutAlarmStatus:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    case CIASSensorStatus.InputAlarmStatus:
                        this.IsAlarmStatus = stringeArgs.NewValue;
                        break;
                    // Status kinds not listed here change no flag, but they still refresh the
                    // tooltip below.
                    case CIASSensorStatus.ReportPinPoint:
                        // Nothing to do with this kind of status
                        break;
                }

                this.SetTooltip();
            }, () => false == this.disposed);
        }

        /// <summary>
        /// When the SDK publishes the sensor this perimeter refers to, for example after it
        /// reconnects or is re-created, the whole view is rebound to it. The resource and alarm
        /// mode already in use are passed back into Initialize.
        /// </summary>
        private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var resource = e.Resource as ICIASSensor;
            if (resource != null && this.Resource != null)
            {
                // Only sensors whose Uid equals this perimeter's SensorID are of interest; other
                // resources and non-sensor resources are ignored.
                if (this.Resource.SensorID == resource.Uid)
                {
                    this.dispatcher.SafeAccessAsync(() =>
                    {
                        this.Initialize(this.Resource, this.ParentLayerViewModel,
                                        this.AlarmMode);
                    }, () => false == this.disposed);
                }
            }
        }

        /// <summary>
        /// Marks the perimeter expired when its sensor leaves the SDK. The sensor subscriptions are
        /// left in place until the next Initialize or Dispose.
        /// </summary>
        private void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var resource = e.Resource as ICIASSensor;
            if (resource != null && this.Resource != null)
            {
                if (this.Resource.SensorID == resource.Uid)
                {
                    this.dispatcher.SafeAccessAsync(() =>
                        {
                            this.IsExpiredRelatedResource = true;
                            this.Tooltip = Strings.ResourceExpired;
                            // Raised explicitly so bindings refresh even if the flag was already
                            // true.
                            this.OnPropertyChanged(() => this.IsExpiredRelatedResource);
                        }, () => false == this.disposed);
                }
            }
        }

        /// <summary>
        /// An unavailable module forces the perimeter to disconnected. When the module becomes
        /// available again, connection is recomputed from the device and sensor flags rather than
        /// simply set to true.
        /// </summary>
        private void Module_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
            {
                if (!e.NewValue)
                {
                    this.IsConnected = false;
                }
                else
                {
                    this.IsConnected = this.RelatedSensor.IsConnected && this.RelatedSensor.IsSensorConnected;
                }

                this.SetTooltip();

            }, () => false == this.disposed);
        }

        /// <summary>
        /// Recomputes connection from the entity that raised the event together with the
        /// sensor-level flag, then refreshes the tooltip.
        /// </summary>
        private void RelatedSensor_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
                {
                    this.IsConnected = e.Entity.IsConnected && this.RelatedSensor.IsSensorConnected;
                    this.OnPropertyChanged(() => this.IsConnected);
                    this.SetTooltip();
                }, () => false == this.disposed);
        }


        #region [        Copy from Map Camera PTZ, Map Camera and Map CIAS properties (copy, cant inherit)         ]

        /// <summary>
        /// Sets the label thickness and then rebuilds the label data and view model from the
        /// resource's alias.
        /// </summary>
        public void AddLabel()
        {
            this.Tickness = 12;
            this.FillLabelResource();
        }

        /// <summary>
        /// Set only by the public Initialize; the SDK handlers read it and skip their work while it
        /// is null.
        /// </summary>
        public IMapCIASSioux Resource { get; private set; }

        /// <summary>
        /// Overwrites the resource's label settings with defaults: the alias as text, no rotation,
        /// a fixed font at size 16, black and plain. It then places the label under the shape and
        /// replaces the label view model.
        /// </summary>
        private void FillLabelResource()
        {
            this.Resource.Label.Alias = this.Resource.Alias;
            this.Resource.Label.Text = this.Resource.Alias;
            this.Resource.Label.AngularSize = 0;
            this.Resource.Label.RotationAngle = 0;
            this.Resource.Label.FontFamilyName = "Arial";
            this.Resource.Label.FontSize = 16;
            this.Resource.Label.ForegroundColor = Colors.Black;
            this.Resource.Label.Bold = false;
            this.Resource.Label.Italic = false;
            this.Resource.Label.Underlined = false;
            this.Resource.Label.GripSize = this.Resource.GripSize;

            // The label is placed 20 units left of and 20 below the first vertex with the largest
            // Y. For example, vertexes (0,0), (30,40), (60,40) give the position (10, 60). At
            // least one vertex is needed, since Max is taken over them.
            this.Resource.Label.Position = new Point(this.Resource.Shape.Vertexes.FirstOrDefault(point => point.PointY == this.Resource.Shape.Vertexes.Max(p => p.PointY)).PointX - 20,
                                                    this.Resource.Shape.Vertexes.Max(point => point.PointY) + 20);

            if (this.LabelVM != null)
            {
                // The old label is taken off the parent layer's items before it is disposed, so it
                // does not stay on the map.
                this.ParentLayerViewModel.MapObjectItems.Remove(this.LabelVM);
                this.LabelVM.Dispose();
            }

            this.LabelVM = this.viewModelRes.GetViewModel<MapLabelDesignerItemViewModel>();
            this.LabelVM.Initialize(this.Resource.Label, this.ParentLayerViewModel, this);
            // The new label starts with the same selectable and selected state as the shape.
            this.LabelVM.IsSelectable = this.IsSelectable;
            this.LabelVM.IsSelected = this.IsSelected;
        }

        /// <summary>
        /// Companion label view model; it is null until Initialize or AddLabel creates it, which is
        /// why every use checks for null.
        /// </summary>
        public MapLabelDesignerItemViewModel LabelVM
        {
            get
            {
                return this.GetPropertyValue(() => this.LabelVM);
            }
            set
            {
                this.SetPropertyValue(() => this.LabelVM, value);
            }
        }

        /// <summary>
        /// Position of the start marker, stored as a Thickness margin whose left and top are offset
        /// by 10 from the first point.
        /// </summary>
        public Thickness StartPoint
        {
            get
            {
                return this.GetPropertyValue(() => this.StartPoint);
            }
            set
            {
                this.SetPropertyValue(() => this.StartPoint, value);
            }
        }

        /// <summary>
        /// Text built by SetTooltip, or set directly to the expired text by the expire handler and
        /// by Initialize when no sensor is found.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return this.GetPropertyValue(() => this.Tooltip);
            }
            set
            {
                this.SetPropertyValue(() => this.Tooltip, value);
            }
        }

        /// <summary>
        /// The sensor resolved from the resource's SensorID; it is null when the SDK has no such
        /// sensor, which marks the perimeter expired.
        /// </summary>
        public ICIASSensor RelatedSensor;

        /// <summary>
        /// True while the sensor's configured type differs from its native type.
        /// </summary>
        public virtual bool IsForcedSensorType
        {
            get
            {
                return this.GetPropertyValue(() => this.IsForcedSensorType);
            }
            set
            {
                this.SetPropertyValue(() => this.IsForcedSensorType, value);
            }
        }

        /// <summary>
        /// Selecting the shape selects its label as well, before the base class handles the change.
        /// </summary>
        protected override void CascadeNotificationIsSelectedChanged(bool newValue)
        {
            if (this.LabelVM != null)
            {
                this.LabelVM.IsSelected = newValue;
            }

            base.CascadeNotificationIsSelectedChanged(newValue);
        }

        /// <summary>
        /// Moves the label by the same vertical delta as the shape, e.g. a move from 100 to 115
        /// adds 15 to LabelVM.Top.
        /// </summary>
        protected override void CascadeNotificationTopPoints(double oldValue, double newValue)
        {
            if (this.LabelVM != null)
                this.LabelVM.Top += newValue - oldValue;

            base.CascadeNotificationTopPoints(oldValue, newValue);
        }

        /// <summary>
        /// Same as the vertical case, applied to LabelVM.Left.
        /// </summary>
        protected override void CascadeNotificationLeftPoints(double oldValue, double newValue)
        {
            if (this.LabelVM != null)
                this.LabelVM.Left += newValue - oldValue;

            base.CascadeNotificationLeftPoints(oldValue, newValue);
        }
        #endregion

        #region [                                                Behaviours                                           ]

        /// <summary>
        /// The status view is enabled only while the shape is not selectable.
        /// </summary>
        public bool CanDeviceStatusView
        {
            get
            {
                return !IsSelectable;
            }
        }

        /// <summary>
        /// Reports why no status can be shown. An expired sensor takes precedence and returns
        /// early. A disconnected one shows its own message, and a connected sensor shows nothing.
        /// </summary>
        public void DeviceStatusView(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (IsExpiredRelatedResource)
            {
                var textMsg = new ShowMetroMessageBoxInsideWindow(Spark.Localization.Strings.MapRelatedSensorRemoved, Spark.Localization.Strings.Info,
                                                                  System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                broker.Broadcast(this, textMsg);
                return;
            }

            if (!IsConnected)
            {
                var textMsg = new ShowMetroMessageBoxInsideWindow(Spark.Localization.Strings.MapRelatedSensorDisconnected, Spark.Localization.Strings.Info,
                                                                  System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                broker.Broadcast(this, textMsg);
            }
        }
        #endregion

        #region Dispose Pattern Methods
        /// <summary>
        /// Managed teardown runs once: the broker subscription, the label, the sensor and module
        /// handlers and the SDK handlers. The flag is set before the base dispose, so guards in
        /// queued dispatcher callbacks see it; a repeated call only forwards to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    //Dispose managed resources.
                    broker.Unsubscribe(this);

                    if (this.LabelVM != null)
                        this.LabelVM.Dispose();

                    // Mirrors the detach in the public Initialize, so the sensor no longer holds
                    // references to this instance.
                    if (this.RelatedSensor != null)
                    {
                        this.RelatedSensor.OnIsConnectedChanged -= this.RelatedSensor_OnIsConnectedChanged;
                        this.RelatedSensor.OnSensorStatusChanged -= this.RelatedSensor_OnSensorStatusChanged;
                        this.RelatedSensor.Module.OnAvailableStatusChanged -= this.Module_OnAvailableStatusChanged;
                    }

                    if (this.clientSdk != null)
                    {               
                        this.clientSdk.OnResourceExpire -= this.ClientSdk_OnResourceExpire;
                        this.clientSdk.OnResourceAppear -= this.ClientSdk_OnResourceAppear;
                    }
                    
            }

                // Indicate that the instance has been disposed.
                this.disposed = true;
                // The base dispose runs after this class has released its own handlers and label.
                base.Dispose(disposing);

                // Release unmanaged resources, Do not reference managed objects in clean-up code.
                this.Release();
            }
            else
            {
                base.Dispose(disposing);
            }
        }
        #endregion

    }
}
