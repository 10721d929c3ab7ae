/*
 * Wraps the "scheduler" XML element of a resource as a set of recording days, each day a child
 * element under a "days" node. Day wrappers are rebuilt from the XML on each read of Days.
 * Creating or removing a day edits that XML directly and then flags the owning module as changed.
 * CopyFrom rebuilds this schedule from another one by clearing it and recreating each day and
 * interval.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;

namespace Spark.Client.Sdk.Export
{
    [ElementName("scheduler")]
    class RecordedStreamScheduler : ComplexElement, IRecordedStreamScheduler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordedStreamScheduler"/> class.
        /// </summary>
        public RecordedStreamScheduler()
        {
            // No implementation needed
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="RecordedStreamScheduler"/> class with the specified xml element and resource.
		/// </summary>
        /// <param name="xmlElement">XML element of the complex object</param>
        /// <param name="resource">resource that owns the element</param>
        public RecordedStreamScheduler(XmlElement xmlElement, Resource resource) :
			base(xmlElement, resource)
        {
            // No implementation needed
        }

        #region Properties

        /// <inheritdoc/>
        [ElementName("days")]
        public IEnumerable<IRecordedStreamSchedulerDay> Days
        {
            get
            {
                return GetComplexElementCollection<RecordedStreamSchedulerDay, IRecordedStreamSchedulerDay>(() => Days);
            }
        }

		IEnumerable<ISchedulerDay> IScheduler.Days
		{
			get { return Days; }
		}
		#endregion

		#region IRecordedStreamScheduler Implementation

		/// <inheritdoc/>
		public IRecordedStreamSchedulerDay CreateDay(DayNames dayName)
		{
			// A day name may appear only once; asking for a name that already exists returns null
			// without touching the XML.
			bool isDayNameUnique = Days.None(d => d.Name == dayName);
			if (isDayNameUnique) {
				XmlElement daysNode = GetXmlChildNode(() => Days);
				// Without a days node or an owning document there is nowhere to attach the new
				// element, so the call falls through to null.
				if ((daysNode != null) && (daysNode.OwnerDocument != null)) {
					XmlElement dayNode = daysNode.OwnerDocument.CreateElement(SdkStringToTypesExtensions.FirstName(dayName));
					daysNode.AppendChild(dayNode);
					// The wrapper is built over the element after it is attached, so writing the
					// name edits the live document.
					var day = new RecordedStreamSchedulerDay(dayNode, Resource);
					day.Name = dayName;
                    UpdateModuleHasChanges();
					return day;
				}
			}
			return null;
		}

		ISchedulerDay IScheduler.CreateDay(DayNames dayName)
		{
			return CreateDay(dayName);
		}

		/// <inheritdoc/>
		public bool RemoveDay(ISchedulerDay day)
		{
			// Only days of this wrapper class carry an XML element to detach; any other
			// ISchedulerDay, or null, gives false.
			var dayOfScheduler = day as RecordedStreamSchedulerDay;
			if (dayOfScheduler != null) {
				XmlElement daysNode = GetXmlChildNode(() => Days);
				if (daysNode != null) {
					daysNode.RemoveChild(dayOfScheduler.xmlElement);
					UpdateModuleHasChanges();
					return true;
				}
			}
			return false;
		}

		/// <inheritdoc/>
		public void ClearDays()
		{
			Days.ForEach(d => RemoveDay(d));
		}

		/// <inheritdoc/>
		public void CopyFrom(IRecordedStreamScheduler scheduler)
		{
			if (scheduler == null) {
				throw new System.ArgumentNullException("scheduler");
			}

			// Copying onto itself would clear the days before reading them and leave the schedule
			// empty, so it returns early.
			if (this == scheduler) {
				return;
			}
			// Clearing first also keeps CreateDay's one-per-name check from rejecting the days
			// being copied.
			ClearDays();

			scheduler.Days.ForEach(d => {
				IRecordedStreamSchedulerDay day = CreateDay(d.Name);
				d.Intervals.ForEach(i => {
					IRecordedStreamSchedulerDayInterval interval = day.CreateInterval(i.Begin, i.End);
					interval.RecordingTrigger.Trigger = i.RecordingTrigger.Trigger;
					interval.RecordingTrigger.SourceEvent.ResourceUid = i.RecordingTrigger.SourceEvent.ResourceUid;
					interval.RecordingTrigger.SourceEvent.StatusName = i.RecordingTrigger.SourceEvent.StatusName;
				});
			});
		}

		#endregion
	}
}
