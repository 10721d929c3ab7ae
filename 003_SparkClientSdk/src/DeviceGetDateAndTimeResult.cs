/*
 * Holds a device's date and time reply: the clock value, how it is synchronized and a result code.
 * When no answer arrives, NoAnswer sets the code to Error, the time to DateTime.MinValue and the
 * sync type to Manual. Read GetDateTimeResult before relying on the time or sync type.
 */
using System;

namespace Spark.Client.Sdk
{
    public class DeviceGetDateAndTimeResult : Result
    {
        public DeviceGetDateAndTimeResult(bool commandSent, bool answerReceived, DeviceDateTimeResult getDateTimeResult, DateTime dateTime, SyncType syncType) : base(commandSent, answerReceived)
        {
            DateTime = dateTime;
            SyncType = syncType;
            GetDateTimeResult = getDateTimeResult;
        }

        public DateTime DateTime { get; private set; }

        public SyncType SyncType { get; private set; }

        public DeviceDateTimeResult GetDateTimeResult { get; private set; }

        public static DeviceGetDateAndTimeResult FromAnswer(DeviceDateTimeResult getDateTimeResult, DateTime dateTime, SyncType syncType)
        {
            return new DeviceGetDateAndTimeResult(true, true, getDateTimeResult, dateTime, syncType);
        }

        public static DeviceGetDateAndTimeResult NoAnswer(bool commandSent)
        {
            return new DeviceGetDateAndTimeResult(commandSent, false, DeviceDateTimeResult.Error, DateTime.MinValue, SyncType.Manual);
        }
    }
}
