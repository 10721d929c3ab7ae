namespace Spark.Client.Sdk.Export
{
    #region using directives
    using System.Xml;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    #endregion using directives

    [ElementName("vertexpoint")]
    internal class MapVertex : ComplexElement, IMapVertex
    {
        #region ctors
        public MapVertex()
        {
        }

        public MapVertex(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion ctors

        #region region interface
        /// <summary>
        /// Gets or sets the X coordinate of the vertex point, expressed in pixels.
        /// </summary>
        [ElementName("pointx")]
        public short PointX
        {
            get { return GetElementValue(() => PointX, "0").ToSdkInt16(); }
            set { SetElementValue(() => PointX, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the vertex point, expressed in pixels.
        /// </summary>
        [ElementName("pointy")]
        public short PointY
        {
            get { return GetElementValue(() => PointY, "0").ToSdkInt16(); }
            set { SetElementValue(() => PointY, value.ToSdkString()); }
        }
        #endregion region interface
    }
}
