/*
 * Keeps a map designer item in step with the CIAS sensor linked to a radar, exposing its
 * connection and alarm flags and a tooltip for binding. The constructor sets every flag to false
 * with a not-connected tooltip and wires change handlers that copy each flag to ShapeVM.
 * Initialize resolves the sensor from the radar's SensorID, seeds the flags from it and subscribes
 * to sensor and module events. Those handlers queue their updates on the dispatcher, skip them
 * once disposed, and rebuild the tooltip. Resource appear and expire events re-run Initialize or
 * mark the item expired, and Dispose detaches the sensor handlers.
 */
using System.Windows;

using Spark;

using Spark.Client.Sdk;

using Spark.DAL;

using Spark.Localization;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;

using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    public class MapDeviceCIASRadarDesignerItemViewModel : MapDeviceFOVDesignerItemViewModel
    {
        #region Attributes
        /// <summary>
        /// Created from the factory and used only to resolve the related sensor by ID.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Read by each dispatcher guard, so updates queued before Dispose are dropped once this is
        /// true.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Sensor whose events are subscribed; replaced on each Initialize, and null when the ID
        /// resolves to nothing.
        /// </summary>
        private ICIASSensor relatedSensor;
        /// <summary>
        /// The radar, parent and alarm mode are kept so a resource-appear event can repeat
        /// Initialize with the same arguments.
        /// </summary>
        private IMapCIASRadar radar;
        private IMapLayerViewModel parent;
        private AlarmMode alarmMode;
        #endregion Attributes
        #region Constructors
        public MapDeviceCIASRadarDesignerItemViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory)
        {
            this.clientSdk = clientSdkFactory.Create();
            this.disposed = false;

            SetInitialPropertyValue(() => IsConnected, false);
            SetInitialPropertyValue(() => IsNoAnswer, false);
            SetInitialPropertyValue(() => IsPreAlarmed, false);
            SetInitialPropertyValue(() => IsAlarmStatus, false);
            SetInitialPropertyValue(() => IsTamper, false);
            SetInitialPropertyValue(() => IsFault, false);
            SetInitialPropertyValue(() => IsExpiredRelatedResource, false);
            SetInitialPropertyValue(() => IsForcedSensorType, false);
            SetInitialPropertyValue(() => Tooltip, Strings.DeviceNotConnected);

            // Losing the connection also clears every alarm flag, so the shape does not keep
            // showing a stale alarm or fault; each cleared flag raises its own change notification
            // explicitly.
            GetPropertyMetadata(() => IsConnected)
                .OnChanged(pcv =>
                {
                    this.ShapeVM.IsConnected = pcv.NewValue;
                    if (!pcv.NewValue)
                    {
                        this.IsPreAlarmed = false;
                        this.IsAlarmStatus = false;
                        this.IsTamper = false;
                        this.IsFault = false;
                        this.IsNoAnswer = false;
                        OnPropertyChanged(() => IsPreAlarmed);
                        OnPropertyChanged(() => IsAlarmStatus);
                        OnPropertyChanged(() => IsTamper);
                        OnPropertyChanged(() => IsFault);
                        OnPropertyChanged(() => IsNoAnswer);
                    }
                });

            GetPropertyMetadata(() => IsNoAnswer)
                .OnChanged(pcv => this.ShapeVM.IsNoAnswer = pcv.NewValue);

            GetPropertyMetadata(() => IsAlarmStatus)
                .OnChanged(pcv => this.ShapeVM.IsAlarmStatus = pcv.NewValue);

            GetPropertyMetadata(() => IsPreAlarmed)
                .OnChanged(pcv => this.ShapeVM.IsPreAlarmed = pcv.NewValue);

            GetPropertyMetadata(() => IsTamper)
                .OnChanged(pcv => this.ShapeVM.IsTamper = pcv.NewValue);

            GetPropertyMetadata(() => IsFault)
                .OnChanged(pcv => this.ShapeVM.IsFault = pcv.NewValue);
        }
        #endregion Constructors
        #region Methods
        public void Initialize(IMapCIASRadar radar, IMapLayerViewModel parent, AlarmMode alarmMode)
        {
            // With a null radar or parent nothing is set up, not even the base item.
            if (radar == null || parent == null)
                return;

            base.Initialize(radar, parent, alarmMode);

            this.radar = radar;
            this.parent = parent;
            this.alarmMode = alarmMode;

            // Detaches from the previous sensor before it is replaced, so a repeated Initialize,
            // for example after the sensor reappears, does not leave a stale sensor's events
            // driving this item.
            if (relatedSensor != null)
            {
                relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;
                relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;
                relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
            }

            relatedSensor = clientSdk.GetResource<ICIASSensor>(radar.SensorID);
            if (relatedSensor != null)
            {
                // Both must hold: a sensor whose entity is connected but whose IsSensorConnected
                // is false shows as disconnected.
                IsConnected = relatedSensor.IsConnected && relatedSensor.IsSensorConnected;
                IsExpiredRelatedResource = false;
                // Flags a sensor whose configured type differs from its native type.
                IsForcedSensorType = (relatedSensor.SensorType != relatedSensor.NativeSensorType);

                // Live status flags are seeded and status and module events followed only in
                // Normal mode; in any other mode those flags keep their prior values and only
                // connection changes are tracked.
                if (this.AlarmMode == AlarmMode.Normal)
                {
                    IsAlarmStatus = relatedSensor.IsAlarmed;
                    IsPreAlarmed = relatedSensor.IsPreAlarmed;
                    IsTamper = relatedSensor.IsTamper;
                    IsFault = relatedSensor.IsFault;
                    IsNoAnswer = relatedSensor.IsNoAnswer;

                    relatedSensor.OnSensorStatusChanged += RelatedSensor_OnSensorStatusChanged;
                    relatedSensor.Module.OnAvailableStatusChanged += Module_OnAvailableStatusChanged;
                }

                // Built after the flags are seeded, so the first tooltip already reflects the
                // sensor's current state.
                SetTooltip();

                relatedSensor.OnIsConnectedChanged += RelatedSensor_OnIsConnectedChanged;
            }
            else
            {
                // An ID that resolves to no sensor is treated as an expired resource rather than a
                // plain disconnection.
                IsConnected = false;
                IsExpiredRelatedResource = true;
                Tooltip = Strings.ResourceExpired;
            }

            // Raised explicitly, even when the value did not change, so bindings re-read the
            // connection state after every initialization.
            OnPropertyChanged(() => IsConnected);
        }

        /// <summary>
        /// Precedence is expired, then disconnected, then connected with at most one status suffix,
        /// taken first in the order no answer, pre-alarm, alarm, tamper, fault. For example, a
        /// connected sensor in both pre-alarm and fault gets DeviceConnected + " - " +
        /// CIAS_PreAlarmed. The suffix reads the sensor itself, not this item's flags, so it
        /// reflects live status even outside Normal mode.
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
            }
            else if (relatedSensor.IsPreAlarmed)
            {
                Tooltip += " - " + Strings.CIAS_PreAlarmed;
            }
            else if (relatedSensor.IsAlarmed)
            {
                Tooltip += " - " + Strings.CIAS_Alarmed;
            }
            else if (relatedSensor.IsTamper)
            {
                Tooltip += " - " + Strings.CIAS_Tamper;
            }
            else if (relatedSensor.IsFault)
            {
                Tooltip += " - " + Strings.CIAS_Fault;
            }
        }

        /// <summary>
        /// Re-initializes only when the appearing resource is a CIAS sensor whose Uid matches the
        /// radar's SensorID; before any Initialize the radar is null and nothing matches.
        /// </summary>
        protected override void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var relatedResource = e.Resource as ICIASSensor;
            if (relatedResource != null && this.radar?.SensorID == relatedResource.Uid)
                Initialize(radar, parent, alarmMode);
        }

        protected override void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var relatedResource = e.Resource as ICIASSensor;
            if (relatedResource != null && this.radar?.SensorID == relatedResource.Uid)
            {
                // Only the expired flag and tooltip change here; IsConnected and the sensor
                // subscriptions stay as they were.
                this.dispatcher.SafeAccessAsync(() =>
                {
                    IsExpiredRelatedResource = true;
                    Tooltip = Strings.ResourceExpired;
                    OnPropertyChanged(() => IsExpiredRelatedResource);
                },
                () => !this.disposed);
            }
        }

        void Module_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
                {
                    // An unavailable module forces the item offline; a module that becomes
                    // available again recomputes the connection from the sensor's two flags.
                    if (!e.NewValue)
                    {
                        IsConnected = false;
                    }
                    else
                    {
                        IsConnected = this.relatedSensor.IsConnected && this.relatedSensor.IsSensorConnected;
                    }

                    SetTooltip();
                },
                () => !disposed);
        }

        private void RelatedSensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            // The status is converted once, outside the queued action, and its NewValue supplies
            // the flag value, while e.NewValue picks which flag to set.
            var status = new BooleanStatusEventArgs(e.Status, false, false);
            dispatcher.SafeAccessAsync(() =>
                {
                    switch (e.NewValue)
                    {
                        case CIASSensorStatus.Connected:
                            // The Connected status is still combined with the sensor entity's own
                            // connection, matching the rule used in Initialize.
                            IsConnected = relatedSensor.IsConnected && status.NewValue;
                            break;
                        case CIASSensorStatus.NoAnswer:
                            IsNoAnswer = status.NewValue;
                            break;
                        case CIASSensorStatus.PreAlarm:
                            IsPreAlarmed = status.NewValue;
                            break;
                        case CIASSensorStatus.Alarm:
                            IsAlarmStatus = status.NewValue;
                            break;
                        case CIASSensorStatus.Fault:
                            IsFault = status.NewValue;
                            break;
                        case CIASSensorStatus.Tamper:
                            IsTamper = status.NewValue;
                            // Status values without a case set no flag but still refresh the
                            // tooltip below.
                            break;
                    }

                    SetTooltip();
                },
                () => !disposed);
        }

        private void RelatedSensor_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
                {
                    // Takes the entity connection from the event and pairs it with the sensor's
                    // IsSensorConnected.
                    IsConnected = e.Entity.IsConnected && relatedSensor.IsSensorConnected;
                    SetTooltip();
                },
            () => !disposed);
        }
        #endregion Methods
        #region Properties
        public bool IsAlarmStatus
        {
            get { return GetPropertyValue(() => IsAlarmStatus); }
            set { SetPropertyValue(() => IsAlarmStatus, value); }
        }

        public virtual bool IsForcedSensorType
        {
            get { return GetPropertyValue(() => IsForcedSensorType); }
            set { SetPropertyValue(() => IsForcedSensorType, value); }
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
        
        /// <summary>
        /// The status view is offered only while the item is not selectable.
        /// </summary>
        public bool CanDeviceStatusView => !IsSelectable;

        /// <summary>
        /// An expired sensor takes precedence and shows the removed-sensor message; a disconnected
        /// one shows the disconnected message; a connected sensor triggers no message here.
        /// </summary>
        public void DeviceStatusView(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (this.IsExpiredRelatedResource)
            {
                var messageBoxInsideWindow = new Messaging.ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorRemoved, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                broker.Broadcast(this, messageBoxInsideWindow);
                return;
            }

            if (!this.IsConnected)
            {
                var messageBoxInsideWindow = new Messaging.ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorDisconnected, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                broker.Broadcast(this, messageBoxInsideWindow);
            }
        }
        #endregion Properties

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Set before detaching, so any dispatcher action already queued sees the item
                    // as disposed and skips its update.
                    this.disposed = true;
                    if (relatedSensor != null)
                    {
                        relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;
                        relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;
                        relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
                    }

                }
            }

            // Called on every Dispose, including repeated calls and calls with disposing false.
            base.Dispose(disposing);
        }
    }
}
