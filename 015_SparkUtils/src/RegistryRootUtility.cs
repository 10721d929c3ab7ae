/*
 * Maps a RegistryRootKeys value to the matching predefined root key from Microsoft.Win32.Registry.
 */
using Microsoft.Win32;

namespace Spark.Utils
{
    public static class RegistryRootUtility
    {

        public static RegistryKey GetRegistryKey(RegistryRootKeys enumValue)
        {
            switch (enumValue)
            {
                case RegistryRootKeys.HKEY_CLASSES_ROOT:
                    return Registry.ClassesRoot;
                case RegistryRootKeys.HKEY_CURRENT_CONFIG:
                    return Registry.CurrentConfig;
                case RegistryRootKeys.HKEY_CURRENT_USER:
                    return Registry.CurrentUser;
                case RegistryRootKeys.HKEY_PERFORMANCE_DATA:
                    return Registry.PerformanceData;
                case RegistryRootKeys.HKEY_LOCAL_MACHINE:
                    return Registry.LocalMachine;
                case RegistryRootKeys.HKEY_USERS:
                    return Registry.Users;
                // A value with no case here, such as an integer cast outside the enum, falls back
                // to HKEY_LOCAL_MACHINE rather than failing.
                default:
                    return Registry.LocalMachine;
            }
        }

    }

}
