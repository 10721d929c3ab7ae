/*
 * Maps one day of a scheduler: its name, converted between DayNames and string, and its intervals,
 * kept as interval elements under an intervals node. CreateInterval checks the bounds, appends a
 * new interval element and sets its begin and end. RemoveInterval detaches an interval element.
 * Both call UpdateModuleHasChanges only after the XML has changed. The explicit ISchedulerDay
 * members forward to the typed members, so the generic scheduler interface edits the same XML.
 */
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System.Xml;
using System;

namespace Spark.Client.Sdk.Export
{
    [ElementName("day")]
    internal class EventSchedulerDay : ComplexElement, IEventSchedulerDay
    {
        #region Constructors

        public EventSchedulerDay()
        {
        }

        public EventSchedulerDay(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion

        #region Intervals

        [ElementName("intervals")]
        public IEnumerable<IEventSchedulerDayInterval> Intervals
        {
            get { return GetComplexElementCollection<EventSchedulerDayInterval, IEventSchedulerDayInterval>(() => Intervals); }
        }
        #endregion

        #region Name
        [ElementName("name")]
        public DayNames Name
        {
            get { return GetElementValue(() => Name).ToSdkDayName(); }
            set { SetElementValue(() => Name, value.ToSdkString()); }
        }
        #endregion

        #region CreateInterval

        public IEventSchedulerDayInterval CreateInterval()
        {
            // Both bounds are TimeSpan.Zero, which passes the checks below because equal begin and
            // end are accepted, giving a zero-length interval.
            return CreateInterval(TimeSpan.Zero, TimeSpan.Zero);
        }

        public IEventSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end)
        {
            // Each bound is checked for a negative value before the order check, and the
            // ArgumentException names the offending parameter. For example, begin = -1 h fails on
            // begin, whatever end is.
            if (begin.Ticks < 0)
                throw new ArgumentException("Value cannot be negative.", "begin");

            if (end.Ticks < 0)
                throw new ArgumentException("Value cannot be negative.", "end");

            // Only a begin later than end throws. For example, 08:00 to 17:00 and 09:00 to 09:00
            // are accepted, while 17:00 to 08:00 throws InvalidOperationException.
            if (begin > end)
                throw new InvalidOperationException("Begin value must be lower than end value, interval duration MUST be positive.");

            // When the intervals node is missing, or no element is created, the method returns
            // null instead of an interval.
            var intervalsNode = GetXmlChildNode(() => Intervals);
            if (intervalsNode != null)
            {
                var intervalNode = intervalsNode.OwnerDocument.CreateElement("interval");
                if(intervalNode != null)
                {
                    intervalsNode.AppendChild(intervalNode);

                    // The wrapper is built on the attached node, so Begin and End are written into
                    // the tree directly.
                    var eventSchedulerDayInterval = new EventSchedulerDayInterval(intervalNode, Resource);
                    eventSchedulerDayInterval.Begin = begin;
                    eventSchedulerDayInterval.End = end;

                    UpdateModuleHasChanges();
                    return eventSchedulerDayInterval;
                }
            } return null;
        }
        #endregion

        public bool RemoveInterval(IEventSchedulerDayInterval interval)
        {
            var eventSchedulerDayInterval = interval as EventSchedulerDayInterval;
            if (eventSchedulerDayInterval != null)
            {
                XmlElement node = GetXmlChildNode(() => Intervals);
                if (node != null)
                {
                    // The change is flagged, and true returned, only when RemoveChild hands back a
                    // node.
                    var removedNode = node.RemoveChild(eventSchedulerDayInterval.xmlElement);

                    if(removedNode != null)
                        UpdateModuleHasChanges();

                    return removedNode != null;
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
            // An IInterval that is not an IEventSchedulerDayInterval becomes null through the
            // cast, and the typed RemoveInterval then returns false.
            return RemoveInterval(interval as IEventSchedulerDayInterval);
        }       
    }
}
