/*
 * Module registered under the type name Spark.Module.System that exposes its disk, CPU and memory
 * resources; disks and CPUs are sorted by Id on every read, and memories come back in the order
 * GetResources returns them.
 */
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.System")]
    class SystemModule : Module, ISystemModule
    {
        public IEnumerable<IDisk> Disks { get { return GetResources<Disk>().OrderBy(d => d.Id); } }

        public IEnumerable<ICpu> Cpus { get { return GetResources<Cpu>().OrderBy(d => d.Id); } }

        public IEnumerable<IMemory> Memories { get { return GetResources<Memory>(); } }

        public SystemModule(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }
    }
}
