/*
 * Represents a user resource: password and group id are stored as element values, Group resolves
 * that id through the client, and three boolean statuses report login, live viewing and playback.
 * FireOnStatusChanged and FireOnPrivilegeChanged route incoming changes to typed events by status
 * or privilege name, and then always pass them to the base class. The change-password privilege is
 * exposed as a read-only flag with its own event.
 */
using System;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("user")]
    class User : Resource, IUser
    {


        public User(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("password")]
        public string Password
        {
            get { return GetElementValue(() => Password, string.Empty); }
            set { SetElementValue(() => Password, value); }
        }
        [ElementName("group")]
        public Guid GroupUid
        {
            get { return GetElementValue(() => GroupUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => GroupUid, value.ToSdkString()); }
        }

        /// <summary>
        /// Looked up on every read from the current GroupUid, so assigning GroupUid changes what
        /// Group returns.
        /// </summary>
        public IUsersGroup Group { get { return client.GetInnerResource<UsersGroup>(GroupUid); } }

        [ElementName("connected")]
        public bool IsUserLoggedIn
        {
            get { return GetBooleanStatusValue(() => IsUserLoggedIn, false); }
            set { SetBooleanStatusValue(() => IsUserLoggedIn, value); }
        }
        [ElementName("live")]
        public bool IsPlayingLive
        {
            get { return GetBooleanStatusValue(() => IsPlayingLive, false); }
            set { SetBooleanStatusValue(() => IsPlayingLive, value); }
        }
        [ElementName("play")]
        public bool IsPlayingBack
        {
            get { return GetBooleanStatusValue(() => IsPlayingBack, false); }
            set { SetBooleanStatusValue(() => IsPlayingBack, value); }
        }

        public event BooleanStatusEventHandler OnIsUserLoggedInStatusChanged;
        public event BooleanStatusEventHandler OnIsPlayingLiveStatusChanged;
        public event BooleanStatusEventHandler OnIsPlayingBackStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {


            // The checks are exclusive: one status raises at most one of the three events, and
            // every status still reaches base.FireOnStatusChanged afterwards.
            if (e.Status.IsNamed(() => IsUserLoggedIn))
            {
                OnIsUserLoggedInStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsPlayingLive))
            {
                OnIsPlayingLiveStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsPlayingBack))
            {
                OnIsPlayingBackStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// This uses the same element name as Password, but here the name identifies a privilege
        /// checked through IsPrivilegeAcquired, not an element value.
        /// </summary>
        [ElementName("password")]
        public bool IsChangePasswordPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsChangePasswordPrivilegeAcquired); }
        }
        public event PrivilegeChangedEventHandler OnChangePasswordPrivilegeChanged;
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // Privileges with other names go straight to the base handler without raising this
            // event.
            if (e.Privilege.IsNamed(() => IsChangePasswordPrivilegeAcquired))
            {
                OnChangePasswordPrivilegeChanged?.Invoke(this, e);
            }
            base.FireOnPrivilegeChanged(e);
        }
    }
}
