using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// A SourceStream represents a source for a <see cref="RecordedStream"/> it points to the Uid
    /// of a <see cref="LiveStream"/>.
    /// </summary>
    internal class SourceStream : ComplexElement, ISourceStream
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceStream"/> class.
        /// </summary>
        public SourceStream()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceStream"/> class.
        /// </summary>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="resource">The resource.</param>
        public SourceStream(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        /// <summary>
        /// Gets or sets the Uid of the <see cref="LiveStream"/>.
        /// </summary>
        /// <value>
        /// The Uid of the <see cref="LiveStream"/>.
        /// </value>
        [ElementName("uid")]
        public Guid StreamUid
        {
            get { return GetElementValue(() => StreamUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => StreamUid, value.ToSdkString()); }
        }
    }
}
