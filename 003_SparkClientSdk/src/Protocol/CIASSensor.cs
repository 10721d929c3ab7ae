using System;
using Spark.Client.Sdk.Attributes;
using Spark.Protocol.Interop.Common;
using log4net;
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("ciassensor")]
    internal class CIASSensor : Resource, ICIASSensor
    {
        private static readonly ILog log = LogManager.GetLogger("Spark.Client.Protocol");

        public CIASSensor(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
        }

        [ElementName("sensortype")]
        public CIASSensorType SensorType
        {
            get { return GetElementValue(() => SensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType(); }
            set { SetElementValue(() => SensorType, value.ToSdkString()); }
        }

        [ElementName("sensortypedescription")]
        public string SensorTypeDescription
        {
            get { return GetElementValue(() => SensorTypeDescription, string.Empty); }
            set { SetElementValue(() => SensorTypeDescription, value); }
        }

        [ElementName("canforcetype")]
        public bool CanForceType
        {
            get { return GetElementValue(() => CanForceType, "false").ToSdkBool(); }
            set { SetElementValue(() => CanForceType, value.ToSdkString()); }
        }


        /// <summary>
        /// SensorType as detected and informed by the sensor
        /// </summary>
        [ElementName("nativesensortype")]
        public CIASSensorType NativeSensorType
        {
            get { return GetElementValue(() => NativeSensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType(); }
            set { SetElementValue(() => NativeSensorType, value.ToSdkString()); }
        }

        /// <summary>
        /// SensorType as detected and informed by the sensor
        /// </summary>
        [ElementName("nativesensortypedescription")]
        public string NativeSensorTypeDescription
        {
            get { return GetElementValue(() => NativeSensorTypeDescription, string.Empty); }
            set { SetElementValue(() => NativeSensorTypeDescription, value); }
        }

        [ElementName("numberdevice")]
        public UInt16 NumberDevice
        {
            get { return GetElementValue(() => NumberDevice, "0").ToSdkUInt16(); }
            set { SetElementValue(() => NumberDevice, value.ToSdkString()); }
        }

        /// <summary>
        /// Property to access the sensorconnected status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("connected")]
        public bool IsSensorConnected
        {
            get { return GetBooleanStatusValue(() => IsSensorConnected, false); }
        }

        /// <summary>
        /// Property to access the sensorfault status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("fault")]
        public bool IsFault
        {
            get { return GetBooleanStatusValue(() => IsFault, false); }
        }

        /// <summary>
        /// Property to access the sensortamper status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("tamper")]
        public bool IsTamper
        {
            get { return GetBooleanStatusValue(() => IsTamper, false); }
        }

        /// <summary>
        /// Property to access the sensoralarm status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("prealarm")]
        public bool IsPreAlarmed
        {
            get { return GetBooleanStatusValue(() => IsPreAlarmed, false); }
        }

        /// <summary>
        /// Property to access the sensoralarm status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("alarm")]
        public bool IsAlarmed
        {
            get { return GetBooleanStatusValue(() => IsAlarmed, false); }
        }

        /// <summary>
        /// Property to access the sensorNoAnswer status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("noanswer")]
        public bool IsNoAnswer
        {
            get { return GetBooleanStatusValue(() => IsNoAnswer, false); }
        }

        /// <summary>
        /// Property to access the sensorFenceClimb status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("fenceclimb")]
        public bool IsFenceClimb
        {
            get { return GetBooleanStatusValue(() => IsFenceClimb, false); }
        }

        /// <summary>
        /// Property to access the sensorFenceAlarm status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("fencealarm")]
        public bool IsFenceAlarmed
        {
            get { return GetBooleanStatusValue(() => IsFenceAlarmed, false); }
        }

        /// <summary>
        /// Property to access the sensorFencePrealarm status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("fenceprealarm")]
        public bool IsFencePrealarmed
        {
            get { return GetBooleanStatusValue(() => IsFencePrealarmed, false); }
        }

        /// <summary>
        /// Property to access the sensorCut status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("cutalarm")]
        public bool IsCutAlarmed
        {
            get { return GetBooleanStatusValue(() => IsCutAlarmed, false); }
        }

        /// <summary>
        /// Property to access the sensorCutPreAlarm status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("cutprealarm")]
        public bool IsCutPrealarmed
        {
            get { return GetBooleanStatusValue(() => IsCutPrealarmed, false); }
        }

        /// <summary>
        /// Property to access the pinpoint status. To set a somestatus, use the complex element
        /// </summary>
        [ElementName("pinpoint")]
        public Int64 PinPoint
        {
            get { return GetSignedStatusValue(() => PinPoint, 0); }
        }

        public event BooleanStatusEventHandler? OnSensorConnectedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorFaultStatusChanged;
        public event BooleanStatusEventHandler? OnSensorTampertStatusChanged;
        public event BooleanStatusEventHandler? OnSensorPreAlarmedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorAlarmedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorNoAnswerStatusChanged;
        public event BooleanStatusEventHandler? OnSensorFenceClimbStatusChanged;
        public event BooleanStatusEventHandler? OnSensorFenceAlarmedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorFencePreAlarmedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorCutAlarmedStatusChanged;
        public event BooleanStatusEventHandler? OnSensorCutPreAlarmedStatusChanged;
        public event SignedStatusEventHandler? OnSensorPinPointStatusChanged;
        public event EnumStatusEventHandler<CIASSensorStatus>? OnSensorStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            CIASSensorStatus sensorStatus = CIASSensorStatus.Unknown;
            if (e.Status.IsNamed(() => IsSensorConnected))
            {
                sensorStatus = CIASSensorStatus.Connected;
                if (OnSensorConnectedStatusChanged is object) OnSensorConnectedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFault))
            {
                sensorStatus = CIASSensorStatus.Fault;
                if (OnSensorFaultStatusChanged is object) OnSensorFaultStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsTamper))
            {
                sensorStatus = CIASSensorStatus.Tamper;
                if (OnSensorTampertStatusChanged is object) OnSensorTampertStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsPreAlarmed))
            {
                sensorStatus = CIASSensorStatus.Prealarm;
                if (OnSensorPreAlarmedStatusChanged is object) OnSensorPreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsAlarmed))
            {
                sensorStatus = CIASSensorStatus.Alarm;
                if (OnSensorAlarmedStatusChanged is object) OnSensorAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsNoAnswer))
            {
                sensorStatus = CIASSensorStatus.Noanswer;
                if (OnSensorNoAnswerStatusChanged is object) OnSensorNoAnswerStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFenceClimb))
            {
                sensorStatus = CIASSensorStatus.Fenceclimb;
                if (OnSensorFenceClimbStatusChanged is object) OnSensorFenceClimbStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFenceAlarmed))
            {
                sensorStatus = CIASSensorStatus.Fencealarm;
                if (OnSensorFenceAlarmedStatusChanged is object) OnSensorFenceAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsFencePrealarmed))
            {
                sensorStatus = CIASSensorStatus.Fenceprealarm;
                if (OnSensorFencePreAlarmedStatusChanged is object) OnSensorFencePreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsCutAlarmed))
            {
                sensorStatus = CIASSensorStatus.Cutalarm;
                if (OnSensorCutAlarmedStatusChanged is object) OnSensorCutAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsCutPrealarmed))
            {
                sensorStatus = CIASSensorStatus.Cutprealarm;
                if (OnSensorCutPreAlarmedStatusChanged is object) OnSensorCutPreAlarmedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => PinPoint))
            {
                sensorStatus = CIASSensorStatus.Pinpoint;
                if (OnSensorPinPointStatusChanged is object) OnSensorPinPointStatusChanged(this, e.ToSignedStatusEventArgs());
            }
            if (OnSensorStatusChanged is object) OnSensorStatusChanged(this, new EnumStatusEventArgs<CIASSensorStatus>(e.Status, CIASSensorStatus.Unknown, sensorStatus));
            base.FireOnStatusChanged(e);
        }

    }
}
