/*
 * Wraps one XML day element of a user group scheduler. It holds a DayNames value and a list of
 * interval children, each wrapped as UsersGroupInterval. CreateInterval checks its bounds before
 * touching the XML, then appends an interval element under the intervals node and sets its Begin
 * and End. RemoveInterval detaches one interval. Both call UpdateModuleHasChanges after editing.
 * The explicit ISchedulerDay members forward to the typed methods.
 */
namespace Spark.Client.Sdk.Export
{
    #region using directives
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    #endregion using directives

    [ElementName("day")]
    internal class UsersGroupSchedulerDay : ComplexElement, IUsersGroupSchedulerDay, ISchedulerDay
    {
        #region ctors
        public UsersGroupSchedulerDay()
        {
        }

        public UsersGroupSchedulerDay(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion ctors

        #region region interface
        [ElementName("name")]
        public DayNames Name
        {
            // The stored text, defaulting to empty, is converted back to DayNames by ToSdkDayName.
            get { return GetElementValue(() => Name, string.Empty).ToSdkDayName(); }
            set { SetElementValue(() => Name, value.ToSdkString()); }
        }

        [ElementName("intervals")]
        public IEnumerable<IUsersGroupInterval> Intervals
        {
            // Each read wraps the children of the intervals element as UsersGroupInterval objects.
            get { return GetComplexElementCollection<UsersGroupInterval, IUsersGroupInterval>(() => Intervals); }
        }

        /// <summary>
        /// Appends an empty <see cref="Spark.Client.Sdk.Export.IUsersGroupInterval">interval</see>. 
        /// </summary>
        public IUsersGroupInterval CreateInterval()
        {
            // Both bounds are zero, which passes every check below because zero is not negative
            // and equal bounds are allowed.
            return CreateInterval(TimeSpan.Zero, TimeSpan.Zero);
        }

        /// <summary>
        /// Appends an <see cref="Spark.Client.Sdk.Export.IUsersGroupInterval">interval</see>. 
        /// </summary>
        /// <param name="begin">Beginning time of day, MUST be a positive value.</param>
        /// <param name="end">Ending time of day, MUST be a positive value.</param>
        public IUsersGroupInterval CreateInterval(TimeSpan begin, TimeSpan end)
        {
            // Negative bounds are rejected first, then the order is checked. For example, begin
            // 08:00 with end 07:00 throws InvalidOperationException, while 08:00 to 08:00 is
            // accepted. No upper bound is checked.
            if (begin.Ticks < 0)
                throw new ArgumentException("Value cannot be negative.", "begin");
            if (end.Ticks < 0)
                throw new ArgumentException("Value cannot be negative.", "end");
            if (begin > end)
                throw new InvalidOperationException("Begin value must be lower than end value, interval duration MUST be positive.");

            // Validation runs before the XML is touched, so a thrown exception leaves the document
            // unchanged.
            var intervalsNode = GetXmlChildNode(() => Intervals);
            if ((intervalsNode != null) && (intervalsNode.OwnerDocument != null))
            {
                // The literal "interval" matches the ElementName attribute on UsersGroupInterval.
                var intervalNode = intervalsNode.OwnerDocument.CreateElement("interval");
                intervalsNode.AppendChild(intervalNode);
                var result = new UsersGroupInterval(intervalNode, Resource);
                // These setters store text through ToSdkStringInterval on the new element.
                result.Begin = begin;
                result.End = end;

                UpdateModuleHasChanges();

                return result;
            }

            // Null here means the intervals node is missing or detached from a document.
            return null;
        }

        /// <summary>
        /// Removes the <see cref="Spark.Client.Sdk.Export.IUsersGroupInterval">interval</see>.
        /// </summary>
        /// <param name="interval"><see cref="Spark.Client.Sdk.Export.IUsersGroupInterval">Interval</see> to remove.</param>
        /// <returns>True if <see cref="Spark.Client.Sdk.Export.IUsersGroupInterval">interval</see> has been properly removed.</returns>
        public bool RemoveInterval(IUsersGroupInterval interval)
        {
            // Only the concrete wrapper exposes the element to detach. Other implementations
            // return false.
            var intervalSchedule = interval as UsersGroupInterval;
            if (intervalSchedule != null)
            {
                var intervalsNode = GetXmlChildNode(() => Intervals);
                if (intervalsNode != null)
                {
                    // RemoveChild throws ArgumentException when the interval belongs to another
                    // day's intervals node.
                    intervalsNode.RemoveChild(intervalSchedule.xmlElement);

                    UpdateModuleHasChanges();

                    return true;
                }
            }

            return false;
        }

        IEnumerable<IInterval> ISchedulerDay.Intervals { get { return Intervals; } }
        IInterval ISchedulerDay.CreateInterval() { return CreateInterval(); }
        IInterval ISchedulerDay.CreateInterval(TimeSpan begin, TimeSpan end) { return CreateInterval(begin, end); }
        /// <summary>
        /// The general interval is cast to IUsersGroupInterval. Other implementations become null,
        /// and the typed RemoveInterval then returns false.
        /// </summary>
        bool ISchedulerDay.RemoveInterval(IInterval interval) { return RemoveInterval(interval as IUsersGroupInterval); }

        #endregion region interface
    }
}
