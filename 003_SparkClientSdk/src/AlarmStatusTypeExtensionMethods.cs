/*
 * Extension methods on AlarmStatusType. One maps each status to a localized display string; the
 * other returns the status's underlying integer value.
 */
namespace Spark.Client.Sdk
{
    using System;

    public static class AlarmStatusTypeExtensionMethods
    {
        public static string ToStatusString(this AlarmStatusType alarmStatusType)
        {
            switch (alarmStatusType)
            {
                case AlarmStatusType.Unknown:
                    return Spark.Localization.Strings.Unknown;

                case AlarmStatusType.Signaled:
                    return Spark.Localization.Strings.Signaled;

                case AlarmStatusType.Assigned:
                    return Spark.Localization.Strings.Assigned;

                case AlarmStatusType.BeingManaged:
                    return Spark.Localization.Strings.BeingManaged;

                case AlarmStatusType.Acknowledged:
                    return Spark.Localization.Strings.Acknowledged;

                case AlarmStatusType.AutoAck:
                    return Spark.Localization.Strings.AutoAck;

                case AlarmStatusType.FalseAlarm:
                    return Spark.Localization.Strings.FalseAlarm;

                case AlarmStatusType.ForcedClosure:
                    return Spark.Localization.Strings.ForcedClosure;

                // Any value outside the listed cases, such as an integer cast to the enum with no
                // matching member, produces an empty string rather than an exception.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Casts the status to int, formats it in base 10 and parses it back, so the result equals
        /// the enum's integer value. For example, a status whose underlying value is 3 becomes "3"
        /// and then 3.
        /// </summary>
        public static int ToDec(this AlarmStatusType alarmStatusType)
        {
            int value = 0;
            if (Int32.TryParse(Convert.ToString((int)alarmStatusType, 10), out value))
            {
                return value;
            }
            // Returned only if the parse fails.
            return -1;
        }
    }
}
