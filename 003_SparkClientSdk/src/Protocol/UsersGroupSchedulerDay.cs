/*
 * Wraps one day entry of a user-group schedule: a day name converted with ToSdkDayName and
 * ToSdkString, and an "intervals" child holding the day's time ranges. CreateInterval validates
 * the requested times before adding a child element. RemoveInterval deletes one by its protocol
 * element, and both call UpdateModuleHasChanges only on success. The explicit ISchedulerDay
 * members forward to these typed methods, so callers working through the general scheduler
 * interfaces reach the same elements.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;


namespace Spark.Client.Sdk.Protocol
{
    [ElementName("interval")]
    internal class UsersGroupSchedulerDay : ComplexElement, IUsersGroupSchedulerDay
    {
        public UsersGroupSchedulerDay()
            : base()
        {
        }

        public UsersGroupSchedulerDay(Resource resource, Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("name")]
        public DayNames Name
        {
            get { return GetElementValue(() => Name, string.Empty).ToSdkDayName(); }
            set { SetElementValue(() => Name, value.ToSdkString()); }
        }

        [ElementName("intervals")]
        public IEnumerable<IUsersGroupInterval> Intervals
        {
            get
            {
                // Each call wraps the current children in new UsersGroupInterval objects, so the
                // list is a snapshot.
                List<UsersGroupInterval> result = new List<UsersGroupInterval>();
                var intervalsElement = GetElement(() => Intervals);
                if (intervalsElement != null)
                {
                    intervalsElement.Elements.ForEach(elem => result.Add(new UsersGroupInterval(Resource, elem)));
                }
                return result;
            }
        }

        public IUsersGroupInterval CreateInterval()
        {
            // Both times zero give a zero-length interval, which passes the checks in the overload
            // below because equal begin and end are allowed.
            return CreateInterval(TimeSpan.Zero, TimeSpan.Zero);
        }

        public IUsersGroupInterval CreateInterval(TimeSpan begin, TimeSpan end)
        {
            // Checks run in order: negative begin, negative end, then begin greater than end. For
            // example, 08:00 to 17:00 passes, 17:00 to 08:00 throws InvalidOperationException, and
            // 09:00 to 09:00 is accepted.
            if (begin.Ticks < 0)
            {
                throw new ArgumentException(@"Value cannot be negative.", "begin");
            }

            if (end.Ticks < 0)
            {
                throw new ArgumentException(@"Value cannot be negative.", "end");
            }

            if (begin > end)
            {
                throw new InvalidOperationException(@"Begin value must be lower than end value, interval duration MUST be positive.");
            }

            // No comparison is made with existing intervals, so overlapping or repeated ranges can
            // be added. Null is returned only when the intervals element or the new child cannot
            // be obtained.
            var intervalsElement = GetElement(() => Intervals);
            if (intervalsElement != null)
            {
                var intervalElement = intervalsElement.Create();
                if (intervalElement != null)
                {
                    var interval = new UsersGroupInterval(Resource, intervalElement);
                    interval.Begin = begin;
                    interval.End = end;
                    UpdateModuleHasChanges();
                    return interval;
                }
            }

            return null;
        }

        public bool RemoveInterval(IUsersGroupInterval interval)
        {
            // Only this class's interval wrapper can be removed; removal then matches on its
            // protocol element, so a wrapper from any earlier Intervals call works.
            UsersGroupInterval schedulerInterval = interval as UsersGroupInterval;
            if (schedulerInterval != null)
            {
                var intervalsElement = GetElement(() => Intervals);
                if (intervalsElement != null)
                {
                    var result = intervalsElement.Remove(schedulerInterval.ProtocolElement);
                    if (result)
                    {
                        UpdateModuleHasChanges();
                    }
                    return result;
                }
            }
            return false;
        }

        IEnumerable<IInterval> ISchedulerDay.Intervals
        {
            get { return Intervals; }
        }

        IInterval ISchedulerDay.CreateInterval()
        {
            return CreateInterval();
        }

        IInterval ISchedulerDay.CreateInterval(TimeSpan begin, TimeSpan end)
        {
            return CreateInterval(begin, end);
        }

        bool ISchedulerDay.RemoveInterval(IInterval interval)
        {
            // An interval that is not an IUsersGroupInterval becomes null here, and the typed
            // overload then returns false.
            return RemoveInterval(interval as IUsersGroupInterval);
        }
    }
}
