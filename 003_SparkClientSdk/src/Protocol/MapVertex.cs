/*
 * Wraps a "vertexpoint" protocol element holding one map point as two 16-bit coordinates, pointx
 * and pointy. Both are stored as text and converted with ToSdkInt16 and ToSdkString on every
 * access.
 */
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;


namespace Spark.Client.Sdk.Protocol
{
    [ElementName("vertexpoint")]
    internal class MapVertex : ComplexElement, IMapVertex
    {
        public MapVertex()
            : base()
        {
        }

        public MapVertex(Resource resource, Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("pointx")]
        public short PointX
        {
            // Unlike the other wrappers, the fallback text is "0" rather than an empty string;
            // PointY uses the same pattern.
            get { return GetElementValue(() => PointX, "0").ToSdkInt16(); }
            set { SetElementValue(() => PointX, value.ToSdkString()); }
        }

        [ElementName("pointy")]
        public short PointY
        {
            get { return GetElementValue(() => PointY, "0").ToSdkInt16(); }
            set { SetElementValue(() => PointY, value.ToSdkString()); }
        }
    }
}
