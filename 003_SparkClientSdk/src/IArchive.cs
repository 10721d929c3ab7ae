/*
 * A resource that groups volumes. DataErase takes stream guids and a start and stop time and
 * returns its result asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
	public interface IArchive : IResource
	{
		IEnumerable<IVolume> Volumes { get; }

		IVolume CreateVolume();

		bool IsEnabled { get; }

		event BooleanStatusEventHandler OnEnabledStatusChanged;

		IEnumerable<IDevice> FindRelatedDevices();

		Task<ArchiveDataEraseResult> DataErase(List<System.Guid> recordedStreamsGuid, DateTime startime, DateTime stoptime);

	}
}
