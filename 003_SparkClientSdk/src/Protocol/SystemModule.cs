using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Built-in module, which provides system information about device. In it, you will find list of hard disks,
    /// CPUs and memory sticks installed in the client. Only XTCore-based clients expose this module and resources.
    /// </summary>
    [ModuleType("Spark.Module.System")]
    internal class SystemModule : Module, ISystemModule
    {
        public SystemModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// Gets enumerable list of hard disks. Each hard disk is represented by Disk resource.
        /// In case enumeration is returned empty list, it might mean that either device does not provide Disk-type resources, 
        /// or that player license does not allow client to access such resources.
        /// </summary>
        public IEnumerable<IDisk> Disks
        {
            get
            {
                return GetResources<Disk>().OrderBy(d => d.Id);
            }
        }

        /// <summary>
        /// Gets enumerable list of CPUs. Each CPU is represented by Cpu resource.
        /// In case enumeration is returned empty list, it might mean that either device does not provide Cpu-type resources, 
        /// or that player license does not allow client to access such resources.
        /// </summary>
        public IEnumerable<ICpu> Cpus
        {
            get
            {
                return GetResources<Cpu>().OrderBy(d => d.Id);
            }
        }

        /// <summary>
        /// Gets enumerable list of memory units. Each unit is represented by Memory resource.
        /// In case enumeration is returned empty list, it might mean that either device does not provide Memory-type resources, 
        /// or that player license does not allow client to access such resources.
        /// </summary>
        public IEnumerable<IMemory> Memories
        {
            get
            {
                return GetResources<Memory>();
            }
        }
    }
}
