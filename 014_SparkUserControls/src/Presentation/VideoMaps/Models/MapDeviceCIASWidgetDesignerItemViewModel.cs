/*
 * Keeps a map widget's view model in step with the live CIAS sensor it stands for, showing
 * connection, alarm states, an icon and a tooltip. Initialize looks the sensor up through the
 * client SDK, copies its current state and subscribes to its events. The handlers then marshal
 * each change onto the dispatcher and rebuild the tooltip. Resource appear and expire events from
 * the SDK re-run Initialize or mark the widget as expired. Dispose removes the sensor
 * subscriptions and sets the disposed flag that every dispatched update is gated on.
 */
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using System.Windows;
using System.Windows.Media;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    public class MapDeviceCIASWidgetDesignerItemViewModel : MapDeviceBaseDesignerItemViewModel, IDisposable
    {
        /// <summary>
        /// Separate SDK instance created from the factory in the constructor and used only to
        /// resolve the sensor by its ID.
        /// </summary>
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// Passed as the gate for every SafeAccessAsync call, so updates queued for this item see
        /// whether Dispose has run.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Live sensor resolved in Initialize; null when the lookup fails. The three event
        /// subscriptions hang off this reference and must be removed from the same instance.
        /// </summary>
        private ICIASSensor relatedSensor;
        /// <summary>
        /// Sensor, parent and alarm mode are kept so ClientSdk_OnResourceAppear can replay
        /// Initialize with the same arguments.
        /// </summary>
        private IMapCIASWidget sensor;
        private IMapLayerViewModel parent;
        private AlarmMode alarmMode;

        public MapDeviceCIASWidgetDesignerItemViewModel(IMessageBroker broker,
                                                  IViewModelResolver viewModelResolver,
                                                  ISmartDispatcher dispatcher,
                                                  IClientSdkFactory clientSdkFactory,
                                                  ISystemTouchSupported systemTouchSupported,
                                                  ICommonSettingsFactory commonSettingsFactory)
            : base(broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory)
        {
            this.clientSdk = clientSdkFactory.Create();

            disposed = false;

            SetInitialPropertyValue(() => IsConnected, false);
            SetInitialPropertyValue(() => IsAlarmStatus, false);
            SetInitialPropertyValue(() => IsPreAlarmed, false);
            SetInitialPropertyValue(() => IsTamper, false);
            SetInitialPropertyValue(() => IsNoAnswer, false);
            SetInitialPropertyValue(() => IsFault, false);

            SetInitialPropertyValue(() => IsExpiredRelatedResource, false);
            
            SetInitialPropertyValue(() => Tooltip, Strings.DeviceNotConnected);
            SetInitialPropertyValue(() => Icon, () => { return null; });

            SetInitialPropertyValue(() => IsForcedSensorType, false);

            // Going offline clears all five status flags and raises a change for each, so a
            // disconnected widget never keeps showing an alarm, tamper, fault or no-answer state
            // left from before.
            GetPropertyMetadata(() => IsConnected).OnChanged(pcv =>
            {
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
        }

        public void Initialize(IMapCIASWidget sensor, IMapLayerViewModel parent, AlarmMode alarmMode)
        {
            // Both arguments are needed, so a missing one leaves the item and its subscriptions
            // exactly as they were.
            if (sensor == null || parent == null)
            {
                return;
            }

            base.Initialize(sensor, parent, alarmMode);

            this.sensor = sensor;
            this.parent = parent;
            this.alarmMode = alarmMode;

            // Handlers are removed from the previous sensor before a new lookup, so calling
            // Initialize again (as the resource-appear handler does) does not stack duplicate
            // subscriptions.
            if (relatedSensor != null)
            {
                relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;

                relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;

                relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
            }

            relatedSensor = clientSdk.GetResource<ICIASSensor>(sensor.SensorID);

            if (relatedSensor != null)
            {
                relatedSensor.OnIsConnectedChanged += RelatedSensor_OnIsConnectedChanged;

                // Counts as connected only when both the sensor and its IsSensorConnected flag are
                // true.
                IsConnected = relatedSensor.IsConnected && relatedSensor.IsSensorConnected;

                IsExpiredRelatedResource = false;

                Icon = GetIconType(relatedSensor.SensorType);

                // True when the sensor's current type differs from its native type, for example
                // after it has been set to another type by hand.
                IsForcedSensorType = relatedSensor.SensorType != relatedSensor.NativeSensorType;

                // Reads the base AlarmMode property, not the alarmMode argument. Status flags and
                // the status and module subscriptions are only set up in Normal mode; in any other
                // mode only the connection event is followed.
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

                SetTooltip();
            }
            else
            {
                // A sensor that cannot be resolved is shown as disconnected and expired, with the
                // generic icon. It stays that way until a matching resource-appear event runs
                // Initialize again.
                IsConnected = false;

                IsExpiredRelatedResource = true;

                Icon = (StreamGeometry)Application.Current.Resources["SrkMapCIASGeneric"];
                Tooltip = Strings.ResourceExpired;
            }

            Initialize();
        }

        #region Private methods

        /// <summary>
        /// Four sensor types have their own map geometry; any other type falls back to the generic
        /// CIAS icon. Each key is looked up in the application resources.
        /// </summary>
        private StreamGeometry GetIconType(CIASSensorType type)
        {
            switch (type)
            {
                case CIASSensorType.QuasarKeyboard:
                    return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarKeyboard"];
                case CIASSensorType.QuasarBadgeReader:
                    return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarBadgeReader"];
                case CIASSensorType.QuasarPhoneCom:
                    return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarPhoneCom"];
                case CIASSensorType.Output:
                    return (StreamGeometry)Application.Current.Resources["SrkMapCIASOutput"];

                default:
                    return (StreamGeometry)Application.Current.Resources["SrkMapCIASGeneric"];
            }
        }

        /// <summary>
        /// Priority: expired, then disconnected, then connected with at most one suffix. Suffixes
        /// are checked in the order no-answer, pre-alarm, alarm, tamper, fault, so a sensor that is
        /// both alarmed and tampered shows only the alarm suffix. The suffix flags are read from
        /// relatedSensor, not from this item's properties. relatedSensor is only reached after the
        /// expired and disconnected checks.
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

        #endregion

        #region Sensor event handlers

        private void RelatedSensor_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // The update runs through the dispatcher because the SDK event may be raised off the
            // UI thread. The sender entity's IsConnected is combined with the stored sensor's
            // IsSensorConnected.
            dispatcher.SafeAccessAsync(() =>
            {
                IsConnected = e.Entity.IsConnected && relatedSensor.IsSensorConnected;

                OnPropertyChanged(() => IsConnected);

                SetTooltip();
            }, () => { return !disposed; });
        }

        private void RelatedSensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            // Wraps the enum status event into a BooleanStatusEventArgs. Its NewValue becomes the
            // flag for whichever status e.NewValue names.
            BooleanStatusEventArgs status = new BooleanStatusEventArgs(e.Status, false, false);

            dispatcher.SafeAccessAsync(() =>
            {
                // Each status value updates only its own flag. For example, a Tamper event sets
                // IsTamper and leaves IsAlarmStatus as it is. Unlisted statuses change nothing,
                // but the tooltip is still rebuilt.
                switch (e.NewValue)
                {
                    case CIASSensorStatus.Connected:
                        // Connected is the only case that also needs the sensor-level IsConnected
                        // to be true.
                        IsConnected = relatedSensor.IsConnected && status.NewValue;
                        break;
                    case CIASSensorStatus.NoAnswer:
                        IsNoAnswer = status.NewValue;
                        break;
                    case CIASSensorStatus.PreAlarmed:
                        IsPreAlarmed = status.NewValue;
                        break;
                    case CIASSensorStatus.Alarmed:
                        IsAlarmStatus = status.NewValue;
                        break;
                    case CIASSensorStatus.Fault:
                        IsFault = status.NewValue;
                        break;
                    case CIASSensorStatus.Tamper:
                        IsTamper = status.NewValue;
                        break;
                    default:
                        break;
                }

                SetTooltip();
            }, () => { return !disposed; });
        }

        private void Module_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                // If the module becomes unavailable, the widget is forced offline, which through
                // the constructor's hook clears the status flags. When the module returns, the
                // connection is recomputed from the sensor instead of being set to true.
                if (!e.NewValue)
                {
                    IsConnected = false;
                }
                else
                {
                    IsConnected = relatedSensor.IsConnected && relatedSensor.IsSensorConnected;
                }

                SetTooltip();
            }, () => { return !disposed; });
        }

        #endregion

        #region ClientSdk Events

        protected override void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            ICIASSensor widget = e.Resource as ICIASSensor;

            if (widget != null)
            {
                // Only a resource whose Uid matches the stored SensorID triggers a full
                // re-initialization, which resolves the sensor again and resubscribes.
                if (sensor?.SensorID == widget.Uid)
                {
                    Initialize(sensor, parent, alarmMode);
                }
            }
        }

        protected override void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            ICIASSensor widget = e.Resource as ICIASSensor;

            if (widget != null)
            {
                // Matches against the resolved sensor, so nothing happens while no sensor has been
                // resolved.
                if (relatedSensor?.Uid == widget.Uid)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        // Marks the widget expired and sets the expired tooltip. IsConnected and
                        // the subscriptions are left as they are, and SetTooltip will keep
                        // returning the expired text from now on.
                        IsExpiredRelatedResource = true;
                        Tooltip = Strings.ResourceExpired;

                        OnPropertyChanged(() => IsExpiredRelatedResource);
                    }, () => { return !disposed; });
                }
            }
        }

        #endregion

        #region Public properties

        public bool IsAlarmStatus
        {
            get { return GetPropertyValue(() => IsAlarmStatus); }
            set { SetPropertyValue(() => IsAlarmStatus, value); }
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

        public StreamGeometry Icon
        {
            get { return GetPropertyValue(() => Icon); }
            protected set { SetPropertyValue(() => Icon, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Enabled only while the item is not selectable.
        /// </summary>
        public bool CanDeviceStatusView
        {
            get { return !IsSelectable; }
        }

        /// <summary>
        /// Clicking only ever shows an information box: one for a removed sensor, which returns
        /// early, and one for a disconnected sensor. A connected, unexpired sensor produces no
        /// message.
        /// </summary>
        public void DeviceStatusView(Spark.Utils.MVVM.Behaviour.PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (IsExpiredRelatedResource)
            {
                ShowMetroMessageBoxInsideWindow message = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorRemoved,
                    Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information, 0);
                broker.Broadcast(this, message);
                return;
            }

            if (!IsConnected)
            {
                ShowMetroMessageBoxInsideWindow message = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedSensorDisconnected,
                    Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information, 0);
                broker.Broadcast(this, message);
            }
        }

        #endregion

        /// <summary>
        /// Subscriptions are only removed on the first call with disposing true. The disposed flag
        /// stops repeat calls from doing it again, while base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (relatedSensor != null)
                    {
                        relatedSensor.OnIsConnectedChanged -= RelatedSensor_OnIsConnectedChanged;

                        relatedSensor.OnSensorStatusChanged -= RelatedSensor_OnSensorStatusChanged;

                        relatedSensor.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
                    }
                }

                // Set even when not disposing, so updates queued later through SafeAccessAsync see
                // the item as disposed.
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
