/*
 * Wraps one "privilege" protocol element with four child values: a name stored as plain text, and
 * module, node and owner identifiers stored as text and converted with ToSdkGuid and ToSdkString.
 * Each property reads or writes its child element on every access, so nothing is cached in the
 * wrapper.
 */
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

using System;

namespace Spark.Client.Sdk.Protocol
{
    [ElementName("privilege")]
    internal class UsersGroupPrivilege : ComplexElement, IUsersGroupPrivilege
    {
        public UsersGroupPrivilege()
            : base()
        {

        }

        public UsersGroupPrivilege(Resource resource, Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("module")]
        public Guid ModuleUid
        {
            // NodeUid and OwnerUid use the same read pattern: an empty-string fallback, then
            // ToSdkGuid.
            get { return GetElementValue(() => ModuleUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => ModuleUid, value.ToSdkString()); }
        }

        [ElementName("name")]
        public string Name
        {
            // Name is kept as raw text with no conversion.
            get { return GetElementValue(() => Name, string.Empty); }
            set { SetElementValue(() => Name, value); }
        }

        [ElementName("node")]
        public Guid NodeUid
        {
            get { return GetElementValue(() => NodeUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => NodeUid, value.ToSdkString()); }
        }

        [ElementName("owner")]
        public Guid OwnerUid
        {
            get { return GetElementValue(() => OwnerUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => OwnerUid, value.ToSdkString()); }
        }
    }
}
