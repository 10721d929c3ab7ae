using System;

namespace Spark.Interop.PluginManager
{
    public class DiscoveryResultArgs : EventArgs
    {
        public DiscoveryResultArgs(DiscoveryResult result)
        {
            Result = result;
        }

        public DiscoveryResult Result { get; private set; }
    }
}
