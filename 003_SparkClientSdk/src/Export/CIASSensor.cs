namespace Spark.Client.Sdk.Export
{
    using System;
    using log4net;
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;

    [ResourceType("ciassensor")]
    internal class CIASSensor : Resource, ICIASSensor
    {
        private static readonly ILog log = LogManager.GetLogger("Spark.Client.Protocol");

        /// <summary>
        /// Initializes a new instance of the <see cref="CIASSensor" /> class.
        /// </summary>
        /// <param name="resourcesFactory">The resources factory.</param>
        public CIASSensor(Factories.ResourcesFactory resourcesFactory) : base(resourcesFactory) { }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [ElementName("id")]
        public string Id
        {
            get
            {
                return GetElementValue(() => Id, string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [ElementName("sensortype")]
        public CIASSensorType SensorType
        {
            get
            {
                return GetElementValue(() => SensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType();
            }
            set
            {
                SetElementValue(() => SensorType, value.ToSdkString().ToUpper());
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [ElementName("sensortypedescription")]
        public string SensorTypeDescription
        {
            get
            {
                return GetElementValue(() => SensorTypeDescription, string.Empty);
            }
            set
            {
                SetElementValue(() => SensorTypeDescription, value);
            }
        }

        /// <summary>
        /// Gets or sets the can force type.
        /// </summary>
        /// <value>The can force type.</value>
        [ElementName("canforcetype")]
        public bool CanForceType
        {
            get
            {
                return GetElementValue(() => CanForceType, "false").ToSdkBool();
            }
            set
            {
                SetElementValue(() => CanForceType, value.ToSdkString());
            }
        }

        /// <summary>
        /// Gets or sets the type of the native sensor.
        /// </summary>
        /// <value>The type of the native sensor.</value>
        [ElementName("nativesensortype")]
        public CIASSensorType NativeSensorType
        {
            get
            {
                return GetElementValue(() => NativeSensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType();
            }
            set
            {
                SetElementValue(() => NativeSensorType, value.ToSdkString());
            }
        }

        /// <summary>
        /// Gets or sets the native sensor type description.
        /// </summary>
        /// <value>The native sensor type description.</value>
        [ElementName("nativesensortypedescription")]
        public string NativeSensorTypeDescription
        {
            get
            {
                return GetElementValue(() => NativeSensorTypeDescription, string.Empty);
            }
            set
            {
                SetElementValue(() => NativeSensorTypeDescription, value);
            }
        }

        /// <summary>
        /// Gets or sets the number device.
        /// </summary>
        /// <value>The number device.</value>
        [ElementName("numberdevice")]
        public UInt16 NumberDevice
        {
            get
            {
                return GetElementValue(() => NumberDevice, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => NumberDevice, value.ToSdkString());
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        [ElementName("connected")]
        public bool IsSensorConnected
        {
            get
            {
                return GetBooleanStatusValue(() => IsSensorConnected, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fault.
        /// </summary>
        /// <value><c>true</c> if this instance is fault; otherwise, <c>false</c>.</value>
        [ElementName("fault")]
        public bool IsFault
        {
            get
            {
                return GetBooleanStatusValue(() => IsFault, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tamper.
        /// </summary>
        /// <value><c>true</c> if this instance is tamper; otherwise, <c>false</c>.</value>
        [ElementName("tamper")]
        public bool IsTamper
        {
            get
            {
                return GetBooleanStatusValue(() => IsTamper, false);
            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is pre alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance is pre alarmed; otherwise, <c>false</c>.</value>
        [ElementName("prealarm")]
        public bool IsPreAlarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsPreAlarmed, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance is alarmed; otherwise, <c>false</c>.</value>
        [ElementName("alarm")]
        public bool IsAlarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsAlarmed, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is no answer.
        /// </summary>
        /// <value><c>true</c> if this instance is no answer; otherwise, <c>false</c>.</value>
        [ElementName("noanswer")]
        public bool IsNoAnswer
        {
            get
            {
                return GetBooleanStatusValue(() => IsNoAnswer, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fence climb.
        /// </summary>
        /// <value><c>true</c> if this instance is fence climb; otherwise, <c>false</c>.</value>
        [ElementName("fenceclimb")]
        public bool IsFenceClimb
        {
            get
            {
                return GetBooleanStatusValue(() => IsFenceClimb, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fence alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance is fence alarmed; otherwise, <c>false</c>.</value>
        [ElementName("fencealarm")]
        public bool IsFenceAlarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsFenceAlarmed, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance fence is pre alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance fence is pre alarmed; otherwise, <c>false</c>.</value>
        [ElementName("fenceprealarm")]
        public bool IsFencePrealarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsFencePrealarmed, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cut alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance is cut alarmed; otherwise, <c>false</c>.</value>
        [ElementName("cutalarm")]
        public bool IsCutAlarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsCutAlarmed, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cut pre alarmed.
        /// </summary>
        /// <value><c>true</c> if this instance is cut pre alarmed; otherwise, <c>false</c>.</value>
        [ElementName("cutprealarm")]
        public bool IsCutPrealarmed
        {
            get
            {
                return GetBooleanStatusValue(() => IsCutPrealarmed, false);
            }
        }

        /// <summary>
        /// Gets the pin point.
        /// </summary>
        /// <value>The pin point.</value>
        [ElementName("pinpoint")]
        public long PinPoint
        {
            get
            {
                return GetSignedStatusValue(() => PinPoint, default(long));
            }
        }




        #region Events for Status Detail

        /// <summary>
        /// Occurs when sensor connected status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsSensorConencted changed</remarks>
        public event BooleanStatusEventHandler OnSensorConnectedStatusChanged;

        /// <summary>
        /// Occurs when sensor fault status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsFault changed</remarks>
        public event BooleanStatusEventHandler OnSensorFaultStatusChanged;

        /// <summary>
        /// Occurs when sensor tampert status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsTamper changed</remarks>
        public event BooleanStatusEventHandler OnSensorTampertStatusChanged;

        /// <summary>
        /// Occurs when sensor pre alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsPreAlarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorPreAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsAlarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor no answer status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsNoAnswer changed</remarks>
        public event BooleanStatusEventHandler OnSensorNoAnswerStatusChanged;

        /// <summary>
        /// Occurs when sensor fence climb status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsFenceClimb changed</remarks>
        public event BooleanStatusEventHandler OnSensorFenceClimbStatusChanged;

        /// <summary>
        /// Occurs when sensor fence alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsFenceAlarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorFenceAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor fence pre alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsFencePrealarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorFencePreAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor cut alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsCutAlarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorCutAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor cut pre alarmed status changed.
        /// </summary>
        /// <remarks>This event is fired on named status IsCutPrealarmed changed</remarks>
        public event BooleanStatusEventHandler OnSensorCutPreAlarmedStatusChanged;

        /// <summary>
        /// Occurs when sensor pin point status changed.
        /// </summary>
        /// <remarks>This event is fired on named status PinPoint changed</remarks>
        public event SignedStatusEventHandler OnSensorPinPointStatusChanged;



        /// <summary>
        /// Occurs when ciassensor status changed.
        /// </summary>
        /// <remarks>This event is an aggregated event on all named status of ciassensor.</remarks>
        public event EnumStatusEventHandler<CIASSensorStatus> OnSensorStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Named event firing
            CIASSensorStatus s = CIASSensorStatus.Unknown;
            if (e.Status.IsNamed(() => IsSensorConnected))
            {
                s = CIASSensorStatus.Connected;
                if (OnSensorConnectedStatusChanged != null)
                    OnSensorConnectedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFault))
            {
                s = CIASSensorStatus.Fault;
                if (OnSensorFaultStatusChanged != null)
                    OnSensorFaultStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsTamper))
            {
                s = CIASSensorStatus.Tamper;
                if (OnSensorTampertStatusChanged != null)
                    OnSensorTampertStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsPreAlarmed))
            {
                s = CIASSensorStatus.Prealarm;
                if (OnSensorPreAlarmedStatusChanged != null)
                    OnSensorPreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsAlarmed))
            {
                s = CIASSensorStatus.Alarm;
                if (OnSensorAlarmedStatusChanged != null)
                    OnSensorAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsNoAnswer))
            {
                s = CIASSensorStatus.Noanswer;
                if (OnSensorNoAnswerStatusChanged != null)
                    OnSensorNoAnswerStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFenceClimb))
            {
                s = CIASSensorStatus.Fenceclimb;
                if (OnSensorFenceClimbStatusChanged != null)
                    OnSensorFenceClimbStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFenceAlarmed))
            {
                s = CIASSensorStatus.Fencealarm;
                if (OnSensorFenceAlarmedStatusChanged != null)
                    OnSensorFenceAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFencePrealarmed))
            {
                s = CIASSensorStatus.Fenceprealarm;
                if (OnSensorFencePreAlarmedStatusChanged != null)
                    OnSensorFencePreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsCutAlarmed))
            {
                s = CIASSensorStatus.Cutalarm;
                if (OnSensorCutAlarmedStatusChanged != null)
                    OnSensorCutAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsCutPrealarmed))
            {
                s = CIASSensorStatus.Cutprealarm;
                if (OnSensorCutPreAlarmedStatusChanged != null)
                    OnSensorCutPreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => PinPoint))
            {
                s = CIASSensorStatus.Pinpoint;
                if (OnSensorPinPointStatusChanged != null)
                    OnSensorPinPointStatusChanged(this, e.ToSignedStatusEventArgs());
            }

            // Aggregated event firing
            if (OnSensorStatusChanged != null)
                OnSensorStatusChanged(this, new EnumStatusEventArgs<CIASSensorStatus>(e.Status, CIASSensorStatus.Unknown, s));

            base.FireOnStatusChanged(e);
        }


        #endregion 
    }
}
