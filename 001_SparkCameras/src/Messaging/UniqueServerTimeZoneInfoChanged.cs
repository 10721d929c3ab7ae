/*
 * Wraps one TimeZoneInfo, given at construction and replaceable through its public setter.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class UniqueServerTimeZoneInfoChanged
    {
        public UniqueServerTimeZoneInfoChanged(TimeZoneInfo newTimeZoneInfo)
        {
            NewTimeZoneInfo = newTimeZoneInfo;
        }

        public TimeZoneInfo NewTimeZoneInfo { get; set; }
    }
}
