using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("recording_trigger")]
    class RecordedStreamTrigger : ComplexElement, IRecordedStreamTrigger
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordedStreamTrigger"/> class.
        /// </summary>
        public RecordedStreamTrigger()
        {
            // No implementation needed
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="RecordedStreamTrigger"/> class with the specified xml element and resource.
		/// </summary>
        /// <param name="xmlElement">XML element of the complex object</param>
        /// <param name="resource">resource that owns the element</param>
        public RecordedStreamTrigger(XmlElement xmlElement, Resource resource) :
			base(xmlElement, resource)
        {
            // No implementation needed
        }

        #region Properties
		/// <inheritdoc/>
		[ElementName("trigger")]
        public TriggerType Trigger
        {
            get { return GetElementValue(() => Trigger, TriggerType.Continuous.ToSdkString()).ToSdkTriggerType(); }
            set { SetElementValue(() => Trigger, value.ToSdkString()); }
        }

        /// <inheritdoc/>
        [ElementName("source_event")]
        public EventReference SourceEvent
        {
            get { return GetComplexElement<EventReference>(() => SourceEvent); }
        }
        #endregion

		#region IRecordedStreamTrigger Implementation

		IEventReference IRecordedStreamTrigger.SourceEvent
		{
			get { return SourceEvent; }
		}
		#endregion
	}
}
