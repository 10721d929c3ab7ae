/*
 * Builds the export process manager and makes sure it knows where the export player and its
 * libraries live. Create resolves the manager from the Castle kernel and fills in both paths only
 * when either is blank. In export-player mode they come from the running executable's folder, and
 * otherwise from the client install path stored in the registry. Any exception is logged and
 * swallowed, so callers get null or a partly set manager instead of an error.
 */
namespace Spark.Client.Service
{
    using Castle.MicroKernel;

    using Spark.Cameras.Export;
    using Spark.Client.Utils.CommandLineHelpers;
    using Spark.Utils;
    using System;

    class ExportProcessManagerFactory : IExportProcessManagerFactory
    {
        #region Static Fields
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ExportProcessManagerFactory));

        /// <summary>
        /// These three fields locate the client install: the root is HKEY_LOCAL_MACHINE, then this
        /// subkey, and the InstallPath value holds the install folder.
        /// </summary>
        static readonly RegistryRootKeys CONFIG_CLIENT_REG_ROOT_KEY = RegistryRootKeys.HKEY_LOCAL_MACHINE;
                                                                                                                        
        static readonly string CONFIG_CLIENT_REG_KEY = @"SOFTWARE\Spark\Spark.Client";
                                                                                                                        
        static readonly string CONFIG_CLIENT_REG_PATH_VALUE = "InstallPath";
        #endregion Static Fields

        #region Fields
        readonly Castle.MicroKernel.IKernel kernel;
        #endregion Fields

        #region Constructors
        public ExportProcessManagerFactory(IKernel kernel)
        {
            this.kernel = kernel;
        }
        #endregion Constructors

        #region Methods
        public IExportProcessManager Create()
        {
            IExportProcessManager exportProcessManager = null;

            try
            {
                exportProcessManager = kernel.Resolve<IExportProcessManager>();

                // Both paths are overwritten together if either is blank, so a fully configured
                // pair is kept while a half-configured one is replaced.
                if (string.IsNullOrWhiteSpace(exportProcessManager.ExportPlayerPath)
                    || string.IsNullOrWhiteSpace(exportProcessManager.ExportPlayerLibsPath))
                {
                    switch (BootConfiguration.BootMode)
                    {
                        case ApplicationBootMode.ExportPlayer:
                            {
                                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                                // For a base directory of C:\A\B\C\D\, the player path resolves to
                                // C:\A and the libs path to C:\A\B plus the library folder name.
                                // GetFullPath collapses the .. segments.
                                string exportPlayerPath = System.IO.Path.Combine(baseDirectory,
                                    "..\\..\\..");

                                string exportPlayerLibsPath = System.IO.Path.Combine(baseDirectory,
                                    "..\\..\\",
                                    ExportProcessUtility.EXPORT_PLAYER_LIB_FOLDER_NAME);

                                exportProcessManager.ExportPlayerPath = System.IO.Path.GetFullPath(exportPlayerPath);
                                exportProcessManager.ExportPlayerLibsPath = System.IO.Path.GetFullPath(exportPlayerLibsPath);
                            }
                            break;

                        case ApplicationBootMode.Full:
                        case ApplicationBootMode.SingleCamera:
                        case ApplicationBootMode.Dashboard:
                        default:
                            {
                                // Every mode other than ExportPlayer reads the install folder from
                                // the registry, and if the key is absent the paths stay blank. If
                                // InstallPath is missing or not a string, Path.Combine throws on
                                // null and the catch below logs it.
                                using (var key = RegistryRootUtility.GetRegistryKey(CONFIG_CLIENT_REG_ROOT_KEY)
                                    .OpenSubKey(CONFIG_CLIENT_REG_KEY, Microsoft.Win32.RegistryKeyPermissionCheck.Default))

                                if (key != null)
                                {
                                    string installPath = key.GetValue(CONFIG_CLIENT_REG_PATH_VALUE) as string;

                                    exportProcessManager.ExportPlayerPath = System.IO.Path.Combine(installPath, "Player");
                                    exportProcessManager.ExportPlayerLibsPath = System.IO.Path.Combine(exportProcessManager.ExportPlayerPath, ExportProcessUtility.EXPORT_PLAYER_LIB_FOLDER_NAME);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to create the export process manager.", ex);
            }

            return exportProcessManager;
        }
        #endregion Methods
    }
}
