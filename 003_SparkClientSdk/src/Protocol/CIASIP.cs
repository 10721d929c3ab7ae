/*
 * Holds the address and port used as the ip complex element of CIAS groups and systems. Both are
 * stored as text and converted on access.
 */
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    internal class CIASIP : ComplexElement, ICIASIP
    {

        public CIASIP()
        {
        }

        #region Elements

        [ElementName("address")]
        public string IpAddress
        {
            get { return GetElementValue(() => IpAddress, string.Empty); }
            set { SetElementValue(() => IpAddress, value); }
        }

        [ElementName("port")]
        public ushort Port
        {
            // A missing port element falls back to "0", so it reads as port 0.
            get { return GetElementValue(() => Port, "0").ToSdkUInt16(); }
            set { SetElementValue(() => Port, value.ToSdkString()); }
        }
        #endregion
    }
}
