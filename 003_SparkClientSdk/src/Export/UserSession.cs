/*
 * Represents a user session resource that stores group, session and token ids as element values
 * and exposes a scheduler as a complex element. Group and User are looked up through the client on
 * each read, the user by the resource Name rather than by an id.
 */
using System;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("usersession")]
    class UserSession : Resource, IUserSession
    {
        public UserSession(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("group")]
        public Guid GroupUid
        {
            get { return GetElementValue(() => GroupUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => GroupUid, value.ToSdkString()); }
        }

        public IUsersGroup Group { get { return client.GetInnerResource<UsersGroup>(GroupUid); } }

        /// <summary>
        /// This lookup depends on Name matching a user's name; the client resolves it afresh on
        /// every access.
        /// </summary>
        public IUser User { get { return client.GetUser(Name); } }
        [ElementName("session")]
        public Guid SessionUid
        {
            get { return GetElementValue(() => SessionUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => SessionUid, value.ToSdkString()); }
        }

        [ElementName("token")]
        public Guid TokenUid
        {
            get { return GetElementValue(() => TokenUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => TokenUid, value.ToSdkString()); }
        }

        [ElementName("scheduler")]
        public UsersGroupScheduler Scheduler
        {
            get { return GetComplexElement(() => Scheduler); }
        }
        /// <summary>
        /// The explicit implementation lets the public property keep its concrete
        /// UsersGroupScheduler type while still meeting the IUserSession contract.
        /// </summary>
        IUsersGroupScheduler IUserSession.Scheduler
        {
            get { return Scheduler; }
        }
    }
}
