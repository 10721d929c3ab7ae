/*
 * An authentication module that lists users, groups and sessions and has factories for users and
 * groups. Each edit privilege flag has its own change event, so callers can follow changes to
 * privileges.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface IAuthenticationModule : IModule
	{
		IEnumerable<IUser> Users { get; }

		IUser CreateUser(string username, string password);
		/// <summary>
		/// Overload that also takes the uid of a group.
		/// </summary>
		IUser CreateUser(string username, string password, Guid groupUid);

		IEnumerable<IUsersGroup> UsersGroups { get; }

		IUsersGroup CreateUsersGroup(string name);

		IEnumerable<IUserSession> UserSessions { get; }

		bool IsEditUserPrivilegeAcquired { get; }

		bool IsEditUsersGroupPrivilegeAcquired { get; }

		bool IsEditSessionPrivilegeAcquired { get; }

		event PrivilegeChangedEventHandler OnEditUserPrivilegeChanged;

		event PrivilegeChangedEventHandler OnEditUsersGroupPrivilegeChanged;

		event PrivilegeChangedEventHandler OnEditSessionPrivilegeChanged;
	 
	}
}
