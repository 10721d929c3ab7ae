using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("interval")]
    class RecordedStreamSchedulerDayInterval : ComplexElement, IRecordedStreamSchedulerDayInterval
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordedStreamSchedulerDayInterval"/> class.
        /// </summary>
        public RecordedStreamSchedulerDayInterval()
        {
            // No implementation needed
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="RecordedStreamSchedulerDayInterval"/> class with the specified xml element and resource.
		/// </summary>
        /// <param name="xmlElement">XML element of the complex object</param>
        /// <param name="resource">resource that owns the element</param>
        public RecordedStreamSchedulerDayInterval(XmlElement xmlElement, Resource resource) :
			base(xmlElement, resource)
        {
            // No implementation needed
        }

        #region Properties

		/// <inheritdoc/>
        [ElementName("recording_trigger")]
        public RecordedStreamTrigger Trigger
        {
            get { return GetComplexElement<RecordedStreamTrigger>(() => Trigger); }
        }

        /// <inheritdoc/>
        [ElementName("start")]
        public TimeSpan Begin
        {
            get { return GetElementValue(() => Begin, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => Begin, value.ToSdkStringInterval()); }
        }

        /// <inheritdoc/>
        [ElementName("end")]
        public TimeSpan End
        {
            get { return GetElementValue(() => End, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => End, value.ToSdkStringInterval()); }
        }
        #endregion

		#region IRecordedStreamSchedulerDayInterval Implementation

		IRecordedStreamTrigger IRecordedStreamSchedulerDayInterval.RecordingTrigger
		{
			get { return Trigger; }
		}
		#endregion
	}
}
