using System;

namespace Spark.Client.Sdk
{
    /// <summary>
    ///     Determines the possible values of Acknowledgment of alarms.
    /// </summary>
    [Flags]
    public enum AcknowledgeType : uint
    {
        /// <summary>
        /// Normal acknowledge of an alarm.
        /// </summary>
        Acknowledge = 10 + 6,
        /// <summary>
        /// Acknowledging an alarm indicating that it is a false one.
        /// </summary>
        FalseAlarm = 80,
        ForcedClosure = 144,
        // the names the client's acknowledge views use for the same three kinds
        Normal = Acknowledge,
        Ack = Acknowledge,
        False = FalseAlarm,
        Reject = FalseAlarm,
        Force = ForcedClosure,
        ForcedAck = ForcedClosure,
    }
}
