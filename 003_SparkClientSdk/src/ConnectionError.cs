/*
 * Lists the causes of a connection failure, where None is value 0 and the default.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum ConnectionError
	{
		None,
		ClientConnectMethodFailed,
		ClientDisconnectMethodFailed,
		AuthenticationUnavailable,
		AuthenticationWrongCredentials,
		AuthenticationNoLicense,
        AuthenticationUnknown,
		ConfigClientSingletonFailure,
		// members that callers in other parts use
		NodeNotAvailable,
		/// <summary>
		/// NoError aliases None and AuthenticationModuleError aliases AuthenticationUnknown, while
		/// NodeNotAvailable above follows as 8.
		/// </summary>
		NoError = None,
		AuthenticationModuleError = AuthenticationUnknown,
	}
}
