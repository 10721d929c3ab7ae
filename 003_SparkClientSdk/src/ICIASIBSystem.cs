/*
 * An IB system with an address, a settable connection type and groups. Its connection, backup and
 * license flags each have a matching change event.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	public interface ICIASIBSystem : IResource
	{
		ICIASIP Ip { get; }

		CIASConnectionType ConnectionType { get; set; }


		IEnumerable<ICIASGroup> CIASGroups { get; }

		bool IsIBSystemConnected { get; }

		bool BackupMode { get; }

		bool IsLicensed { get; }

		event BooleanStatusEventHandler OnIsIBSystemConnectedChanged;

		event BooleanStatusEventHandler OnBackupModeStatusChanged;

		event BooleanStatusEventHandler OnLicensedStatusChanged;

	}
}
