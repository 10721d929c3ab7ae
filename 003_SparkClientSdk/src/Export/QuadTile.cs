using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// A Quad Tile is a container (cell) in a Quad Box. It holds information
    /// about position and span in the Quad Box grid.
    /// </summary>
    [ElementName("quadtile")]
    internal class QuadTile : ComplexElement, IQuadTile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTile"/> class.
        /// </summary>
        public QuadTile() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTile"/> class.
        /// </summary>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="resource">The owning resource.</param>
        public QuadTile(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        /// <summary>
        /// Gets or sets the amount of columns that this cell should span horizontally.
        /// </summary>
        /// <value>
        /// The amount of columns that this cell should span horizontally.
        /// </value>
        [ElementName("columnspan")]
        public UInt16 ColumnSpan
        {
            get { return GetElementValue(() => ColumnSpan, "1").ToSdkUInt16(); }
            set { SetElementValue(() => ColumnSpan, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the content UID.
        /// </summary>
        /// <value>
        /// The content UID.
        /// </value>
        [ElementName("content")]
        public Guid ContentUid
        {
            get { return GetElementValue (() => ContentUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue (() => ContentUid, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [ElementName("index")]
        public UInt16 Index
        {
            get { return GetElementValue(() => Index, "0").ToSdkUInt16(); }
            set { SetElementValue(() => Index, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the amount of rows that this cell should span vertically.
        /// </summary>
        /// <value>
        /// The amount of rows that this cell should span vertically.
        /// </value>
        [ElementName("rowspan")]
        public UInt16 RowSpan
        {
            get { return GetElementValue(() => RowSpan, "1").ToSdkUInt16(); }
            set { SetElementValue(() => RowSpan, value.ToSdkString()); }
        }
    }
}
