/*
 * Describes a user session as a read-only view of its user, its group and the group's scheduler,
 * plus the session Guid and the token Guid.
 */
using System;

namespace Spark.Client.Sdk
{
    public interface IUserSession : IResource
    {
        // statuses

        Guid GroupUid { get; }
        IUsersGroup Group { get; }

        IUser User { get; }

        Guid SessionUid { get; }
        Guid TokenUid { get; }

        IUsersGroupScheduler Scheduler { get; }
    }
}
