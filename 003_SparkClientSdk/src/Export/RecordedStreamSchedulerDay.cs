/*
 * Wraps one "day" element of a recording schedule: its name child holds the weekday and its
 * "intervals" child holds the time ranges. CreateInterval validates the bounds, appends an
 * "interval" element, writes start and end through the interval wrapper and marks the module
 * changed. The ISchedulerDay members forward to the typed methods, so the generic scheduler
 * interface sees the same data.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;

namespace Spark.Client.Sdk.Export
{
    [ElementName("day")]
    class RecordedStreamSchedulerDay : ComplexElement, IRecordedStreamSchedulerDay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordedStreamSchedulerDay"/> class.
        /// </summary>
        public RecordedStreamSchedulerDay()
        {
            // No implementation needed
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="RecordedStreamSchedulerDay"/> class with the specified xml element and resource.
		/// </summary>
        /// <param name="xmlElement">XML element of the complex object</param>
        /// <param name="resource">resource that owns the element</param>
        public RecordedStreamSchedulerDay(XmlElement xmlElement, Resource resource) :
			base(xmlElement, resource)
        {
            // No implementation needed
        }

        #region Properties
        /// <inheritdoc/>
        [ElementName("intervals")]
        public IEnumerable<IRecordedStreamSchedulerDayInterval> Intervals
        {
            get
            {
                return GetComplexElementCollection<RecordedStreamSchedulerDayInterval, IRecordedStreamSchedulerDayInterval>(() => Intervals);
            }
        }

		IEnumerable<IRecordedStreamSchedulerDayInterval> IRecordedStreamSchedulerDay.Intervals
		{
			get {  return Intervals; }
		}

        /// <inheritdoc/>
        [ElementName("name")]
        public DayNames Name
        {
            // A missing name element reads as an empty string before ToSdkDayName converts it.
            get { return GetElementValue(() => Name, string.Empty).ToSdkDayName(); }
            set { SetElementValue(() => Name, value.ToSdkString()); }
        }
		#endregion

		#region IRecordedStreamSchedulerDay Implementation
		/// <inheritdoc/>
		public IRecordedStreamSchedulerDayInterval CreateInterval()
		{
			// Begin and end of zero pass every check in the overload below, giving a zero-length
			// interval.
			return CreateInterval(TimeSpan.Zero, TimeSpan.Zero);
		}

		/// <inheritdoc/>
		public IRecordedStreamSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end)
		{
			// Each bound must be non-negative; a TimeSpan of minus one tick is rejected with an
			// ArgumentException naming the parameter.
			if (begin.Ticks < 0) {
				throw new ArgumentException("Value cannot be negative.", "begin");
			}
			if (end.Ticks < 0) {
				throw new ArgumentException("Value cannot be negative.", "end");
			}
			// Equal bounds are accepted, so zero-length intervals are allowed; for example begin
			// 08:00 with end 06:00 throws, while 08:00 to 08:00 does not.
			if (begin > end) {
				throw new InvalidOperationException("Begin value must be lower than end value, interval duration MUST be positive.");
			}

			// If the day has no intervals child, the call returns null and nothing is created.
			XmlElement intervalsNode = GetXmlChildNode(() => Intervals);
			if (intervalsNode != null) {
				XmlElement intervalNode = intervalsNode.OwnerDocument.CreateElement("interval");
				if (intervalNode != null) {
					intervalsNode.AppendChild(intervalNode);

					var interval = new RecordedStreamSchedulerDayInterval(intervalNode, Resource);
					interval.Begin = begin;
					interval.End = end;
                    UpdateModuleHasChanges();
					return interval;
				}
			}
			return null;
		}

		/// <inheritdoc/>
		public bool RemoveInterval(IRecordedStreamSchedulerDayInterval interval)
		{
			// An interval of another class, or null, casts to null and the method reports false.
			var intervalOfDay = interval as RecordedStreamSchedulerDayInterval;
			if (intervalOfDay != null) {
				XmlElement intervalsNode = GetXmlChildNode(() => Intervals);
				if (intervalsNode != null) {
					intervalsNode.RemoveChild(intervalOfDay.xmlElement);
                    UpdateModuleHasChanges();
					return true;
				}
			}
			return false;
		}
		#endregion

		#region ISchedulerDay Implementation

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
			// A generic IInterval that is not a recorded-stream interval becomes null here, so
			// removal returns false.
			return RemoveInterval(interval as IRecordedStreamSchedulerDayInterval);
		}
		#endregion
	}
}
