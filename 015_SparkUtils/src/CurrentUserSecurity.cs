/*
 * Decides whether the current Windows account holds a given file-system right on a file or
 * directory by reading its access rules and ranking them itself. Both HasAccess overloads fetch
 * the explicit and inherited rules, with identities as security identifiers, and pass them to
 * HasFileOrDirectoryAccess. That method keeps only rules whose identity is the user or a group the
 * user belongs to, and only the bits of each rule that are part of the requested right. It then
 * ranks explicit deny, explicit allow and inherited rules.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Spark.Utils
{
	/// <summary>
	/// Class that encapsulate some security checks for the current user.
	/// </summary>
	public class CurrentUserSecurity : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the CurrentUserSecurity class.
		/// </summary>
		public CurrentUserSecurity()
		{
			// The identity supplies the user's own SID for direct matches; the principal answers
			// group membership through IsInRole.
			this.currentUser = WindowsIdentity.GetCurrent();
			this.currentPrincipal = new WindowsPrincipal(this.currentUser);
		}

		/// <summary>
		/// Identity object attached to the current user.
		/// </summary>
		private readonly WindowsIdentity currentUser;

		/// <summary>
		/// Principal object attached to the current user.
		/// </summary>
		private readonly WindowsPrincipal currentPrincipal;

		/// <summary>
		/// Releases the token handle held by the current user identity.
		/// </summary>
		public void Dispose()
		{
			this.currentUser.Dispose();
		}

		/// <summary>
		/// Check if the current user has the specified 
		/// <see cref="FileSystemRights"/> on the <see cref="DirectoryInfo"/>
		/// </summary>
		/// <param name="directory">The <see cref="DirectoryInfo"/> i want to check.</param>
		/// <param name="right">
		/// The <see cref="FileSystemRights"/> i want to check if current user has.
		/// </param>
		/// <returns>
		/// true if current user has the specified <see cref="FileSystemRights"/> 
		/// on the <see cref="DirectoryInfo"/>, false otherwise.
		/// </returns>
		public bool HasAccess(DirectoryInfo directory, FileSystemRights right)
		{
			try
			{
				// Get the collection of authorization rules that apply to the directory.
				var acl = directory.GetAccessControl();
				// Asking for SecurityIdentifier identities makes every IdentityReference a
				// SecurityIdentifier, which the cast in HasFileOrDirectoryAccess relies on. The
				// two true flags include both explicit and inherited rules.
				AuthorizationRuleCollection rules = acl.GetAccessRules(true, true, typeof(SecurityIdentifier));
				return this.HasFileOrDirectoryAccess(right, rules);
			}
			catch (UnauthorizedAccessException)
			{
				// Being unable to read the access list is reported as no access; any other
				// exception is rethrown unchanged.
				return false;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Check if the current user has the specified 
		/// <see cref="FileSystemRights"/> on the <see cref="FileInfo"/>
		/// </summary>
		/// <param name="file">The <see cref="DirectoryInfo"/> i want to check.</param>
		/// <param name="right">
		/// The <see cref="FileSystemRights"/> i want to check if current user has.
		/// </param>
		/// <returns>
		/// true if current user has the specified <see cref="FileSystemRights"/> 
		/// on the <see cref="DirectoryInfo"/>, false otherwise.
		/// </returns>
		public bool HasAccess(FileInfo file, FileSystemRights right)
		{
			try 
			{
				// Get the collection of authorization rules that apply to the file.
				var acl = file.GetAccessControl();
				AuthorizationRuleCollection rules = acl.GetAccessRules(true, true, typeof(SecurityIdentifier));
				return this.HasFileOrDirectoryAccess(right, rules);
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch 
			{
				throw;
			}
		}

		/// <summary>
		/// Check if the current user has the specified 
		/// <see cref="FileSystemRights"/> on the directory or file specified by the acl rules.
		/// </summary>
		/// <param name="right">
		/// The <see cref="FileSystemRights"/> i want to check if current user has.
		/// </param>
		/// <param name="acl">An acl rules</param>
		/// <returns>
		/// true if current user has the specified <see cref="FileSystemRights"/> 
		/// on the <see cref="DirectoryInfo"/>, false otherwise.
		/// </returns>
		private bool HasFileOrDirectoryAccess(FileSystemRights right, AuthorizationRuleCollection acl)
		{
			// Explicit allows, inherited allows and inherited denies are tracked separately
			// because they are ranked only after all rules are seen. An explicit deny needs no
			// flag since it ends the search at once.
			FileSystemRights allow = 0;
			FileSystemRights inheritedAllow = 0;
			FileSystemRights inheritedDeny = 0;
			for (int ruleIndex = 0; ruleIndex < acl.Count; ruleIndex++)
			{
				var currentRule = (FileSystemAccessRule) acl[ruleIndex];
				// If the current rule applies to the current user
				if (this.currentUser.User.Equals(currentRule.IdentityReference) ||
					this.currentPrincipal.IsInRole((SecurityIdentifier) currentRule.IdentityReference))
				{
					//Check if the rule is a deny write rule and related to write operation
					if (currentRule.AccessControlType.Equals(AccessControlType.Deny))
					{
						// A deny counts when it names any requested bit. For example, a request
						// for Write plus Delete is blocked by a deny naming only Delete, while
						// allows are combined across rules until every requested bit is covered.
						if ((currentRule.FileSystemRights & right) != 0)
						{
							if (currentRule.IsInherited)
							{
								inheritedDeny |= currentRule.FileSystemRights & right;
							}
							else
							{
								// Non inherited "deny" takes overall "allow" rules.
								return false;
							}
						}
					}
					else if (currentRule.AccessControlType.Equals(AccessControlType.Allow))
					{
						// Check if the rule is a allow write rule and related to write operation.
						if (currentRule.IsInherited)
						{
							inheritedAllow |= currentRule.FileSystemRights & right;
						}
						else
						{
							allow |= currentRule.FileSystemRights & right;
						}
					}
				}
			}
			// Non inherited "allow" takes precedence over inherited rules.
			if (allow == right)
			{
				// An explicit allow beats any inherited rule but not an explicit deny, which has
				// already returned false even if it came after the allow. Otherwise, each requested
				// bit must be explicitly allowed, or allowed by an inherited rule and not denied by
				// one. No matching rules at all gives false.
				return true;
			}
			// Inherited "deny" takes precedence over inherited "allow" for the same bit.
			return ((allow | (inheritedAllow & ~inheritedDeny)) & right) == right;
		}
	}
}
