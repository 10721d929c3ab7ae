using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Represents the ip server configuration.
    /// </summary>
    internal class EvaPerimeterServerIp : ComplexElement, IEvaPerimeterServerIp
    {
        /// <summary>
        /// Gets or sets the tcp port used by EvaPerimeter nodes to communicate with
        /// this EvaPerimeter server.
        /// This is a read-write property.
        /// </summary>
        [ElementName("port")]
        public ushort Port
        {
            get
            {
                return GetElementValue(() => Port, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => Port, value.ToSdkString());
            }
        }

        /// <summary>
        /// This is the IPv4 address used by the such exposed web services to be accessible 
        /// from the external network (i.e. Internet).
        /// This is a read-write property.
        /// </summary>
        [ElementName("address")]
        public string PublicAddress
        {
            get
            {
                return GetElementValue(() => PublicAddress, string.Empty);
            }
            set
            {
                SetElementValue(() => PublicAddress, value);
            }
        }

        /// <summary>
        /// Gets or sets the tcp port used by a client application to communicate with
        /// this EvaPerimeter server.
        /// This is the tcp port that should be forwarded from the internal network to 
        /// the external network to be accessed from outside.
        /// This is a read-write property.
        /// </summary>
        [ElementName("publicport")]
        public ushort PublicPort
        {
            get
            {
                return GetElementValue(() => PublicPort, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => PublicPort, value.ToSdkString());
            }
        }
    }
}
