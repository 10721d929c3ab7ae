/*
 * Wraps an XML scheduler element as a set of weekday entries. Each day is a child of the days
 * node, wrapped as UsersGroupSchedulerDay. The class implements both IUsersGroupScheduler and the
 * general IScheduler, and the explicit members forward to the public ones. CreateDay appends a new
 * day element and RemoveDay detaches one. Each successful change calls UpdateModuleHasChanges, and
 * ClearDays reuses RemoveDay for every entry.
 */
namespace Spark.Client.Sdk.Export
{
    #region using directives
    using System.Collections.Generic;
    using System.Xml;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    #endregion using directives

    [ElementName("scheduler")]
    internal class UsersGroupScheduler : ComplexElement, IUsersGroupScheduler, IScheduler
    {
        #region ctors
        public UsersGroupScheduler()
        {
        }

        public UsersGroupScheduler(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion ctors

        #region region interface
        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">days</see>.
        /// </summary>
        [ElementName("days")]
        public IEnumerable<IUsersGroupSchedulerDay> Days
        {
            // Each read builds UsersGroupSchedulerDay wrappers over the children of the days
            // element.
            get { return GetComplexElementCollection<UsersGroupSchedulerDay, IUsersGroupSchedulerDay>(() => Days); }
        }
        /// <summary>
        /// The same sequence is returned for IScheduler, which relies on IEnumerable covariance to
        /// convert it to the general day interface.
        /// </summary>
        IEnumerable<ISchedulerDay> IScheduler.Days { get { return Days; } }

        /// <summary>
        /// Appends a <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">day</see> 
        /// of a given <see cref="Spark.Client.Sdk.Export.DayNames">name</see>.
        /// MUST be different than all already existing <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">days</see>. 
        /// </summary>
        /// <param name="dayName"><see cref="Spark.Client.Sdk.Export.DayNames">Day name</see>.</param>
        public IUsersGroupSchedulerDay CreateDay(DayNames dayName)
        {
            // At most one day is kept per DayNames value. Asking for an existing name returns null
            // without touching the XML.
            if (Days.None(d => d.Name == dayName) == true)
            {
                var daysNode = GetXmlChildNode(() => Days);
                if ((daysNode != null) && (daysNode.OwnerDocument != null))
                {
                    // The tag of the new element is FirstName of the day name, not a fixed
                    // literal. The name is also stored separately in a child element below.
                    var dayNode = daysNode.OwnerDocument.CreateElement(Extensions.SdkStringToTypesExtensions.FirstName(dayName));
                    daysNode.AppendChild(dayNode);
                    var result = new UsersGroupSchedulerDay(dayNode, Resource);
                    // Setting Name writes a name child through ToSdkString, which is where the
                    // Name getter later reads it back.
                    result.Name = dayName;

                    UpdateModuleHasChanges();

                    return result;
                }
            }

            return null;
        }
        /// <summary>
        /// The IScheduler version forwards to the typed CreateDay and returns the same object under
        /// the general interface.
        /// </summary>
        ISchedulerDay IScheduler.CreateDay(DayNames dayName) { return CreateDay(dayName); }

        /// <summary>
        /// Removes the <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">day</see>.
        /// </summary>
        /// <param name="day"><see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">Day</see> to remove.</param>
        /// <returns>True if <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">day</see> has been properly removed.</returns>
        public bool RemoveDay(ISchedulerDay day)
        {
            // The parameter takes the general day interface, but only UsersGroupSchedulerDay
            // instances carry an element to detach. Anything else returns false.
            var daySchedule = day as UsersGroupSchedulerDay;
            if (daySchedule != null)
            {
                var daysNode = GetXmlChildNode(() => Days);
                if (daysNode != null)
                {
                    // RemoveChild throws ArgumentException if the day's element is not a child of
                    // this days node.
                    daysNode.RemoveChild(daySchedule.xmlElement);
                    UpdateModuleHasChanges();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes all <see cref="Spark.Client.Sdk.Export.IUsersGroupSchedulerDay">days</see>.
        /// </summary> 
        public void ClearDays()
        {
            // Each day is passed to RemoveDay, so UpdateModuleHasChanges runs once per removed
            // day. The boolean results are ignored.
            Days.ForEach(d => RemoveDay(d));
        }
        #endregion region interface
    }
}
