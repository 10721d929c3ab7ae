/*
 * Keeps the boot mode and the parsed command-line parameters for the running process in the WPF
 * Application.Current.Properties dictionary, keyed by each value's Type, so any code can read them
 * once SetBootConfiguration has run.
 */
using Spark.Client.Utils.CommandLineHelpers;
using System.Windows;

namespace Spark.Client.Utils.CommandLineHelpers
{
    internal static class BootConfiguration
    {
        /// <summary>
        /// A missing dictionary entry comes back as null, and casting null to the enum fails. This
        /// getter therefore needs SetBootConfiguration to be called first, whereas BootParameters
        /// simply returns null in that case.
        /// </summary>
        internal static ApplicationBootMode BootMode
        {
            get { return (ApplicationBootMode)Application.Current.Properties[typeof(ApplicationBootMode)]; }
            private set { Application.Current.Properties[typeof(ApplicationBootMode)] = value; }
        }

        internal static CommandLineUtilities.Parameters BootParameters
        {
            get { return (CommandLineUtilities.Parameters)Application.Current.Properties[typeof(CommandLineUtilities.Parameters)]; }
            private set { Application.Current.Properties[typeof(CommandLineUtilities.Parameters)] = value; }
        }


        internal static void SetBootConfiguration(ApplicationBootMode bootMode, CommandLineUtilities.Parameters parameters = null)
        {
            BootMode = bootMode;
            BootParameters = parameters;
        }
    }
}
