/*
 * The process type the Spark applications start their helper programs with (the directory
 * cleaner, the client, the configuration client), and the console of a windowed application.
 */
using System.Diagnostics;
using Spark.Utils.Win32;

namespace Spark.Utils
{
    public class SparkProcess : Process
    {
        private const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// Gives the calling process a console: the one of its parent when it has one, else a new
        /// one. Returns false when neither can be had.
        /// </summary>
        public static bool AllocateConsole()
        {
            return kernel32.AttachConsole(ATTACH_PARENT_PROCESS) || kernel32.AllocConsole();
        }
    }
}
