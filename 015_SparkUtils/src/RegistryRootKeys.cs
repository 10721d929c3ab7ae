namespace Spark.Utils
{
    /// <summary>
    /// RegistryRootKeys
    /// </summary>
    public enum RegistryRootKeys {
        /// <summary>HKEY_CLASSES_ROOT</summary>
        HKEY_CLASSES_ROOT,
        /// <summary>HKEY_CURRENT_CONFIG</summary>
        HKEY_CURRENT_CONFIG,
        /// <summary>HKEY_CURRENT_USER</summary>
        HKEY_CURRENT_USER,
        /// <summary>HKEY_PERFORMANCE_DATA</summary>
        HKEY_PERFORMANCE_DATA,
        /// <summary>HKEY_LOCAL_MACHINE</summary>
        HKEY_LOCAL_MACHINE,
        /// <summary>HKEY_USERS</summary>
        HKEY_USERS
    };
}
