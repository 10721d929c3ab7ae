/*
 * Launches the external configuration client as a separate process. The executable's folder is
 * read from the InstallPath value under a registry key in HKEY_CURRENT_USER, and the executable
 * name is then appended. An extra argument is added only when the current boot mode is Dashboard.
 * Each failure is logged and reported by broadcasting a ShowMetroMessageBoxInsideWindow error
 * message, and the handler then returns without starting anything. Registry lookup failures and
 * process start failures are reported through separate paths.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Spark.Client.Utils;
using Spark.UserControls.Controls;
using Spark.UserControls.Messaging;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Exceptions;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using log4net;
using ShowMetroMessageBoxInsideWindow = Spark.UserControls.Messaging.ShowMetroMessageBoxInsideWindow;
using CommandLineHelpers = Spark.Client.Utils.CommandLineHelpers;

namespace Spark.Client.Messaging.Handlers
{
    public class StartConfigClientRequestHandler : AbstractMessageHandler<StartConfigClientRequest>
    {
        #region Constructors and Destructors

        public StartConfigClientRequestHandler(IMessageBroker broker)
        {
            this.broker = broker;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, StartConfigClientRequest message)
        {
            try
            {
                // The path stays empty unless the registry lookup succeeds. Both failure branches
                // return, so the process is never started with an empty path.
                string configClientPath = string.Empty;
                try
                {
                    // The using statement covers the following if/else, so the key is disposed on
                    // every path, including the early return.
                    using (var registryKey =
                            RegistryRootUtility.GetRegistryKey(CONFIG_CLIENT_REG_ROOT_KEY)
                                .OpenSubKey(CONFIG_CLIENT_REG_KEY, RegistryKeyPermissionCheck.Default))
                    if (registryKey != null)
                    {
                        // If InstallPath is missing or is not a string, the "as" cast gives null.
                        // Path.Combine then throws ArgumentNullException, which the catch below
                        // reports as a registry failure.
                        configClientPath =
                            Path.Combine(registryKey.GetValue(CONFIG_CLIENT_REG_PATH_VALUE) as string, CONFIG_CLIENT_EXE_NAME);
                    }
                    else
                    {
                        // A missing subkey is reported without an exception object, since
                        // OpenSubKey gave null rather than throwing.
                        log.Error("Failed to get the ConfigClient full path from Microsoft Windows registry. ");
                        var showMetroMessageBox = new ShowMetroMessageBoxInsideWindow(
                            "Failed to get the ConfigClient full path from Microsoft Windows registry. ",
                            Strings.Error,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        broker.Broadcast(this, showMetroMessageBox);
                        // Returning here skips the process start. The outer catch blocks are not
                        // involved.
                        return;
                    }
                }
                catch (Exception exc)
                {
                    // This covers exceptions from GetRegistryKey, OpenSubKey, GetValue and
                    // Path.Combine.
                    log.Error("Failed to get key containing the Config Client full path from Microsoft Windows registry. ", exc);
                    var showMetroMessageBox = new ShowMetroMessageBoxInsideWindow(
                        "Failed to get key containing the Config Client full path from Microsoft Windows registry.",
                        Strings.Error,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    broker.Broadcast(this, showMetroMessageBox);
                    // This returns before the process is created, as with the missing-key case.
                    return;
                }

                // Only FileName and, for Dashboard, Arguments are set before Start.
                var configClient = new SparkProcess();
                configClient.StartInfo.FileName = configClientPath;
                log.Info(
                    string.Format(
                        Strings.StartingConfigClient,
                        Strings.SparkConfigClientProductName,
                        configClient.StartInfo.FileName));

                // Dashboard is the only mode that passes an argument ("/m:ConfigDashboard"). Full,
                // SingleCamera and ExportPlayer start the client without arguments, and so does
                // any other value, since there is no default case.
                switch (CommandLineHelpers.BootConfiguration.BootMode)
                {
                    case CommandLineHelpers.ApplicationBootMode.Dashboard:
                        configClient.StartInfo.Arguments = "/m:ConfigDashboard";
                        break;
                    case CommandLineHelpers.ApplicationBootMode.Full:
                        break;
                    case CommandLineHelpers.ApplicationBootMode.SingleCamera:
                        // No parameter for now
                        break;
                    case CommandLineHelpers.ApplicationBootMode.ExportPlayer:
                        break;
                }

                // Failures from Start are handled by the outer catch blocks. A Win32Exception gets
                // its own log entry, which includes the error code.
                configClient.Start();

                log.InfoFormat(Strings.ConfigClientStarted, Strings.SparkConfigClientProductName);
            }
            catch (Win32Exception w32Exc)
            {
                // The Win32Exception catch must stay above the general Exception catch. C# rejects
                // a more specific catch placed after a broader one.
                log.Error(string.Format(Strings.ConfigClientStartWin32Error, Strings.SparkConfigClientProductName, w32Exc.ErrorCode), w32Exc);

                var showMetroMessageBox = new ShowMetroMessageBoxInsideWindow(
                    string.Format(Strings.ConfigClientStartError, Strings.SparkConfigClientProductName),
                    Strings.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                // The user sees the same localized error text for both start failures; only the
                // log entries differ.
                broker.Broadcast(this, showMetroMessageBox);
            }
            catch (Exception exc)
            {
                // The log entry includes the exception message as well as the exception itself.
                log.Error(string.Format(Strings.ConfigClientStartErrorDetails, Strings.SparkConfigClientProductName, exc.Message), exc);
                var showMetroMessageBox = new ShowMetroMessageBoxInsideWindow(
                    string.Format(Strings.ConfigClientStartError, Strings.SparkConfigClientProductName),
                    Strings.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                broker.Broadcast(this, showMetroMessageBox);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Used only to broadcast error message boxes.
        /// </summary>
        private readonly IMessageBroker broker;

        private static readonly ILog log = LogManager.GetLogger(typeof(StartConfigClientRequestHandler));

        /// <summary>
        /// The registry hive searched for the configuration client's install location.
        /// </summary>
        private static readonly RegistryRootKeys CONFIG_CLIENT_REG_ROOT_KEY = RegistryRootKeys.HKEY_CURRENT_USER;

        /// <summary>
        /// The subkey under that hive that holds the install path value.
        /// </summary>
        private static readonly string CONFIG_CLIENT_REG_KEY = @"SOFTWARE\Spark\Spark.ConfigClient";

        /// <summary>
        /// The name of the registry value whose string is the install folder.
        /// </summary>
        private static readonly string CONFIG_CLIENT_REG_PATH_VALUE = "InstallPath";

        /// <summary>
        /// Appended to the install folder to form the full path of the executable that is started.
        /// </summary>
        private static readonly string CONFIG_CLIENT_EXE_NAME = "Spark.ConfigClient.exe";

        #endregion
    }
}
