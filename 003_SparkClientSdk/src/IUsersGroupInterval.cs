/*
 * Describes a user-group schedule interval that grants a list of named privileges.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IUsersGroupInterval : IInterval
    {
        IEnumerable<IUsersGroupPrivilege> Privileges { get; }

        IUsersGroupPrivilege CreatePrivilege(string name);
        /// <summary>
        /// This overload also sets the owner, module and node Guids, which match the four settable
        /// fields of IUsersGroupPrivilege.
        /// </summary>
        IUsersGroupPrivilege CreatePrivilege(string name,
                                             Guid ownerUid,
                                             Guid moduleUid,
                                             Guid nodeUid);

        bool RemovePrivilege(IUsersGroupPrivilege privilege);
    }
}
