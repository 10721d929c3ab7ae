// Stand-in for the native plug-in manager: the native discovery client object the managed wrapper points to.
using System;

namespace Spark.Interop.PluginManager.Wrapper
{
    /// <summary>
    /// The native object behind a managed DiscoveryClient: one pointer (8 bytes) to the client state.
    /// </summary>
    public struct DiscoveryClientWrapper
    {
        public IntPtr Client;
    }
}
