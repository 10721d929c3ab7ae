/*
 * Maps the scheduler element of an event and manages its days as child XML elements of the days
 * node. CreateDay appends a new day element, RemoveDay detaches one, and ClearDays removes each
 * current day through RemoveDay. Each successful change calls UpdateModuleHasChanges. The explicit
 * IScheduler members forward to the typed versions.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System.Collections.Generic;
using System.Xml;

namespace Spark.Client.Sdk.Export
{
    [ElementName("scheduler")]
    internal class EventScheduler : ComplexElement, IEventScheduler
    {

        #region Constructors

        public EventScheduler()
        {

        }

        public EventScheduler(XmlElement xmlElement, Resource resource) :
            base(xmlElement, resource)
        {

        }
        #endregion

        [ElementName("days")]
        public IEnumerable<IEventSchedulerDay> Days
        {
            get { return GetComplexElementCollection<EventSchedulerDay, IEventSchedulerDay>(() => Days); }
        }

        IEnumerable<ISchedulerDay> IScheduler.Days
        {
            get { return Days; }
        }

        public IEventSchedulerDay CreateDay(DayNames dayName)
        {
            // A day is added only when no existing day has the same name. Calling
            // CreateDay(DayNames.Monday) twice returns a day the first time and null the second;
            // null also comes back when the days node is missing.
            if (Days.None(d => d.Name == dayName))
            {
                var daysNode = GetXmlChildNode(() => Days);
                if (daysNode != null)
                {
                    // The child element is named by the first name of the day value. It is created
                    // through the document that owns the days node, so it can be appended to that
                    // node.
                    XmlElement child = daysNode.OwnerDocument.CreateElement(SdkStringToTypesExtensions.FirstName(dayName));
                    if (child != null)
                    {
                       daysNode.AppendChild(child);
                       // The wrapper is built after the element is attached, so setting Name
                       // writes into the node that is already in the tree.
                       var eventSchedulerDay = new EventSchedulerDay(child, Resource);
                       eventSchedulerDay.Name = dayName;

                        UpdateModuleHasChanges();
                        return eventSchedulerDay;
                    }
                }
            } return null;

       }

       ISchedulerDay IScheduler.CreateDay(DayNames dayName)
       {
            return CreateDay(dayName);
       }

        public bool RemoveDay(ISchedulerDay day)
        {
            // Only EventSchedulerDay instances can be removed. Any other ISchedulerDay
            // implementation returns false without touching the XML.
            var eventSchedulerDay = day as EventSchedulerDay;
            if (eventSchedulerDay != null)
            {
                XmlElement node = GetXmlChildNode(() => Days);
                if (node != null)
                {
                    node.RemoveChild(eventSchedulerDay.xmlElement);
                    UpdateModuleHasChanges();
                    return true;
                }
            }
            return false;
        }

        public void ClearDays()
        {
            // Going through RemoveDay raises the change notification once for each removed day.
            Days.ForEach(d => RemoveDay(d));
        }
    }
}
