/*
 * Describes a user resource: a settable password and group, and statuses showing whether the user
 * is logged in, playing live or playing back, each with a change event. It also has a
 * change-password privilege with its own change event.
 */
using System;


namespace Spark.Client.Sdk
{
    public interface IUser : IResource
    {
        // elements

        String Password { get; set; }

        /// <summary>
        /// Group is the object form of the settable GroupUid.
        /// </summary>
        Guid GroupUid { get; set; }
        IUsersGroup Group { get; }

        // statuses

        bool IsUserLoggedIn { get; }
        bool IsPlayingLive { get; }
        bool IsPlayingBack { get; }

        // status events

        event BooleanStatusEventHandler OnIsUserLoggedInStatusChanged;
        event BooleanStatusEventHandler OnIsPlayingLiveStatusChanged;
        event BooleanStatusEventHandler OnIsPlayingBackStatusChanged;

        // privileges

        bool IsChangePasswordPrivilegeAcquired { get; }

        // privilege events

        event PrivilegeChangedEventHandler OnChangePasswordPrivilegeChanged;
    }
}
