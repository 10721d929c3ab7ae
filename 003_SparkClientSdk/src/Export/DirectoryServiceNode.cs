/*
 * Exposes a node registered under the type string "Spark.DirectoryService" as typed access to its
 * modules: each property asks the base Node for its modules of one concrete class and returns the
 * first, so a node lacking that module yields null rather than an error.
 */
using Spark.Client.Sdk.Attributes;
using System.Linq;

namespace Spark.Client.Sdk.Export
{
    [NodeType("Spark.DirectoryService")]
    class DirectoryServiceNode : Node, IDirectoryServiceNode
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectoryServiceNode"/> class.
		/// </summary>
		public DirectoryServiceNode() {
		}
		#endregion

		#region IDirectoryServiceNode Implementation

		/// <inheritdoc/>
		public IAuthenticationModule AuthenticationModule
		{
			// FirstOrDefault keeps only the first match if several modules of one class are
			// present.
			get { return GetModules<AuthenticationModule>().FirstOrDefault(); }
		}

		/// <inheritdoc/>
		public IDirectoryServiceModule DirectoryServiceModule
		{
			get { return GetModules<DirectoryServiceModule>().FirstOrDefault(); }
		}

		/// <inheritdoc/>
		public IEventManagerModule EventManagerModule
		{
			get { return GetModules<EventManagerModule>().FirstOrDefault(); }
		}

		/// <inheritdoc/>
		public ILicenseModule LicenseModule
		{
			get { return GetModules<LicenseModule>().FirstOrDefault(); }
		}

		/// <inheritdoc/>
		public ISystemModule SystemModule
		{
			get { return GetModules<SystemModule>().FirstOrDefault(); }
		}
		#endregion
	}
}
