/*
 * Prepares and starts the client process according to a boot mode taken from the command line. The
 * constructor runs as one straight sequence: it parses and validates arguments, claims a
 * machine-wide mutex for the full and dashboard modes, and picks the settings folder, settings
 * key, buffering folder and font-cache path for the mode. It then shows a splash screen on its own
 * UI thread and reconfigures managed and native logging. After that it mounts the buffering
 * archive and hands control to the container bootstrapper, whose callbacks set resource cultures,
 * close the splash, report unhandled errors and release the mutex. Any early shutdown returns from
 * the constructor before later steps run.
 */
using System;
using System.Linq;
using System.Windows;

using log4net;

using Topics.Radical.Windows.Presentation;
using System.Threading;
using System.Windows.Media.Imaging;
using Spark.UserControls.Presentation;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using Spark.Utils.Extensions;
using Spark.Client.Light.Presentation;

using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.Localization;
using Spark.DAL;
using Spark.Client.Presentation;
using Spark.Cameras;
using System.Diagnostics;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.Client.Utils;
using Spark.Utils.Settings;
using Spark.Utils.Exceptions;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using System.Security.Principal;
using System.Security.AccessControl;
using Spark.Utils.Helpers;
using Spark.Client.Sdk.ControlKeyboards;


namespace Spark.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// One logger shared by the constructor and the bootstrapper callbacks, including the
        /// static-qualified use in the unhandled-exception handler.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(App));
        /// <summary>
        /// Access rule set applied to the instance mutex so that members of the built-in Users
        /// group get full control over it.
        /// </summary>
        private MutexSecurity mutexSecurity;
        /// <summary>
        /// Held from startup until the shutdown callback closes it; only the full and dashboard
        /// modes ever assign it.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// The Global prefix puts the name in the machine-wide kernel namespace, so the mutex is
        /// seen across sessions and not only in the current one.
        /// </summary>
        private const string MUTEX_NAME = @"Global\SparkClientInstance";

        /// <summary>
        /// Fallback used both for the thread culture when no culture setting exists and for
        /// resource cultures when common settings cannot be resolved.
        /// </summary>
        private const string DEFAULT_CULTURE = "en-US";

        /// <summary>
        /// Built once in the constructor from the mode-specific paths, then registered in the
        /// container as a singleton instance so resolved components share it.
        /// </summary>
        private IAppConfiguration AppConfiguration
        {
            get;
            set;
        }

        /// <summary>
        /// Every mode-dependent decision below reads BootConfiguration, so SetBootConfiguration
        /// must succeed before any later step; each failure path calls Shutdown and returns at
        /// once.
        /// </summary>
        public App()
        {
            // Logging is configured early under the client product name so that command-line
            // errors can be logged; it is configured again per mode once the mode is known.
            Log4netHelper.Configure(ConfigurationExtensions.GetSparkConfigurationRootDirectory(), Strings.SparkClientProductName);

            // Plain parameter object that the parser fills from recognised switches; it is later
            // passed to validation and to the boot configuration.
            var commandLineParser = new CommandLineUtilities.Parameters();

            try
            {
                var parser = new Spark.Utils.CommandLineParser(commandLineParser);
                parser.Parse(Environment.CommandLine);

                // Unknown switches do not stop startup; they are only logged as a tab-joined list.
                if (parser.UnhandledSwitches.Any())
                    log.Warn(string.Format(Strings.UnknownCommandLineArgs, String.Join("\t", parser.UnhandledSwitches)));

                // A failed validation ends the process with a dedicated exit code, and the
                // remaining steps are skipped by the return.
                if (CommandLineUtilities.ValidateParameters(commandLineParser) == true)
                {
                    log.Debug(String.Format(Strings.SaveCmdLineParamsForSharingPurposes, commandLineParser));
                }
                else
                {
                    Current.Shutdown(ExitCodes.ERROR_WRONG_CMDLINE_PARAMETERS);
                    return;
                }

                // Help and camera-kind requests end the process with a success code before any
                // instance check or UI starts.
                if (commandLineParser.ShowHelp)
                {
                    CommandLineUtilities.ShowUsage();
                    Current.Shutdown(ExitCodes.SUCCESS);
                    return;
                }

                if (commandLineParser.ShowCameraKinds)
                {
                    CommandLineUtilities.ShowCameraKinds();
                    Current.Shutdown(ExitCodes.SUCCESS);
                    return;

                }

                // Records the boot mode and parameters that every following switch and path choice
                // reads.
                BootConfiguration.SetBootConfiguration(commandLineParser.BootMode, commandLineParser);
            }
            catch (Exception ex)
            {
                // Any exception thrown while parsing, validating or storing the boot configuration
                // lands here and ends the process with a separate exit code.
                log.Error(Strings.ErrorWhileParsingCmdLine, ex);
                Current.Shutdown(ExitCodes.ERROR_FAILED_TO_PARSE_CMDLINE);
                return;
            }

            var productName = Strings.SparkClientProductName;

            
            // Only full and dashboard modes share the single-instance check; single-camera and
            // export-player processes may run side by side.
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.Full:
                case ApplicationBootMode.Dashboard:

                    try
                    {
                        mutexSecurity = new MutexSecurity();
                        // Granting full control to built-in users lets a process running under
                        // another account open the same global mutex, so it can still detect the
                        // running instance.
                        mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), MutexRights.FullControl, AccessControlType.Allow));
                                                
                        bool createdNew = false;
                        // createdNew is false when a mutex with this name already exists in any
                        // session, which is how a running full or dashboard instance is detected.
                        mutex = new Mutex(true, MUTEX_NAME, out createdNew);
                        mutex.SetAccessControl(mutexSecurity);

                        // A second instance shows a message, exits with its own code and never
                        // reaches the settings or splash steps.
                        if (createdNew == false)
                        {
                            MessageBox.Show(string.Format("{0} is already running!\nYou can run only one instance at a time.", productName), "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                            Current.Shutdown(ExitCodes.ERROR_ANOTHER_INSTANCE_IS_ALREADY_RUNNING);
                            return;
                        }
                    }
                    catch (WaitHandleCannotBeOpenedException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // For other failures the error is logged and startup goes on without a
                        // confirmed single-instance check; an unopenable handle is swallowed
                        // silently by the empty catch above.
                        log.Error(string.Format("Failed to open mutex to check singleon instance of {0}.", productName), ex);
                    }
                    if (mutex == null)
                        mutex = new Mutex(true, MUTEX_NAME);
                    break;
            }

            // Default settings folder; only the export player may redirect it below.
            var settingsPath = ConfigurationExtensions.GetSparkConfigurationDirectory();

            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    
                    // With a working folder, the configuration root is swapped for it inside the
                    // path; for example, root R and settings path R\Settings with working folder W
                    // give W\Settings. If the root is not part of the path, the working folder
                    // itself becomes the settings folder.
                    if (!String.IsNullOrEmpty(BootConfiguration.BootParameters.WorkingFolder))
                    {
                        var substToReplace = ConfigurationExtensions.GetSparkConfigurationRootDirectory();

                        if (settingsPath.Contains(substToReplace))
                        {
                            settingsPath = settingsPath.Replace(substToReplace, BootConfiguration.BootParameters.WorkingFolder);
                        }
                        else
                        {
                            settingsPath = BootConfiguration.BootParameters.WorkingFolder;
                        }
                    }
                    break;
                case ApplicationBootMode.Full:
                    break;
                case ApplicationBootMode.SingleCamera:
                    break;
                case ApplicationBootMode.Dashboard:
                    break;
            }

            // Published through Application properties under a shared constant, so other code can
            // find the chosen settings folder without a reference to this class.
            Application.Current.Properties[Spark.Utils.Constants.SETTINGS_FILEPATH_PROPERTYNAME] = settingsPath;


            // Choosing SettingsKey before reading any setting makes the reads below, including
            // Culture, use the value set for that key, so the export player keeps values apart
            // from the other modes.
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.Full:
                case ApplicationBootMode.SingleCamera:
                case ApplicationBootMode.Dashboard:

                    DAL.Properties.Settings.Default.SettingsKey = @"Full";
                    break;
                case ApplicationBootMode.ExportPlayer:
                    DAL.Properties.Settings.Default.SettingsKey = @"ExportPlayer";
                    break;
            }

            // Defaults read under the chosen key; the switch below replaces them for single-camera
            // and export-player modes.
            var download = DAL.Properties.Settings.Default.BufferingDownloadPath;
            var minbytes = DAL.Properties.Settings.Default.BufferingMinFreeBytesToLeaveOnDisk;
            var fontsCacheFilePath = DAL.Properties.Settings.Default.BlitterFontCacheFilePath;

            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.SingleCamera:
                    //modify download path & folder settings
                    var originalProcess = Process.GetCurrentProcess();
                    // The process id keeps each single-camera process in its own folder; for
                    // example, process 4242 buffers into
                    // SingleCameraBufferingDownloadPath\Buffering_4242.
                    download = Path.Combine(DAL.Properties.Settings.Default.SingleCameraBufferingDownloadPath, String.Format("Buffering_{0}", originalProcess.Id.ToString()));
                    break;
                case ApplicationBootMode.ExportPlayer:

                    // The export player uses its own free-space floor instead of the default one.
                    minbytes = DAL.Properties.Settings.Default.ExportPlayerBufferingMinFreeBytesToLeaveOnDisk;

                    var expPlayerOriginalProcess = Process.GetCurrentProcess();

                    log.InfoFormat("Using the working folder specified by command line switch: '{0}'", BootConfiguration.BootParameters.WorkingFolder);


                    // The root-directory test is made on the default buffering path, while the
                    // replacement is applied to the export-player buffering path before adding the
                    // per-process Buffering_<id> folder.
                    if (!String.IsNullOrEmpty(BootConfiguration.BootParameters.WorkingFolder))
                    {
                        var substToReplace = ConfigurationExtensions.GetSparkConfigurationRootDirectory();

                        if (download.Contains(substToReplace))
                        {
                            download = Path.Combine(DAL.Properties.Settings.Default.ExportPlayerBufferingDownloadPath.Replace(substToReplace, BootConfiguration.BootParameters.WorkingFolder), String.Format("Buffering_{0}", expPlayerOriginalProcess.Id.ToString()));

                        }
                        else
                        {
                            // Path.Combine drops earlier parts when a later part is rooted, so an
                            // absolute ExportPlayerBufferingDownloadPath here would not be placed
                            // under the working folder.
                            download = Path.Combine(BootConfiguration.BootParameters.WorkingFolder, DAL.Properties.Settings.Default.ExportPlayerBufferingDownloadPath, "Spark", String.Format("Buffering_{0}", expPlayerOriginalProcess.Id.ToString()));
                        }

                        // The font cache follows the same rule: root replaced by the working
                        // folder when present, otherwise the configured path is combined under the
                        // working folder.
                        if (DAL.Properties.Settings.Default.BlitterFontCacheFilePath.Contains(substToReplace))
                        {
                            fontsCacheFilePath = DAL.Properties.Settings.Default.BlitterFontCacheFilePath.Replace(substToReplace, BootConfiguration.BootParameters.WorkingFolder);
                        }
                        else
                        {
                            fontsCacheFilePath = Path.Combine(BootConfiguration.BootParameters.WorkingFolder, DAL.Properties.Settings.Default.BlitterFontCacheFilePath);
                        }
                    }
                    else
                    {
                        // Without a working folder, only the per-process subfolder is added and
                        // the font cache keeps its default path.
                        download = Path.Combine(DAL.Properties.Settings.Default.ExportPlayerBufferingDownloadPath, String.Format("Buffering_{0}", expPlayerOriginalProcess.Id.ToString()));
                    }


                    minbytes = DAL.Properties.Settings.Default.ExportPlayerBufferingMinFreeBytesToLeaveOnDisk;

                    break;
                case ApplicationBootMode.Full:
                    break;
                case ApplicationBootMode.Dashboard:
                    break;
            }

            // The four values chosen above are fixed here; the buffering archive below reads its
            // path and free-space floor back from this object.
            AppConfiguration = new DAL.AppConfiguration(download, minbytes, fontsCacheFilePath, settingsPath);

            // Written by the splash thread and read by this thread only after resetEvent is
            // signalled, so it is not null when the status text is first set.
            SplashScreenViewModel splashScreenViewModel = null;

            // Starts unsignalled; the splash thread sets it once the view model is ready, which
            // holds the constructor until then.
            ManualResetEvent resetEvent = new ManualResetEvent(false);


            //Create SplashScreen 
            Thread thread = new Thread(() =>
            {

                // Dispatcher.CurrentDispatcher creates a dispatcher for the new thread; the queued
                // work runs only once Dispatcher.Run starts the loop at the end of the lambda.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                {
                    var sw = new SplashScreenView();

                    splashScreenViewModel = new SplashScreenViewModel();

                    // Splash product name per mode; any mode not matched falls to the client
                    // product name.
                    if (BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer)
                    {
                        splashScreenViewModel.ProductName = Strings.SparkPlayerProductName;
                    }
                    else if (BootConfiguration.BootMode == ApplicationBootMode.Dashboard)
                    {
                        splashScreenViewModel.ProductName = Client.Utils.Constants.DASHBOARD_APPLICATION_NAME;
                    }
                    else if (BootConfiguration.BootMode == ApplicationBootMode.SingleCamera)
                    {
                        splashScreenViewModel.ProductName = Client.Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME;
                    }
                    else
                    {
                        splashScreenViewModel.ProductName = Strings.SparkClientProductName;
                    }

                    sw.DataContext = splashScreenViewModel;
                    splashScreenViewModel.ProductVersion = Spark.Utils.ApplicationInfo.GetAssemblyVersion(new Version(1, 0)).ToString();
                    splashScreenViewModel.CompanyName = Spark.Utils.ApplicationInfo.GetCompanyName("Spark");
                    splashScreenViewModel.Copyright = Spark.Utils.ApplicationInfo.GetCopyright(string.Format("Copyright © {0} {1}", splashScreenViewModel.CompanyName, DateTime.Now.Year));
                    
                    
                    // The logo is a fixed-size image element handed to the view model, not just a
                    // bitmap source.
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(@"pack://application:,,,/Spark.Localization;component/Images/PLAYER SERVER LOGO.png");
                    bitmap.EndInit();

                    var img = new Image();
                    img.Source = bitmap;
                    img.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    img.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    img.Width = 122;
                    img.Height = 103;
                    img.Margin = new Thickness(-1, 10, 0, 0);

                    splashScreenViewModel.ApplicationLogo = img;

                    var backgroundBitmap = new BitmapImage();
                    backgroundBitmap.BeginInit();

                    // Full, single-camera and export-player modes share one background and the
                    // dashboard has its own; for any other mode backgroundBitmap gets no source before
                    // EndInit.
                    if (BootConfiguration.BootMode == ApplicationBootMode.Full ||  BootConfiguration.BootMode == ApplicationBootMode.SingleCamera)
                    {
                        backgroundBitmap.UriSource = new Uri(@"pack://application:,,,/Spark.Localization;component/Images/PLAYER SPLASH BACKGROUND_NEWPlayer.png");
                    }
                    else if (BootConfiguration.BootMode == ApplicationBootMode.Dashboard)
                    {
                        backgroundBitmap.UriSource = new Uri(@"pack://application:,,,/Spark.Localization;component/Images/Splash screen_dashboard-02.png");
                    }
                    else if (BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer)
                    {
                        backgroundBitmap.UriSource = new Uri(@"pack://application:,,,/Spark.Localization;component/Images/PLAYER SPLASH BACKGROUND_NEWPlayer.png");
                    }

                    backgroundBitmap.EndInit();
                    splashScreenViewModel.BackgroundImage = backgroundBitmap;

                    // The splash thread's dispatcher is kept on the view model.
                    splashScreenViewModel.Dispatcher = Dispatcher.CurrentDispatcher;

                    // Signalled before Show, so the constructor may go on while the window is
                    // still appearing.
                    resetEvent.Set();

                    sw.Show();

                }));

                // Keeps the splash thread processing messages until its dispatcher is shut down;
                // as a background thread it does not keep the process alive.
                Dispatcher.Run();

            });


            var culture = DAL.Properties.Settings.Default.Culture;

            // An empty or missing Culture setting falls back to en-US for both formatting and UI
            // culture of the constructor's thread.
            if (!String.IsNullOrEmpty(culture))
            {
                Dispatcher.CurrentDispatcher.Thread.CurrentCulture = new System.Globalization.CultureInfo(culture);
                Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            }
            else
            {
                Dispatcher.CurrentDispatcher.Thread.CurrentCulture = new System.Globalization.CultureInfo(DEFAULT_CULTURE);
                Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo(DEFAULT_CULTURE);
            }

            // WPF windows need a single-threaded apartment, so it is set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();

            // Blocks until the splash view model exists; the event is then closed and disposed
            // because it is needed only once.
            resetEvent.WaitOne();
            resetEvent.Close();
            resetEvent.Dispose();
            splashScreenViewModel.StatusText = Strings.SplashLoadingLog;
            splashScreenViewModel.Percentage = 25;

            
            // Managed logging is reconfigured with the final product name for the mode; the export
            // player logs under its working folder when one was given.
            var appWorkingFolder = ConfigurationExtensions.GetSparkConfigurationRootDirectory();
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.Full:
                    Log4netHelper.Configure(appWorkingFolder, Strings.SparkClientProductName);
                    break;
                case ApplicationBootMode.SingleCamera:
                    Log4netHelper.Configure(appWorkingFolder, Client.Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME);
                    break;
                case ApplicationBootMode.ExportPlayer:
                    if (!String.IsNullOrEmpty(BootConfiguration.BootParameters.WorkingFolder))
                    {
                        Log4netHelper.Configure(BootConfiguration.BootParameters.WorkingFolder, Strings.SparkPlayerProductName);
                    }
                    else
                    {
                        Log4netHelper.Configure(appWorkingFolder, Strings.SparkPlayerProductName);
                    }
                    break;
                case ApplicationBootMode.Dashboard:
                    Log4netHelper.Configure(appWorkingFolder, Client.Utils.Constants.DASHBOARD_APPLICATION_NAME);
                    break;
            }
            splashScreenViewModel.Percentage = 35;
            

            splashScreenViewModel.Percentage = 50;


            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    // Only the export player lifts camera-type filtering, before the container
                    // boots; the other modes leave the filter as it was.
                    SupportedCameras.SupportedCamerasFilter = new NoFilter();
                    break;
                case ApplicationBootMode.Full:
                    break;
                case ApplicationBootMode.SingleCamera:
                    break;
                case ApplicationBootMode.Dashboard:
                    break;
            }

            // Native-side logging follows the same folder and product-name choice as the managed
            // logging above.
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.Full:
                    UnmanagedLogInitializer.Initialize(ConfigurationExtensions.GetSparkConfigurationRootDirectory(), "#{SPARKAPPLICATIONNAME}", Strings.SparkClientProductName);
                    break;
                case ApplicationBootMode.SingleCamera:
                    UnmanagedLogInitializer.Initialize(ConfigurationExtensions.GetSparkConfigurationRootDirectory(), "#{SPARKAPPLICATIONNAME}", Client.Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME);
                    break;
                case ApplicationBootMode.ExportPlayer:
                    if (!String.IsNullOrEmpty(BootConfiguration.BootParameters.WorkingFolder))
                    {
                        UnmanagedLogInitializer.Initialize(BootConfiguration.BootParameters.WorkingFolder, "#{SPARKAPPLICATIONNAME}", Strings.SparkPlayerProductName);
                    }
                    else
                    {
                        UnmanagedLogInitializer.Initialize(ConfigurationExtensions.GetSparkConfigurationRootDirectory(), "#{SPARKAPPLICATIONNAME}", Strings.SparkPlayerProductName);
                    }

                    break;
                case ApplicationBootMode.Dashboard:
                    UnmanagedLogInitializer.Initialize(ConfigurationExtensions.GetSparkConfigurationRootDirectory(), "#{SPARKAPPLICATIONNAME}", Client.Utils.Constants.DASHBOARD_APPLICATION_NAME);
                    break;
            }


            //Mount Archive For Buffering
            SparkArchiveFormatParameters sparkArchiveParamsForBufferingArchive = new SparkArchiveFormatParameters();
            // The buffering archive takes the mode-specific folder and free-space floor stored in
            // AppConfiguration.
            sparkArchiveParamsForBufferingArchive.Filename = AppConfiguration.BufferingDownloadPath;
            sparkArchiveParamsForBufferingArchive.MinFreeBytesToLeaveOnDisk = AppConfiguration.BufferingMinFreeBytesToLeaveOnDisk;
            sparkArchiveParamsForBufferingArchive.PreallocateSpace = DAL.Properties.Settings.Default.BufferingSparkArchivePreallocateSpace;

            log.InfoFormat("Mounting buffering Archive in '{0}' ...", sparkArchiveParamsForBufferingArchive.Filename);
            try
            {
                // A mount failure is only logged; startup goes on without a mounted buffering
                // archive.
                SparkArchiveMediaSourcePipelineNet.MountArchive(sparkArchiveParamsForBufferingArchive);
                log.InfoFormat("Buffering Archive successfully mounted in '{0}'.", sparkArchiveParamsForBufferingArchive.Filename);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error while mounting buffering archive. Details: {0}", ex.Message), ex);
            }

            log.Info(string.Format(Strings.ApplicationStarting, splashScreenViewModel.ProductName));

            splashScreenViewModel.StatusText = Strings.SplashLoadingMainComponents;
            splashScreenViewModel.Percentage = 75;

            // The bootstrapper is typed on MainView; its callbacks below carry the rest of startup
            // and shutdown.
            var bootstrapper = new Spark.Utils.SparkBoostrapper<MainView>();

            log.Info(string.Format(Strings.ApplicationStarted, splashScreenViewModel.ProductName));

            bootstrapper
                .OnBeforeInstall(conventions =>
                {

                    // The configuration instance is registered before conventions install
                    // components, so components that depend on IAppConfiguration receive this one
                    // object; if the container cannot be resolved, registration is skipped.
                    var container = (bootstrapper.GetService(typeof(IWindsorContainer)) as IWindsorContainer);
                    if (container != null)
                        container.Register(Component.For<IAppConfiguration>().Instance(this.AppConfiguration).LifeStyle.Is(LifestyleType.Singleton));

                    
                    // Assemblies whose name starts with Spark.ConfigClient are left out of the
                    // container's convention scan.
                    conventions.IncludeAssemblyInContainerScan = a => !a.GetName().Name.StartsWith("Spark.ConfigClient");

                })
                .OnBoot(container =>
                {

                    // Resource cultures come from the user's common settings when the factory
                    // resolves, so localized strings, images and exception texts follow that
                    // selection.
                    var serv = container.GetService(typeof(ICommonSettingsFactory)) as ICommonSettingsFactory;
                    if (serv != null)
                    {
                        var settings = serv.Create();
                        Strings.Culture = new System.Globalization.CultureInfo(settings.SelectedCulture);
                        Images.Culture = new System.Globalization.CultureInfo(settings.SelectedCulture);
                        Exceptions.Culture = new System.Globalization.CultureInfo(settings.SelectedCulture);

                    }
                    else
                    {
                        // Without the factory every resource set falls back to en-US and a warning
                        // is logged.
                        Strings.Culture = new System.Globalization.CultureInfo(DEFAULT_CULTURE);
                        Images.Culture = new System.Globalization.CultureInfo(DEFAULT_CULTURE);
                        Exceptions.Culture = new System.Globalization.CultureInfo(DEFAULT_CULTURE);
                        log.Warn(String.Format("Error while trying to set application CultureInfo from common settings, ICommonSettingsFactory object cannot be resolved from container. '{0}' culture will be used.", DEFAULT_CULTURE));
                    }

                })
                .OnBootCompleted(s =>
                {
                    // Runs once the main window exists; the splash view model is then disposed and
                    // released before the main window is activated and focused.
                    splashScreenViewModel.Percentage = 100;

                    //We give time to the splash background picture to be definitively shown
                    Thread.Sleep(300);

                    splashScreenViewModel.Dispose();
                    splashScreenViewModel = null;
                    Current.MainWindow.Activate();
                    Current.MainWindow.Focus();

                    // The control keyboards are listed from now on (the manager hooks the main window's device changes).
                    ((IControlKeyboardManager)s.GetService(typeof(IControlKeyboardManager))).StartAutoScan();

                    // The licences monitor follows the SDK from before the login, so About shows the warning it computes.
                    s.GetService(typeof(Spark.UserControls.Services.ILicensesStatusMonitor));

                    // The alarms manager (installed with the SDK factory the monitor got) follows the events manager from before the login, so the maps hear alarms.
                    s.GetService(typeof(Spark.Client.Sdk.Alarms.IAlarmsManager));
                })
                .OnUnhandledException((e) =>
                {
                    // Walks the InnerException chain and appends one formatted detail block per
                    // level, outermost first.
                    var ex = String.Empty;

                    var current = e;
                    while (current != null)
                    {
                        ex += String.Format(Strings.ExceptionDetails, current.GetType(), current.Message, current.TargetSite, current.StackTrace);
                        current = current.InnerException;
                    }

                    // The combined details are logged and also shown to the user in an error box.
                    String str = String.Format(Strings.ApplicationUnhandledError, Spark.Utils.ApplicationInfo.ProductName, ex);
                    App.log.Error(str, e);
                    try
                    {
                        // A failure to show the message box is caught and logged so that it does
                        // not raise a second unhandled exception.
                        MessageBox.Show(str, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    catch (Exception ex2)
                    {
                        App.log.Error("Failed to show message to the user.", ex2);
                    }
                })
                .OnShutdown(e =>
                {

                    // Only full and dashboard modes created the instance mutex, so only they close
                    // it and clear the field on shutdown.
                    switch (BootConfiguration.BootMode)
                    {
                        case ApplicationBootMode.Full:
                        case ApplicationBootMode.Dashboard:
                            if (mutex != null)
                            {
                                mutex.Close();
                                mutex = null;
                            }
                            break;
                    }
                });

            

        }
    }
}
