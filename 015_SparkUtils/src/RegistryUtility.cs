/*
 * Opens a HKEY_LOCAL_MACHINE subkey read-only through the given 32-bit or 64-bit registry view,
 * returning null if it is absent.
 */
using Microsoft.Win32;

namespace Spark.Utils
{
    public static class RegistryUtility
    {

        public static RegistryKey OpenHKLMSubKey(string name, RegistryView registryView)
        {
            return RegistryKey.OpenBaseKey (RegistryHive.LocalMachine, registryView).OpenSubKey(name);
        }
        
    }
}
