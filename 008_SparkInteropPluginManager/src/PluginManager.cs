using Spark.Interop.PluginManager.Wrapper;

namespace Spark.Interop.PluginManager
{
    public static class PluginManager
    {
        /// <summary>
        /// The protocols of the discovery plug-ins the native plug-in manager has loaded; read again on each call.
        /// </summary>
        public static string[] AvailableDiscoveryProtocols
        {
            get { return NativeMethods.GetAvailableDiscoveryProtocols(); }
        }
    }
}
