/*
 * A tree-view item that mirrors one ICIASSensor: Initialize attaches it to the entity, copies
 * name, id, type, status flags, icon and tooltip, then subscribes to the sensor's resource and
 * status events. Those events queue work on the dispatcher: a status change reruns SetStatuses and
 * GetTooltip, while a resource change not made locally reruns the whole SetSensorProperties
 * refresh. The disposed flag, shared by Dispose and the queued actions, keeps late callbacks from
 * touching the sensor. Status flags are copied only while the sensor, its parent and its module
 * are all connected and available; otherwise every flag is cleared and PinPoint returns to -1.
 * Dispose detaches both handlers before marking the item disposed.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using System.Windows.Media;
using Spark.Localization;

namespace Spark.Client.Presentation.ComponentModel
{
    public class CIASSensorViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        /// <summary>
        /// Set once by Dispose and read by the conditions handed to SafeAccessAsync, so an action
        /// already queued when the item is disposed does not read Sensor.
        /// </summary>
        bool disposed;     

        #region Constructors

        /// <summary>
        /// Seeds every bound value before Initialize runs, so bindings read defined defaults; the
        /// tooltip starts with the not-connected text until a sensor is attached.
        /// </summary>
        public CIASSensorViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;

            SetInitialPropertyValue(() => Id, string.Empty);
            SetInitialPropertyValue(() => SensorTypeDescription, string.Empty);
            SetInitialPropertyValue(() => IsConnected, false);                        
            SetInitialPropertyValue(() => IsNoAnswer, false);
            SetInitialPropertyValue(() => IsPreAlarmed, false);
            SetInitialPropertyValue(() => IsAlarmStatus, false);                      
            SetInitialPropertyValue(() => IsTamper, false);
            SetInitialPropertyValue(() => IsFault, false);

            // CIAS Quasar Sensor Specific status properties    
            SetInitialPropertyValue(() => IsFenceClimbing, false);
            SetInitialPropertyValue(() => IsFencePreAlarm, false);
            SetInitialPropertyValue(() => IsFenceAlarm, false);
            SetInitialPropertyValue(() => IsCutPreAlarm, false);
            SetInitialPropertyValue(() => IsCutAlarm, false);
            // -1 is the value GetTooltip and SetStatuses treat as "no pin point".
            SetInitialPropertyValue(() => PinPoint, -1L);

            // Forced treeview item
            SetInitialPropertyValue(() => IsForcedSensorType, false);

            SetInitialPropertyValue(() => Tooltip, Strings.DeviceNotConnected);
        }

        #endregion

        #region HierarchicalDeviceTreeViewItemViewModel Overrides
        
        /// <summary>
        /// May be called again with another entity, so handlers on the previous sensor are removed
        /// first; otherwise the old sensor would keep refreshing this item.
        /// </summary>
        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);

            // Unsubscribe to old values
            if (this.Sensor != null)
            {
                // Removal with a fresh delegate works because delegates compare equal by target
                // and method.
                this.Sensor.OnResourceChanged -= new ResourceEventHandler(Sensor_OnResourceChanged);
                this.Sensor.OnSensorStatusChanged -= new EnumStatusEventHandler<CIASSensorStatus>(Sensor_OnSensorStatusChanged);
            }

            if (entity is ICIASSensor)
            {
                // Properties are filled before subscribing, so the first event sees an already
                // populated item.
                Sensor = entity as ICIASSensor;

                SetSensorProperties();

                this.Sensor.OnResourceChanged += new ResourceEventHandler(Sensor_OnResourceChanged);
                this.Sensor.OnSensorStatusChanged += new EnumStatusEventHandler<CIASSensorStatus>(Sensor_OnSensorStatusChanged);
            }
            else
            {
                // Entities that are not CIAS sensors get only the generic icon; no status or
                // tooltip is computed for them.
                Icon = (StreamGeometry)Application.Current.Resources["SrkMapCIASGeneric"];
            }           
        }
        
        /// <summary>
        /// Order matters: SetStatuses must run before GetTooltip, because the tooltip reads
        /// IsConnected and IsNoAnswer as stored by SetStatuses. IsForcedSensorType is computed in
        /// its getter and never stored here, so its change is announced explicitly at the end.
        /// </summary>
        private void SetSensorProperties()
        {
            if (this.Sensor == null)
            {
                return;
            }

            this.Name = Sensor.Name;
            this.Id = Sensor.Id;
            this.SensorType = Sensor.SensorType;
            this.SensorTypeDescription = Sensor.SensorTypeDescription;
            SetStatuses();
            this.Icon = this.GetIcon(SensorType);
            this.Tooltip = this.GetTooltip();
            OnPropertyChanged(() => IsForcedSensorType);
        }

        /// <summary>
        /// Builds the connection text and appends at most one status suffix, chosen by the first
        /// true flag in the else-if order below. No-answer is checked first and hides every other
        /// status. Example: connected, tamper and fault both set gives the connected text plus only
        /// the tamper suffix. Apart from IsConnected and IsNoAnswer, the flags are read straight
        /// from Sensor rather than from this view model, so they are not cleared when the item is
        /// disconnected.
        /// </summary>
        private string GetTooltip()
        {
            string tooltip = string.Empty;
            tooltip = IsConnected ? Strings.DeviceConnected : Strings.DeviceDisconnected;

            if (IsNoAnswer)
            {
                tooltip += " - " + Strings.CIAS_NoAnswer;
            }
            else
            {
                if (this.Sensor.IsAlarmed)
                {
                    tooltip += " - " + Strings.CIAS_Alarmed;
                }
                else if (this.Sensor.IsPreAlarmed)
                {
                    tooltip += " - " + Strings.CIAS_PreAlarmed;
                }
                else if (this.Sensor.IsTamper)
                {
                    tooltip += " - " + Strings.CIAS_Tamper;
                }
                else if (this.Sensor.IsFault)
                {
                    tooltip += " - " + Strings.CIAS_Fault;
                }
                else if (this.Sensor.IsFenceClimb)
                {
                    tooltip += " - " + Strings.CIAS_FenceClimbing;
                }                
                else if (this.Sensor.IsFenceAlarmed)
                {
                    tooltip += " - " + Strings.CIAS_FenceAlarm;
                }
                else if (this.Sensor.IsFencePrealarmed)
                {
                    tooltip += " - " + Strings.CIAS_FencePreAlarm;
                }                
                else if (this.Sensor.IsCutAlarmed)
                {
                    tooltip += " - " + Strings.CIAS_CutAlarm;
                }
                else if (this.Sensor.IsCutPrealarmed)
                {
                    tooltip += " - " + Strings.CIAS_CutPreAlarm;
                }
            }

            // Pin point
            if ((this.Sensor.PinPoint != -1) && (this.Sensor.SensorType == CIASSensorType.SiouxSensor))
            {
                tooltip += " - " + Strings.CIAS_PinPoint + ": " + this.Sensor.PinPoint.ToString();
            }

            return tooltip;
        }

        /// <summary>
        /// Maps the sensor type to a vector icon from the application resources; both microwave
        /// variants share the barrier icon and any unlisted type falls back to the generic one.
        /// </summary>
        private StreamGeometry GetIcon(CIASSensorType type)
        {
            switch (type)
            {
                case CIASSensorType.RadarSensor: return (StreamGeometry)Application.Current.Resources["SrkMapCIASRadar"];
                case CIASSensorType.MicroWaveSensor:
                case CIASSensorType.MicroWaveSensorBaseband: return (StreamGeometry)Application.Current.Resources["SrkMapCIASBarrier"];
                case CIASSensorType.SiouxSensor: return (StreamGeometry)Application.Current.Resources["SrkMapCIASSioux"];
                case CIASSensorType.QuasarKeyboard: return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarKeyboard"];
                case CIASSensorType.QuasarBadgeScanner: return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarBadgeReader"];
                case CIASSensorType.QuasarTelephone: return (StreamGeometry)Application.Current.Resources["SrkMapCIASQuasarPhoneCom"];
                case CIASSensorType.QuasarOutput: return (StreamGeometry)Application.Current.Resources["SrkMapCIASOutput"];
                default: return (StreamGeometry)Application.Current.Resources["SrkMapCIASGeneric"];
            }
        }

        /// <summary>
        /// Derives the view model's flags from the sensor, gated by connection. A missing parent or
        /// module means disconnected. Otherwise all four conditions must hold. Example: parent
        /// connected, sensor connected, sensor link connected but module unavailable gives
        /// IsConnected false, and every flag below is cleared.
        /// </summary>
        private void SetStatuses()
        {
            if (this.Sensor == null)
            {
                return;
            }

            // No existing Crm Parent or IoController parent
            if ((this.Sensor.Parent == null) || (this.Sensor.Module == null))
            {
                IsConnected = false;
            }
            else
            {
                IsConnected = this.Sensor.Parent.IsConnected && this.Sensor.IsConnected && this.Sensor.IsSensorConnected && this.Sensor.Module.IsAvailable;
            }

            if (IsConnected)
            {
                // The aggregate alarm covers the generic, fence and cut alarms; e.g. only a cut
                // alarm sets both IsAlarmStatus and IsCutAlarm. IsPreAlarmed aggregates the three
                // pre-alarms the same way.
                IsAlarmStatus = this.Sensor.IsAlarmed || this.Sensor.IsFenceAlarmed || this.Sensor.IsCutAlarmed;
                IsPreAlarmed = this.Sensor.IsPreAlarmed || this.Sensor.IsCutPrealarmed || this.Sensor.IsFencePrealarmed;
                IsFault = this.Sensor.IsFault;
                IsTamper = this.Sensor.IsTamper;
                IsNoAnswer = this.Sensor.IsNoAnswer;
                IsFenceClimbing = this.Sensor.IsFenceClimb;
                IsFencePreAlarm = this.Sensor.IsFencePrealarmed;
                IsFenceAlarm = this.Sensor.IsFenceAlarmed;
                IsCutPreAlarm = this.Sensor.IsCutPrealarmed;
                IsCutAlarm = this.Sensor.IsCutAlarmed;
                PinPoint = this.Sensor.PinPoint;
            }
            else
            {
                // While disconnected, no alarm state is shown, whatever the sensor reports.
                IsAlarmStatus = false;
                IsPreAlarmed = false;
                IsFault = false;
                IsTamper = false;
                IsNoAnswer = false;
                IsFenceClimbing = false;
                IsFencePreAlarm = false;
                IsFenceAlarm = false;
                IsCutPreAlarm = false;
                IsCutAlarm = false;
                PinPoint = -1L;
            }
        }
        #endregion

        #region Properties

        public string Tooltip
        {
            get { return GetPropertyValue(() => Tooltip); }
            set { SetPropertyValue(() => Tooltip, value); }
        }

        /// <summary>
        /// The attached sensor, kept as a bound property; Initialize, the event handlers and
        /// Dispose all work through it.
        /// </summary>
        public ICIASSensor Sensor
        {
            get { return GetPropertyValue(() => Sensor); }
            set { SetPropertyValue(() => Sensor, value); }
        }

        public string Id
        {
            get { return GetPropertyValue(() => Id); }
            set { SetPropertyValue(() => Id, value); }
        }

        public CIASSensorType SensorType
        {
            get { return GetPropertyValue(() => SensorType); }
            set { SetPropertyValue(() => SensorType, value); }
        }

        public string SensorTypeDescription
        {
            get { return GetPropertyValue(() => SensorTypeDescription); }
            set { SetPropertyValue(() => SensorTypeDescription, value); }
        }

        /// <summary>
        /// Indicate if something is wrong with the external sensor
        /// </summary>
        public virtual bool IsNoAnswer
        {
            get { return GetPropertyValue(() => IsNoAnswer); }
            set { SetPropertyValue(() => IsNoAnswer, value); }
        }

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

        /// <summary>
        /// Indicate if someone is climbing on the fence
        /// </summary>
        public virtual bool IsFenceClimbing
        {
            get { return GetPropertyValue(() => IsFenceClimbing); }
            set { SetPropertyValue(() => IsFenceClimbing, value); }
        }

        /// <summary>
        /// Indicate if there are a fence preAlarm
        /// </summary>
        public virtual bool IsFencePreAlarm
        {
            get { return GetPropertyValue(() => IsFencePreAlarm); }
            set { SetPropertyValue(() => IsFencePreAlarm, value); }
        }

        /// <summary>
        /// Indicate if raises an alarm because of the fence
        /// </summary>
        public virtual bool IsFenceAlarm
        {
            get { return GetPropertyValue(() => IsFenceAlarm); }
            set { SetPropertyValue(() => IsFenceAlarm, value); }
        }

        /// <summary>
        /// Indicate if there is a cut preAlarm
        /// </summary>
        public virtual bool IsCutPreAlarm
        {
            get { return GetPropertyValue(() => IsCutPreAlarm); }
            set { SetPropertyValue(() => IsCutPreAlarm, value); }
        }
        
        /// <summary>
        /// Indicate if raises an alarm because of the cut
        /// </summary>
        public virtual bool IsCutAlarm
        {
            get { return GetPropertyValue(() => IsCutAlarm); }
            set { SetPropertyValue(() => IsCutAlarm, value); }
        }

        /// <summary>
        /// Indicate if the sensor has been pulled out.
        /// </summary>
        public bool IsTamper
        {
            get { return GetPropertyValue(() => IsTamper); }
            set { { SetPropertyValue(() => IsTamper, value); } }
        }

        /// <summary>
        /// Indicate if there is an other defect.
        /// </summary>
        public bool IsFault
        {
            get { return GetPropertyValue(() => IsFault); }
            set { { SetPropertyValue(() => IsFault, value); } }
        }

        /// <summary>
        /// Pin point number of the alarm site
        /// </summary>
        public virtual long PinPoint
        {
            get { return GetPropertyValue(() => PinPoint); }
            set { SetPropertyValue(() => PinPoint, value); }
        }

        /// <summary>
        /// Indicates whether the sensor type has been forced because it is not correct in configuration.
        /// </summary>
        public virtual bool IsForcedSensorType
        {
            // Computed on every read: true when either the type or its description differs from
            // the native values the sensor reports. Because nothing stores it, SetSensorProperties
            // raises its change notification by hand.
            get { return ((Sensor.SensorTypeDescription != Sensor.NativeSensorTypeDescription) || (Sensor.SensorType != Sensor.NativeSensorType)); }
            set { SetPropertyValue(() => IsForcedSensorType, value); }
        }
        #endregion

        #region Events handlers

        /// <summary>
        /// A status change refreshes only the flags and the tooltip; name, type and icon stay as
        /// they were. The work is queued through the dispatcher with a condition instead of running
        /// on the raising thread.
        /// </summary>
        void Sensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            // Test if the sensor hasn't been disposed before accessing any sensor properties
            dispatcher.SafeAccessAsync(new Action(() =>
           {
                SetStatuses();
                Tooltip = GetTooltip();
            }), () => !disposed);
        }

        /// <summary>
        /// Changes flagged as made locally are ignored, so only external resource changes trigger a
        /// full refresh.
        /// </summary>
        void Sensor_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            if (e.Resource.IsLocallyChanged)
            {
                return;
            }

            // Test if the sensor hasn't been disposed before accessing any sensor properties
            dispatcher.SafeAccessAsync(new Action(() =>
            {
                // Unlike the status handler, the condition also requires Sensor to be set, because
                // SetSensorProperties reads it.
                SetSensorProperties();
            }), () => ((!disposed) && (Sensor != null)));
        }
        #endregion
        /// <summary>
        /// Left empty: a sensor item has no child nodes in the tree.
        /// </summary>
        protected override void CreateChildrenList()
        {            
        }

        /// <summary>
        /// Runs its body only once. Handlers are detached only on an explicit dispose, but disposed
        /// is set on both paths so queued dispatcher actions stop either way. The base dispose is
        /// always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (this.Sensor != null)
                    {
                        this.Sensor.OnResourceChanged -= new ResourceEventHandler(Sensor_OnResourceChanged);
                        this.Sensor.OnSensorStatusChanged -= new EnumStatusEventHandler<CIASSensorStatus>(Sensor_OnSensorStatusChanged);
                    }
                }
                
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }    
}
