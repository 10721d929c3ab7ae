using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.Authentication")]
    internal class AuthenticationModule : Module, IAuthenticationModule
    {
        public AuthenticationModule(ResourcesFactory resourcesFactory)
           : base(resourcesFactory)
        {
        }

        #region IAuthenticationModule Members

        public IEnumerable<IUser> Users { get { return GetResources<User>().OrderBy(u => u.Name); } }

        public IUser CreateUser(String username, String password)
        {
            return CreateUser(username, password, Guid.Empty);
        }
        public IUser CreateUser(String username, String password, Guid groupUid)
        {
            return CreateResource<User>((user) =>
            {
                user.Name = username;
                user.Password = password;
                user.GroupUid = groupUid;
            });
        }

        public IEnumerable<IUsersGroup> UsersGroups { get { return GetResources<UsersGroup>().OrderBy(u => u.Name); } }

        public IUsersGroup CreateUsersGroup(String name)
        {
            return CreateResource<UsersGroup>((usersGroup) =>
            {
                usersGroup.Name = name;
            });
        }

        public IEnumerable<IUserSession> UserSessions { get { return GetResources<UserSession>(); } }

        public UserSession CreateUserSession(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            return CreateResource<UserSession>((r) =>
            {
                r.SessionUid = ClientUid;
                r.GroupUid = user.GroupUid;
                r.Name = user.Name;
                user.Group.Scheduler.Days.ForEach((d) =>
                {
                    var newDay = r.Scheduler.CreateDay(d.Name);
                    if (newDay != null)
                    {
                        d.Intervals.ForEach((i) =>
                        {
                            var newInterval = newDay.CreateInterval(i.Begin, i.End);
                            if (newInterval != null)
                            {
                                i.Privileges.ForEach((p) =>
                                {
                                    newInterval.CreatePrivilege(p.Name, p.OwnerUid, p.ModuleUid, p.NodeUid);
                                });
                            }
                        });
                    }
                });
            });
        }

        #endregion

        #region IAuthenticationModule Properties

        /// <summary>
        /// Gets the module attribute '<c>EditUserPrivilege</c>' value that indicates
        /// whether the privilege to edit users is acquired or not.
        /// </summary>
        [ElementName("edituser")]
        public Boolean IsEditUserPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsEditUserPrivilegeAcquired);
            }
        }

        /// <summary>
        /// Gets the module attribute '<c>EditUsersGroupPrivilege</c>' value that indicates
        /// whether the privilege to edit users groups is acquired or not.
        /// </summary>
        [ElementName("editgroup")]
        public Boolean IsEditUsersGroupPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsEditUsersGroupPrivilegeAcquired);
            }
        }


        /// <summary>
        /// Gets the module attribute '<c>EditSessionPrivilege</c>' value that indicates
        /// whether the privilege to edit user session is acquired or not.
        /// </summary>
        [ElementName("editsession")]
        public Boolean IsEditSessionPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsEditSessionPrivilegeAcquired);
            }
        }

        #endregion

        #region IAuthenticationModule Events

        /// <summary>
        /// Event that reports that privilege '<see cref="IsEditUserPrivilegeAcquired"/>' has changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnEditUserPrivilegeChanged;

        /// <summary>
        /// Event that reports that privilege '<see cref="IsEditUsersGroupPrivilegeAcquired"/>' has changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnEditUsersGroupPrivilegeChanged;

        /// <summary>
        /// Event that reports that privilege '<see cref="IsEditSessionPrivilegeAcquired"/>' has changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnEditSessionPrivilegeChanged;

        #endregion

        #region Internal Module Methods

        /// <summary>
        /// Method that fires the privilege changed events.
        /// </summary>
        /// <param name="e">Instance <see cref="PrivilegeChangedEventArgs"/></param>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsEditUserPrivilegeAcquired))
            {
                if (OnEditUserPrivilegeChanged != null)
                    OnEditUserPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed(() => IsEditUsersGroupPrivilegeAcquired))
            {
                if (OnEditUsersGroupPrivilegeChanged != null)
                    OnEditUsersGroupPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed(() => IsEditSessionPrivilegeAcquired))
            {
                if (OnEditSessionPrivilegeChanged != null)
                    OnEditSessionPrivilegeChanged(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        #endregion
    }
}
