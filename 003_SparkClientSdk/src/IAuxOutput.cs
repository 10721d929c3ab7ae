/*
 * An output AUX whose asynchronous SetActive is paired with a privilege flag and its change event.
 */
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
	public interface IAuxOutput : IAux
	{
		bool IsSetActivePrivilegeAcquired { get; }

		event PrivilegeChangedEventHandler OnSetActivePrivilegeChanged;

		Task<CommandResult> SetActive( bool isActive );
	}
}
