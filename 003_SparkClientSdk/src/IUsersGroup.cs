/*
 * Describes a user group through its scheduler, its member users and whether any of its users is
 * logged in, which has a matching change event.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IUsersGroup : IResource
    {
        // elements

        IUsersGroupScheduler Scheduler { get; }

        // childs

        IEnumerable<IUser> Users { get; }

        // statuses

        bool IsGroupUserLoggedIn { get; }

        // status events

        event BooleanStatusEventHandler OnIsGroupUserLoggedInStatusChanged;
    }
}
