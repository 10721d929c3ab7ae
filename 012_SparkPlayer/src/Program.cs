using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Core;
using Microsoft.Win32;
using Spark.Utils;
using Spark.Utils.CryptoService;
using Spark.Utils.Helpers;

namespace Spark.Player
{
    /// <summary>
    /// Spark Player Application.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Thelog.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// The SPAR k_ player_ name.
        /// </summary>
        private const string SPARK_PLAYER_NAME = "Spark Player";
        
        /// <summary>
        /// The SPAR k_ clien t_ exe_ name.
        /// </summary>
        private const string SPARK_CLIENT_EXE_NAME = "Spark.Client.exe";

        // relative paths from the folder where Spark.Player is executed
        
        /// <summary>
        /// The SPAR k_ clien t_ x86_ proces s_ loca l_ path.
        /// </summary>
        private const string SPARK_CLIENT_X86_PROCESS_LOCAL_PATH = @"Spark Format\Libs\x86\";
        
        /// <summary>
        /// The SPAR k_ clien t_ x64_ proces s_ loca l_ path.
        /// </summary>
        private const string SPARK_CLIENT_X64_PROCESS_LOCAL_PATH = @"Spark Format\Libs\x64\";
        
        /// <summary>
        /// The worksapcefil e_ loca l_ path.
        /// </summary>
        private const string WORKSPACEFILE_LOCAL_PATH = @"Spark Format\Data\config.xml";
        
        /// <summary>
        /// The prerequisite s_ setu p_ pk g_ loca l_ path.
        /// </summary>
        private const string PREREQUISITES_SETUP_PKG_LOCAL_PATH = @"Spark Format\Libs\Prerequisites\setup_Spark_Player_Prerequisites.exe";

        // Spark.Client Command Line string parameters and bootmode
        
        /// <summary>
        /// The SPAR k_ clien t_ bootmode.
        /// </summary>
        private const string SPARK_CLIENT_BOOT_MODE = "ExportPlayer";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ bootmode.
        /// </summary>
        private const string SPARK_CLIENT_ARG_BOOTMODE = "m";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ workspace.
        /// </summary>
        private const string SPARK_CLIENT_ARG_WORKSPACE = "w";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ workspac e_ logi n_ username.
        /// </summary>
        private const string SPARK_CLIENT_ARG_WORKSPACE_LOGIN_USERNAME = "wlu";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ workspac e_ logi n_ password.
        /// </summary>
        private const string SPARK_CLIENT_ARG_WORKSPACE_LOGIN_PASSWORD = "wlp";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ workspac e_ startu p_ quad id.
        /// </summary>
        private const string SPARK_CLIENT_ARG_WORKSPACE_STARTUP_QUAD_ID = "wsq";
        
        /// <summary>
        /// The SPAR k_ clien t_ ar g_ workin g_ folder.
        /// </summary>
        private const string SPARK_CLIENT_ARG_WORKING_FOLDER = "wf";

        // regkeys to detect installed features
        // microsoft says a specific version of VC++ redistributable pkg is installed if
        // a specific application version key value == 1 is found inside key
        
        /// <summary>
        /// The REGKE y_ t o_ detec t_ VCPLUSPLU s1 4_ redist r_ pk g_ installe d_ o n_64bi t_ OS.
        /// </summary>
        private const string REGKEY_TO_DETECT_VCPLUSPLUS14_REDISTR_PKG_INSTALLED_ON_64BIT_OS = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64";
        
        /// <summary>
        /// The REGKE y_ t o_ detec t_ VCPLUSPLU s1 4_ redist r_ pk g_ installe d_ o n_32bi t_ OS.
        /// </summary>
        private const string REGKEY_TO_DETECT_VCPLUSPLUS14_REDISTR_PKG_INSTALLED_ON_32BIT_OS = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x86";

        // log4net
        
        /// <summary>
        /// The LOG4NE t_ appendername fo r_ spar k_ player_ logfile.
        /// </summary>
        private const string LOG4NET_APPENDERNAME_FOR_SPARKPLAYER_LOGFILE = "FullRollingFileAppender";

        /// <summary>
        /// Mains the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>The main.</returns>
        private static int Main(string[] args)
        {
            Mutex simpleInstanceMutex = null;

            try
            {
                // try to open an existing instance
                simpleInstanceMutex = Mutex.OpenExisting("SparkPlayerInstance");

                // if not null, another instance is already running
                // show msgb and exit with custom error code
                if (simpleInstanceMutex != null)
                {
                    MessageBox.Show(string.Format("{0} is already running!", SPARK_PLAYER_NAME), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return ExitCodes.ERROR_ANOTHER_INSTANCE_IS_ALREADY_RUNNING;
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // no opened instance found: create a new one
                simpleInstanceMutex = new Mutex(true, "SparkPlayerInstance");

                // init logging
                Log4netHelper.Configure(Properties.Settings.Default.WorkingFolder, SPARK_PLAYER_NAME);
                log.Info("Spark.Player started.");

                // get OS type
                bool is64BitOS = Environment.Is64BitOperatingSystem;
                log.Info(string.Format("Running on {0}.", is64BitOS ? "64Bit OS" : "32Bit OS"));
                
                // calculate local paths (to executables, to workspace files, etc...)
                string sparkClientLocation = string.Empty;
                string workspaceFileLocation = string.Empty;
                string prerequisitesSetupPkgFileLocation = string.Empty;
                try
                {
                    string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
                    log.InfoFormat("Current dir is: '{0}'.", currentDir);

                    sparkClientLocation = Path.Combine(currentDir, is64BitOS ? SPARK_CLIENT_X64_PROCESS_LOCAL_PATH : SPARK_CLIENT_X86_PROCESS_LOCAL_PATH, SPARK_CLIENT_EXE_NAME);
                    workspaceFileLocation = Path.Combine(currentDir, WORKSPACEFILE_LOCAL_PATH);
                    prerequisitesSetupPkgFileLocation = Path.Combine(currentDir, PREREQUISITES_SETUP_PKG_LOCAL_PATH);
                    
                    log.InfoFormat("Path to Spark.Client is '{0}'.", sparkClientLocation);
                    log.InfoFormat("Path to workspace file is '{0}'.", workspaceFileLocation);
                    log.InfoFormat("Path to setup prerequisites file is '{0}'.", prerequisitesSetupPkgFileLocation);
                }
                catch (Exception ex)
                {
                    log.Error("An error occured while getting absolute path for Client executable.", ex);
                    return ExitCodes.ERROR_CALCULATING_ABSOLUTE_PATHS;
                }

                // HOTFIX 1.0.20066.10
                // VC++ 14 redistributable package install/check
                log.Info("Checking for installed prerequisites...");
                string regkeyToCheckVC14Redistr = is64BitOS ? REGKEY_TO_DETECT_VCPLUSPLUS14_REDISTR_PKG_INSTALLED_ON_64BIT_OS : REGKEY_TO_DETECT_VCPLUSPLUS14_REDISTR_PKG_INSTALLED_ON_32BIT_OS;
                bool prerequisitesSetupRequested = false;
                try
                {
                    bool prerequisitesPkgInstalled = false;

                    // if it's a 64 bit system, first open the RK in 64 bit mode (64BitRegistry View)
                    if (is64BitOS && IsVC14RedistrInstalled(RegistryUtility.OpenHKLMSubKey(regkeyToCheckVC14Redistr, RegistryView.Registry64)))
                    {
                        prerequisitesPkgInstalled = true;
                    }

                    // now check in 32 bit registry redirect (on 32 bit OS regkey will be taken from 32 bit, nothing special happens)
                    if (prerequisitesPkgInstalled == false && IsVC14RedistrInstalled(RegistryUtility.OpenHKLMSubKey(regkeyToCheckVC14Redistr, RegistryView.Registry32)))
                    {
                        prerequisitesPkgInstalled = true;
                    }

                    // if else, prerequisites are not installed...
                    if (!prerequisitesPkgInstalled)
                    {
                        log.Warn("VC++ Redistribuitable is not installed. Ask user to run setup package for it.");

                        string message =
                            string.Format("Microsoft VisualC++ 14 Redistribuitable Package is not installed on your system. \n"
                            + "{0} needs this software to work properly.\n\n", SPARK_PLAYER_NAME)

                            + "Press 'Yes' to install this software now and proceed executing Spark Player.\n"
                            + "Press 'No' to exit Spark Player.";

                        DialogResult dr = MessageBox.Show(message, SPARK_PLAYER_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        // user want to install the VC++ 14 Redistributable Package now!
                        // launch the prerequisites setup pkg
                        // wait for it to be terminated
                        // publish result
                        if (dr == DialogResult.Yes)
                        {
                            log.Info("User chose to install VC++ 14 Redistribuitable package.");
                            prerequisitesSetupRequested = true;

                            // initialize ManualResetEvent to synch main thread until 'prerequisitesSetup' process terminates
                            ManualResetEvent prerequisitesSetupProcessTerminated = new ManualResetEvent(false);

                            // launch prerequisites setup
                            SparkProcess prerequisitesSetupProcess = new SparkProcess();
                            prerequisitesSetupProcess.StartInfo.FileName = prerequisitesSetupPkgFileLocation;
                            prerequisitesSetupProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(sparkClientLocation);
                            prerequisitesSetupProcess.EnableRaisingEvents = true;
                            prerequisitesSetupProcess.Exited += (s, e) =>
                            {
                                log.InfoFormat("{0} prerequisites setup package terminated with exit code {1}", SPARK_PLAYER_NAME, prerequisitesSetupProcess.ExitCode);
                                prerequisitesSetupProcessTerminated.Set();

                            };

                            log.InfoFormat("Executing {0} {1}", prerequisitesSetupProcess.StartInfo.FileName, prerequisitesSetupProcess.StartInfo.Arguments);
                            prerequisitesSetupProcess.Start();

                            // wait until prerequisites setup process is terminated
                            log.Info("Waiting for prerequisites setup package process to end...");
                            prerequisitesSetupProcessTerminated.WaitOne();

                            // check again that the package is now installed
                            if (!((is64BitOS && IsVC14RedistrInstalled(RegistryUtility.OpenHKLMSubKey(regkeyToCheckVC14Redistr, RegistryView.Registry64)))
                                || IsVC14RedistrInstalled(RegistryUtility.OpenHKLMSubKey(regkeyToCheckVC14Redistr, RegistryView.Registry32))))
                            {
                                log.Error("VC++ Redistribuitable package is still not installed after running the prerequisites setup. Exiting the application.");
                                ShowErrorMessage(string.Format("Microsoft VisualC++ 14 Redistribuitable Package has not been installed.\n{0} will be closed now.", SPARK_PLAYER_NAME));
                                return ExitCodes.ERROR_MISSING_PREREQUISITES;
                            }
                        }
                        else
                        {
                            log.Info("User chose to do not install VC++ 14 Redistribuitable package. Exiting the application.");

                            message =
                                string.Format("{0} cannot run without Microsoft VisualC++ 13 Redistribuitable Package installed on the client machine.\n\n", SPARK_PLAYER_NAME)
                                + string.Format("{0} will be closed now.", SPARK_PLAYER_NAME);
                            MessageBox.Show(message, SPARK_PLAYER_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return ExitCodes.ERROR_MISSING_PREREQUISITES;
                        }
                    }
                    else
                    {
                        log.Info("VC++ Redistribuitable package already installed. Well done.");
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("An error occured while I was checking for VC++ redistribuitable package at registry key: {0}", regkeyToCheckVC14Redistr), ex);
                    if (prerequisitesSetupRequested)
                    {
                        ShowErrorMessage(string.Format("Microsoft VisualC++ 14 Redistribuitable Package could not be installed.\n{0} will be closed now.", SPARK_PLAYER_NAME));
                        return ExitCodes.ERROR_MISSING_PREREQUISITES;
                    }
                }

                log.Info("Prerequisites check ended.");

                // build Spark.Client.exe cmd line params
                // prepare arguments
                string arg_StartupQuadId = Properties.Settings.Default.StartUpQuadId.ToString();
                string arg_WorkingFolder = Properties.Settings.Default.WorkingFolder.ToString();
                string arguments = string.Empty;

                if (Properties.Settings.Default.EnableWorkspaceAuthentication)
                {
                    ISimmetricCryptoService aesCryptoService = new AesCryptoService();
                    string arg_WorkspaceLoginUsername = aesCryptoService.Decrypt(Properties.Settings.Default.WorkspaceLoginUserName, Encoding.UTF8, Encoding.Unicode);
                    string arg_WorkspaceLoginPassword = aesCryptoService.Decrypt(Properties.Settings.Default.WorkspaceLoginPassword, Encoding.UTF8, Encoding.Unicode);
                    arguments = string.Format("/{0}:\"{1}\" /{2}:\"{3}\" /{4}:{5} /{6}:\"{7}\" /{8}:\"{9}\" /{10}:\"{11}\"", ""+SPARK_CLIENT_ARG_BOOTMODE, SPARK_CLIENT_BOOT_MODE, ""+SPARK_CLIENT_ARG_WORKSPACE, workspaceFileLocation, SPARK_CLIENT_ARG_WORKSPACE_STARTUP_QUAD_ID, arg_StartupQuadId, SPARK_CLIENT_ARG_WORKSPACE_LOGIN_USERNAME, arg_WorkspaceLoginUsername, SPARK_CLIENT_ARG_WORKSPACE_LOGIN_PASSWORD, arg_WorkspaceLoginPassword, SPARK_CLIENT_ARG_WORKING_FOLDER, arg_WorkingFolder);
                }
                else
                {
                    arguments = string.Format("/{0}:\"{1}\" /{2}:\"{3}\" /{4}:{5} /{6}:\"{7}\"", ""+SPARK_CLIENT_ARG_BOOTMODE, SPARK_CLIENT_BOOT_MODE, ""+SPARK_CLIENT_ARG_WORKSPACE, workspaceFileLocation, SPARK_CLIENT_ARG_WORKSPACE_STARTUP_QUAD_ID, arg_StartupQuadId, SPARK_CLIENT_ARG_WORKING_FOLDER, arg_WorkingFolder);
                }

                // initialize ManualResetEvent to synch main thread until 'spark.client.exe' process terminates
                ManualResetEvent sparkClientProcessTerminated = new ManualResetEvent(false);

                /*
                 ============================================================================
                 START SPARK.CLIENT.EXE <boot_mode> WITH SPECIFIED WORKSPACE TO EXPORT
                 ============================================================================
                */
                try
                {
                    SparkProcess clientProcess = new SparkProcess();
                    clientProcess.StartInfo.FileName = sparkClientLocation;
                    clientProcess.StartInfo.Arguments = arguments;
                    clientProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(sparkClientLocation);
                    clientProcess.EnableRaisingEvents = true;
                    clientProcess.Exited += (s, e) =>
                    {
                        log.InfoFormat("Spark Client process terminated with exit code {0}", clientProcess.ExitCode);

                        // show msgb if client is terminated with errors
                        if (clientProcess.ExitCode < 0)
                        {
                            ShowErrorMessage("An error occured while launching player.");
                        }

                        sparkClientProcessTerminated.Set();
                    };
                    
                    log.InfoFormat("Executing {0}", clientProcess.StartInfo.FileName);
                    clientProcess.Start();
                }
                catch (Exception ex)
                {
                    log.Error("An error occured while trying to start Spark Client.", ex);
                    ShowErrorMessage(string.Format("Failed to launch {0}.", SPARK_PLAYER_NAME));
                    sparkClientProcessTerminated.Set();
                    return ExitCodes.ERROR_LAUNCHING_SPARK_CLIENT_PROCESS;
                }
                finally
                {
                    // when spark client exits first app exits too
                    sparkClientProcessTerminated.WaitOne();
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to open mutex to check singleon instance of Player.", ex);
            }
            finally
            {
                // NB: this is important :)
                if (simpleInstanceMutex != null)
                {
                    simpleInstanceMutex.Close();
                }
            }

            return ExitCodes.SUCCESS;
        }

        /// <summary>
        /// Tells whether the given runtime key reports the package as installed.
        /// </summary>
        /// <param name="key">The runtime registry key, or null.</param>
        /// <returns>True if the installed value equals 1.</returns>
        private static bool IsVC14RedistrInstalled(RegistryKey key)
        {
            return key != null && Convert.ToInt32(key.GetValue("Installed", 0)) == 1;
        }

        /// <summary>
        /// Shows the error message.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private static void ShowErrorMessage(string errorMessage)
        {
            string logFilePath = string.Empty;
            try
            {
                foreach (IAppender appender in LogManager.GetRepository().GetAppenders())
                {
                    if (appender.Name == LOG4NET_APPENDERNAME_FOR_SPARKPLAYER_LOGFILE)
                    {
                        log4net.Appender.RollingFileAppender rfAppender = (log4net.Appender.RollingFileAppender)appender;
                        log.InfoFormat("Log file name is '{0}'", rfAppender.File);
                        logFilePath = rfAppender.File;
                    }
                }

                string logFileFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            catch (Exception ex)
            {
                log.Error("Failed to get Spark Player log file path.", ex);
            }

            if (logFilePath == string.Empty)
            {
                // show error messagebox
                MessageBox.Show(errorMessage, SPARK_PLAYER_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // show error messagebox with log file hint
                MessageBox.Show(string.Format("{0}\n\nFor further error informations, please check log file located at:\n'{1}'", errorMessage, logFilePath), SPARK_PLAYER_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


    }
}
