/*
 * Wraps one "interval" protocol element holding start and end times and a nested list of
 * privileges. Times are read and written as text through the ToSdkTimeSpan and ToSdkStringInterval
 * conversions. The Privileges getter builds new UsersGroupPrivilege wrappers over the child
 * elements on every call. CreatePrivilege and RemovePrivilege edit those child elements directly
 * and call UpdateModuleHasChanges only when the element tree actually changed.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

using System;

namespace Spark.Client.Sdk.Protocol
{
    [ElementName("interval")]
    internal class UsersGroupInterval : ComplexElement, IUsersGroupInterval
    {
        public UsersGroupInterval()
            : base()
        {
        }

        public UsersGroupInterval(Resource resource, Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("start")]
        public TimeSpan Begin
        {
            // The "start" element is read with an empty-string fallback and converted to a
            // TimeSpan; End below does the same with "end".
            get { return GetElementValue(() => Begin, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => Begin, value.ToSdkStringInterval()); }
        }

        [ElementName("end")]
        public TimeSpan End
        {
            get { return GetElementValue(() => End, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => End, value.ToSdkStringInterval()); }
        }
        #region 权限
        [ElementName("privileges")]
        public IEnumerable<IUsersGroupPrivilege> Privileges
        {
            get
            {
                // A fresh list is built on each call, so callers get a snapshot, and wrappers from
                // two calls are different objects over the same elements.
                List<UsersGroupPrivilege> result = new List<UsersGroupPrivilege>();
                var privilegesElement = GetElement(() => this.Privileges);
                if (privilegesElement != null)
                {
                    privilegesElement.Elements.ForEach(elem => result.Add(new UsersGroupPrivilege(Resource, elem)));
                }
                return result;
            }
        }

        /// <summary>
        /// All three identifiers are set to Guid.Empty, so a second call with the same name returns
        /// null.
        /// </summary>
        public IUsersGroupPrivilege CreatePrivilege(string name)
        {
            return CreatePrivilege(name, Guid.Empty, Guid.Empty, Guid.Empty);
        }

        public IUsersGroupPrivilege CreatePrivilege(string name, Guid ownerUid, Guid moduleUid, Guid nodeUid)
        {
            // A privilege counts as a duplicate when Name and OwnerUid both match; ModuleUid and
            // NodeUid are not compared. Null is returned for a duplicate, or when the privileges
            // element or the new child cannot be obtained.
            if (Privileges.None(
                d => d.Name == name
                && d.OwnerUid == ownerUid))
            {
                var privilegesElement = GetElement(() => this.Privileges);
                if (privilegesElement != null)
                {
                    var privilegeElement = privilegesElement.Create();
                    if (privilegeElement != null)
                    {
                        var privilege = new UsersGroupPrivilege(Resource, privilegeElement);
                        privilege.Name = name;
                        privilege.OwnerUid = ownerUid;
                        privilege.ModuleUid = moduleUid;
                        privilege.NodeUid = nodeUid;
                        UpdateModuleHasChanges();
                        return privilege;
                    }
                }
            }
            return null;
        }

        public bool RemovePrivilege(IUsersGroupPrivilege privilege)
        {
            // Only this class's own wrapper type can be removed; any other IUsersGroupPrivilege
            // yields false.
            UsersGroupPrivilege usersGroupPrivilege = privilege as UsersGroupPrivilege;
            if (usersGroupPrivilege != null)
            {
                var privilegesElement = GetElement(() => this.Privileges);
                if (privilegesElement != null)
                {
                    // Removal matches on the wrapped protocol element, not on the wrapper, so a
                    // wrapper from any earlier Privileges call still works.
                    var result = privilegesElement.Remove(usersGroupPrivilege.ProtocolElement);
                    if (result)
                    {
                        UpdateModuleHasChanges();
                    }
                    return result;
                }
            }
            return false;
        }
        #endregion

    }
}
