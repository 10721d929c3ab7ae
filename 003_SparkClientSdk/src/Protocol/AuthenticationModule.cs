/*
 * Gives access to the authentication module's users, user groups and sessions, and creates users
 * and groups. It also reports whether this client holds the edit privilege for each of those
 * kinds. Users and groups come back sorted by name, while sessions keep the order the base
 * returns. Privilege values are read through IsPrivilegeAcquired. FireOnPrivilegeChanged routes
 * each server privilege change to a dedicated event before passing it to the base.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;

namespace Spark.Client.Sdk.Protocol
{
    [ModuleType("Spark.Module.Authentication")]
    internal class AuthenticationModule : Module, IAuthenticationModule
    {
        #region Constructors

        public AuthenticationModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Resources

        public IEnumerable<IUser> Users
        {
            get
            {
                // OrderBy is deferred, so the sort runs each time the sequence is enumerated, not
                // when the property is read.
                return GetResources<User>().OrderBy(u => u.Name);
            }
        }

        /// <summary>
        /// Takes the same path as the three-argument overload, with Guid.Empty as the group.
        /// </summary>
        public IUser CreateUser(string username, string password)
        {
            return CreateUser(username, password, Guid.Empty);
        }

        public IUser CreateUser(string username, string password, Guid groupUid)
        {
            // Name, password and group are applied through the initializer that CreateResource
            // receives, not set on the returned object.
            return CreateResource<User>(user =>
                                            {
                                                user.Name = username;
                                                user.Password = password;
                                                user.GroupUid = groupUid;
                                            });
        }

        public IEnumerable<IUsersGroup> UsersGroups
        {
            get
            {
                return GetResources<UsersGroup>().OrderBy(u => u.Name);
            }
        }

        public IUsersGroup CreateUsersGroup(string name)
        {
            return CreateResource<UsersGroup>(usersGroup => usersGroup.Name = name);
        }

        public IEnumerable<IUserSession> UserSessions
        {
            get { return GetResources<UserSession>(); }
        }

        [ElementName("edituser")]
        public bool IsEditUserPrivilegeAcquired
        {
            // The lookup here and the match in FireOnPrivilegeChanged use the same property
            // lambda, which keeps them tied to one name.
            get { return IsPrivilegeAcquired(() => IsEditUserPrivilegeAcquired); }
        }

        [ElementName("editgroup")]
        public bool IsEditUsersGroupPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsEditUsersGroupPrivilegeAcquired); }
        }

        [ElementName("editsession")]
        public bool IsEditSessionPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsEditSessionPrivilegeAcquired); }
        }

        #endregion

        #region PrivilegeChanged Handling

        public event PrivilegeChangedEventHandler OnEditUserPrivilegeChanged;
        public event PrivilegeChangedEventHandler OnEditUsersGroupPrivilegeChanged;
        public event PrivilegeChangedEventHandler OnEditSessionPrivilegeChanged;

        /// <summary>
        /// The checks form an else-if chain, so each change fires at most one specific event. The
        /// base handler is called afterwards in every case, including privileges that match none of
        /// the three.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsEditUserPrivilegeAcquired))
                OnEditUserPrivilegeChanged?.Invoke(this, e);
            else if (e.Privilege.IsNamed(() => IsEditUsersGroupPrivilegeAcquired))
                OnEditUsersGroupPrivilegeChanged?.Invoke(this, e);
            else if (e.Privilege.IsNamed(() => IsEditSessionPrivilegeAcquired))
                OnEditSessionPrivilegeChanged?.Invoke(this, e);

            base.FireOnPrivilegeChanged(e);
        }

        #endregion

    }
}
