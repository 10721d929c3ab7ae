/*
 * Runs the installers held in a given assembly, either installing and then committing them or
 * uninstalling them. One saved-state dictionary is passed to every installer call, so a rollback
 * after any failure can use what the earlier calls recorded.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;

namespace Spark.Utils
{
    /// <summary>
    /// Spark assembly installer
    /// </summary>
    public static class SparkAssemblyInstaller
    {
        #region methods

        public static void Execute(Boolean install, Assembly assembly, string[] args)
        {
            using (AssemblyInstaller installer = new AssemblyInstaller(assembly, args))
            {
                var savedState = (IDictionary) new Hashtable();

                installer.UseNewContext = true;

                try
                {
                    if (install)
                    {
                        installer.Install(savedState);

                        //must be called for the service to be correctly installed
                        installer.Commit(savedState);
                    }
                    else
                    {
                        installer.Uninstall(savedState);
                    }
                }
                catch
                {
                    try
                    {
                        // Errors from the rollback are swallowed so that they cannot replace the
                        // exception that caused it.
                        installer.Rollback(savedState);
                    }
                    catch
                    {
                    }

                    // The rethrow keeps the original exception and stack.
                    throw;
                }
            }
        }

        #endregion
    }
}
