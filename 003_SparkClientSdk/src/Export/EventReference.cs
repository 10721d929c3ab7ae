using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// Represents the source of an event. It links an <see cref="IEvent"/> to a <see cref="IResource"/>
    /// and a status.
    /// </summary>
    [ElementName("source_event")]
    internal class EventReference : ComplexElement, IEventReference
    {
        /// <summary>
        /// Initializes a new instance of <see cref="EventReference"/>.
        /// </summary>
        public EventReference()
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="EventReference"/>.
        /// </summary>
        /// <param name="xmlElement">The Xml Element.</param>
        /// <param name="resource">The resource the <see cref="EventReference"/> is connected to.</param>
        public EventReference(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        /// <summary>
        /// Gets or sets the UID of the resource connected with this <see cref="IEventReference"/>.
        /// </summary>
        /// <value>
        /// The resource UID.
        /// </value>
        [ElementName("resource")]
        public Guid ResourceUid
        {
            get { return GetElementValue(() => ResourceUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => ResourceUid, value.ToSdkString()); }
        }

        /// <summary>
        /// The name of the status the <see cref="IEvent"/> is reported on.
        /// </summary>
        [ElementName("status_name")]
        public string StatusName
        {
            get { return GetElementValue(() => StatusName, string.Empty); }
            set { SetElementValue(() => StatusName, value); }
        }
    }
}
