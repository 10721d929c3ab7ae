using System;
using System.ComponentModel;

namespace Spark.Client.Sdk
{
    /// <summary>
    ///     Determines the possible values of the alarm status type.
    /// </summary>
    [Flags]
    public enum AlarmStatusType : uint
    {
        [Description("Unknown")]
        Unknown = 1,
        [Description("Signaled")]
        Signaled = 2,
        [Description("Assigned")]
        Assigned = 4,
        [Description("Being Managed")]
        BeingManaged = 8,
        [Description("Acknowledged")]
        Acknowledged = 10 + 6,
        [Description("Automatically Acknowledged")]
        AutoAck = 32 + 16,
        [Description("False Alarm")]
        FalseAlarm = 80,
        [Description("Forced Closure")]
        ForcedClosure = 144,
        // members that callers in other parts use
        None = Unknown,
        New = 256,
        Active = 512,
        AlarmsStatusActive = 1024,
        Cleared = 2048,
        Default = 4096,
    }
}
