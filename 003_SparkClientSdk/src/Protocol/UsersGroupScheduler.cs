/*
 * Wraps a "scheduler" protocol element whose "days" child holds one element per weekday entry.
 * Days returns wrappers freshly built over those children, and CreateDay adds a child for a day
 * name not yet present. RemoveDay deletes a child by its protocol element, and ClearDays removes
 * every day through RemoveDay. Each successful change calls UpdateModuleHasChanges so the owning
 * module is marked as modified, and the explicit IScheduler members forward to the typed ones.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;


namespace Spark.Client.Sdk.Protocol
{
    [ElementName("scheduler")]
    internal class UsersGroupScheduler : ComplexElement, IUsersGroupScheduler
    {
        public UsersGroupScheduler()
            : base()
        {
        }

        public UsersGroupScheduler(Resource resource, Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Days

        [ElementName("days")]
        public IEnumerable<IUsersGroupSchedulerDay> Days
        {
            get
            {
                // Returns a new list on each call, a snapshot of the current children.
                List<UsersGroupSchedulerDay> result = new List<UsersGroupSchedulerDay>();
                var daysElement = GetElement(() => Days);
                if (daysElement != null)
                {
                    daysElement.Elements.ForEach(elem => result.Add(new UsersGroupSchedulerDay(Resource, elem)));
                }
                return result;
            }
        }

        IEnumerable<ISchedulerDay> IScheduler.Days
        {
            get { return Days; }
        }

        public IUsersGroupSchedulerDay CreateDay(DayNames dayName)
        {
            // At most one day exists per DayNames value. If a day with that name already exists,
            // null is returned, as it also is when the days element or the new child cannot be
            // obtained.
            if (Days.None(d => d.Name == dayName))
            {
                var daysElement = GetElement(() => Days);
                if (daysElement != null)
                {
                    var dayElement = daysElement.Create();
                    if (dayElement != null)
                    {
                        var day = new UsersGroupSchedulerDay(Resource, dayElement);
                        day.Name = dayName;
                        UpdateModuleHasChanges();
                        return day;
                    }
                }
            }
            return null;
        }

        ISchedulerDay IScheduler.CreateDay(DayNames dayName)
        {
            return CreateDay(dayName);
        }

        public bool RemoveDay(ISchedulerDay day)
        {
            // Days from another IScheduler implementation are not this wrapper type and give
            // false.
            UsersGroupSchedulerDay schedulerDay = day as UsersGroupSchedulerDay;
            if (schedulerDay != null)
            {
                var daysElement = GetElement(() => Days);
                if (daysElement != null)
                {
                    var result = daysElement.Remove(schedulerDay.ProtocolElement);
                    if (result)
                    {
                        UpdateModuleHasChanges();
                    }
                    return result;
                }
            }
            return false;
        }

        public void ClearDays()
        {
            // Iterating the snapshot list from Days lets RemoveDay delete elements without
            // changing the collection being enumerated; each removal flags the module separately.
            Days.ForEach(d =>
                {
                    RemoveDay(d);
                });
        }
        #endregion

    }
}
