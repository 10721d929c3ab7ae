/*
 * Reads a license client's protocol element as read-only typed values: uid is parsed to a Guid and
 * count to an unsigned 64-bit number.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using Attributes;
    using Spark.Protocol.Interop.Common;
    using Spark.Client.Sdk.Extensions;

    [ElementName("client")]
    class LicenseClient : ComplexElement, ILicenseClient
    {
        public LicenseClient() { }
        public LicenseClient(Resource resource, Element protocolElement)
            : base(resource, protocolElement) { }

        [ElementName("uid")]
        public Guid Uid
        {
            // The default is Guid.Empty in its SDK text form, so an absent uid reads back as
            // Guid.Empty.
            get { return GetElementValue(() => Uid, Guid.Empty.ToSdkString()).ToSdkGuid(); }
        }

        [ElementName("count")]
        public UInt64 Used
        {
            get { return GetElementValue(() => Used, "0").ToSdkUInt64(); }
        }
    }
}
