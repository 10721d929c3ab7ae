/*
 * Maps the ip element of the EvaPerimeter settings. The port and the public port are stored as
 * strings and converted to and from ushort, while the public address is kept as a plain string.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class EvaPerimeterServerIp : ComplexElement, IEvaPerimeterServerIp
    {
        #region IEvaPerimeterServerIp implementation

        [ElementName("port")]
        public ushort Port
        {
            // With no port element, the getter converts the default string "0", so an unset port
            // reads as 0. PublicPort below works the same way.
            get { return GetElementValue(() => Port, "0").ToSdkUInt16(); }
            set { SetElementValue(() => Port, value.ToSdkString()); }
        }

        [ElementName("address")]
        public string PublicAddress
        {
            get { return GetElementValue(() => PublicAddress, string.Empty); }
            set { SetElementValue(() => PublicAddress, value); }
        }

        [ElementName("publicport")]
        public ushort PublicPort
        {
            get { return GetElementValue(() => PublicPort, "0").ToSdkUInt16(); }
            set { SetElementValue(() => PublicPort, value.ToSdkString()); }
        }
        #endregion
    }
}
