/*
 * Wraps a protocol-layer privilege in the SDK's privilege type, reading every property from the
 * wrapped instance at each access rather than copying values at construction. When the wrapped
 * privilege is null, the identifiers read as Guid.Empty and the text properties as an empty string
 * instead of throwing.
 */
using Spark.Protocol.Interop.Common;
using System;

namespace Spark.Client.Sdk.Protocol
{
    using ProtocolPrivilege = Spark.Protocol.Interop.Common.Privilege;

    internal class Privilege : AbstractPrivilege
    {
        #region Private Members
        private readonly ProtocolPrivilege protocolPrivilege;
        #endregion

        public Privilege(ProtocolPrivilege protocolPrivilege)
        {
            this.protocolPrivilege = protocolPrivilege;
            // Each new wrapper starts as not acquired, whatever the wrapped privilege contains.
            IsAcquired = false;
        }

        public override Guid ModuleUid
        {
            get { return protocolPrivilege == null ? Guid.Empty : protocolPrivilege.ModuleUid; }
        }

        public override Guid OwnerUid
        {
            get { return protocolPrivilege == null ? Guid.Empty : protocolPrivilege.OwnerUid; }
        }

        public override string Name
        {
            get { return protocolPrivilege == null ? string.Empty : protocolPrivilege.Name; }
        }

        public override string Path
        {
            get { return protocolPrivilege == null ? string.Empty : protocolPrivilege.Path; }
        }

        public override string Description
        {
            get { return protocolPrivilege == null ? string.Empty : protocolPrivilege.Description; }
        }
    }
}
