/*
 * Describes a CIAS sensor: its number, its current and native types with their descriptions, and
 * its live condition. Each boolean condition has its own change event, and PinPoint has a signed
 * one. OnSensorStatusChanged carries a CIASSensorStatus, whose members name these conditions.
 * Callers can therefore read a property, subscribe per condition, or subscribe once to the enum
 * event.
 */
namespace Spark.Client.Sdk
{
	/// <summary>
    /// Cias sensor resource.
	/// </summary>
    public interface ICIASSensor : IResource
    {
        /// <summary>
        /// Gets the sensor unique identifier.
        /// </summary>
        string Id { get; }

        ushort NumberDevice { get; }

        /// <summary>
        /// SensorType and NativeSensorType are both settable, and each has a description string,
        /// while CanForceType is a separate settable flag.
        /// </summary>
        CIASSensorType SensorType { get; set; }

        string SensorTypeDescription { get; set; }

        bool CanForceType { get; set; }

        CIASSensorType NativeSensorType { get; set; }

        string NativeSensorTypeDescription { get; set; }

        bool IsSensorConnected { get; }

        bool IsFault { get; }

        bool IsTamper { get; }

        bool IsPreAlarmed { get; }

        bool IsAlarmed { get; }

        bool IsNoAnswer { get; }

        bool IsFenceClimb { get; }

        bool IsFenceAlarmed { get; }

        bool IsFencePrealarmed { get; }

        bool IsCutAlarmed { get; }

        bool IsCutPrealarmed { get; }

        /// <summary>
        /// This is a long value, so its event uses the signed handler rather than a boolean one.
        /// </summary>
        long PinPoint { get; }

        event BooleanStatusEventHandler OnSensorConnectedStatusChanged;

        event BooleanStatusEventHandler OnSensorFaultStatusChanged;

        event BooleanStatusEventHandler OnSensorTampertStatusChanged;

        event BooleanStatusEventHandler OnSensorPreAlarmedStatusChanged;

        event BooleanStatusEventHandler OnSensorAlarmedStatusChanged;

        event BooleanStatusEventHandler OnSensorNoAnswerStatusChanged;

        event BooleanStatusEventHandler OnSensorFenceClimbStatusChanged;

        event BooleanStatusEventHandler OnSensorFenceAlarmedStatusChanged;

        event BooleanStatusEventHandler OnSensorFencePreAlarmedStatusChanged;

        event BooleanStatusEventHandler OnSensorCutAlarmedStatusChanged;

        event BooleanStatusEventHandler OnSensorCutPreAlarmedStatusChanged;

        event SignedStatusEventHandler OnSensorPinPointStatusChanged;

        event EnumStatusEventHandler<CIASSensorStatus> OnSensorStatusChanged;
    }
}
