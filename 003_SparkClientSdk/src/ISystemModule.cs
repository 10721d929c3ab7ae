/*
 * Describes the system module, which lists the host's disks, CPUs and memories.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface ISystemModule : IModule
    {
        IEnumerable<IDisk>    Disks { get; }
        IEnumerable<ICpu>     Cpus { get; }
        IEnumerable<IMemory>  Memories { get; }
    }
}
