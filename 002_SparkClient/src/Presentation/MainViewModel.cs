using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.Client.Messaging;
using Spark.Client.Presentation.Menu.MenuPages;
using Spark.Client.Sdk;
using Spark.Client.Service;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Services;
using Spark.UserControls.Types;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Main window of the client: once the window is loaded it hands the docking manager to the dockable
    /// windows manager and shows the login; after the login it shows the main menu, whose commands send the
    /// requests the client's handlers serve, and the menu pages. Closing the window while logged in logs out as
    /// the logout command does, which saves the layout.
    /// </summary>
    public class MainViewModel : AbstractViewModel, IExpectViewLoadedCallback, IExpectViewClosingCallback
    {
        /// <summary>File, in the client configuration directory, where the docking layout is saved.</summary>
        internal const string LAYOUT_FILENAME = "Layout.layout";

        private readonly IConventionsHandler conventions;
        private readonly IUserControlResolver userControlResolver;
        private readonly IClientSdkFactory clientSdkFactory;

        public MainViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory,
            IDockableWindowsManager dockableWindowsManager, IClientSdkFactory clientSdkFactory, IUserControlResolver userControlResolver, IConventionsHandler conventions,
            IKeyboard keyboard, IMouse mouse)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.DockableWindowsManager = dockableWindowsManager;
            this.clientSdkFactory = clientSdkFactory;
            this.userControlResolver = userControlResolver;
            this.conventions = conventions;

            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    Title = Strings.SparkPlayerProductName;
                    break;
                case ApplicationBootMode.Dashboard:
                    Title = Utils.Constants.DASHBOARD_APPLICATION_NAME;
                    break;
                case ApplicationBootMode.SingleCamera:
                    Title = Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME;
                    break;
                default:
                    Title = Strings.SparkClientProductName;
                    break;
            }

            NewFolderCommand = new DelegateCommand(o => broker.Broadcast(this, new ShowNewFolderViewRequest(Guid.Empty)));
            NewQuadCommand = new DelegateCommand(o => broker.Broadcast(this, new ShowNewQuadViewRequest(Guid.Empty)));
            NewMapFolderCommand = new DelegateCommand(o => broker.Broadcast(this, new ShowNewMapFolderViewRequest(Guid.Empty)));
            NewMapLayerCommand = new DelegateCommand(o => broker.Broadcast(this, new ShowNewMapLayerViewRequest(Guid.Empty)));
            MultipleExportCommand = new DelegateCommand(o => broker.Broadcast(this, new OpenMultipleExportViewRequest()));
            AlarmsQuadCommand = new DelegateCommand(o => broker.Broadcast(this, new ActivateAlarmsQuadViewRequested(AlarmsQuadViewVisualizationMode.Recepit)));
            WindowsPageCommand = new DelegateCommand(o => broker.Broadcast(this, new OpenNewMenuPage(userControlResolver.GetUserControl<WindowsPageView, WindowsPageViewModel>(vm => vm.Initialize()))));
            OptionsPageCommand = new DelegateCommand(o => broker.Broadcast(this, new OpenNewMenuPage(userControlResolver.GetUserControl<OptionsPageView>())));
            ConfigurationClientCommand = new DelegateCommand(o => broker.Broadcast(this, new StartConfigClientRequest()));
            SetupCommand = new DelegateCommand(o => broker.Broadcast(this, new OpenSetupViewRequest()));
            AboutCommand = new DelegateCommand(o => broker.Broadcast(this, new OpenAboutView()));
            LogoutCommand = new DelegateCommand(o => broker.Broadcast(this, new LogoutRequested()));
            ToggleMainMenuCommand = new DelegateCommand(o => broker.Broadcast(this, new ToggleMainMenuOpenedState()));

            // the keyboard and mouse that the menu pages, popups and tiles listen to start with the main window
            foreach (IControllerDevice device in new IControllerDevice[] { keyboard, mouse })
            {
                if (device.IsAvailable && device.Status == ConnectionStatus.Disconnected)
                {
                    device.Connect();
                }
            }

            broker.Subscribe<UserLoggedIn>(this, InvocationModel.Safe, (s, m) =>
            {
                IsLoggedIn = true;
                IsLoginVisible = false;
            });
            broker.Subscribe<UserLoggedOut>(this, InvocationModel.Safe, (s, m) =>
            {
                IsLoggedIn = false;
                IsMainMenuOpened = false;
                IsLoginVisible = true;
            });
            broker.Subscribe<OpenNewMenuPage>(this, InvocationModel.Safe, (s, m) =>
            {
                CurrentMenuPage = m.MenuPage;
                IsMainMenuOpened = m.MenuPage != null;
            });
            broker.Subscribe<ToggleMainMenuOpenedState>(this, InvocationModel.Safe, (s, m) => IsMainMenuOpened = !IsMainMenuOpened);
        }

        public IDockableWindowsManager DockableWindowsManager { get; private set; }

        public string Title
        {
            get { return GetPropertyValue(() => Title); }
            private set { SetPropertyValue(() => Title, value); }
        }

        public bool IsLoggedIn
        {
            get { return GetPropertyValue(() => IsLoggedIn); }
            private set { SetPropertyValue(() => IsLoggedIn, value); }
        }

        public bool IsLoginVisible
        {
            get { return GetPropertyValue(() => IsLoginVisible); }
            private set { SetPropertyValue(() => IsLoginVisible, value); }
        }

        public FrameworkElement LoginView
        {
            get { return GetPropertyValue(() => LoginView); }
            private set { SetPropertyValue(() => LoginView, value); }
        }

        public bool IsMainMenuOpened
        {
            get { return GetPropertyValue(() => IsMainMenuOpened); }
            set { SetPropertyValue(() => IsMainMenuOpened, value); }
        }

        public FrameworkElement CurrentMenuPage
        {
            get { return GetPropertyValue(() => CurrentMenuPage); }
            private set { SetPropertyValue(() => CurrentMenuPage, value); }
        }

        public ICommand NewFolderCommand { get; private set; }
        public ICommand NewQuadCommand { get; private set; }
        public ICommand NewMapFolderCommand { get; private set; }
        public ICommand NewMapLayerCommand { get; private set; }
        public ICommand MultipleExportCommand { get; private set; }
        public ICommand AlarmsQuadCommand { get; private set; }
        public ICommand WindowsPageCommand { get; private set; }
        public ICommand OptionsPageCommand { get; private set; }
        public ICommand ConfigurationClientCommand { get; private set; }
        public ICommand SetupCommand { get; private set; }
        public ICommand AboutCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }
        public ICommand ToggleMainMenuCommand { get; private set; }

        /// <summary>
        /// The docking manager goes to the dockable windows manager with the saved layout file, which builds the
        /// panes once the user has logged in; the login is shown meanwhile, with the mode's product name and the
        /// splash's logo, filled from the stored login parameters. The export player started on a workspace logs in
        /// to it by itself and ends with <see cref="ExitCodes.ERROR_WORKSPACE_LOGIN_FAILED"/> when it cannot.
        /// </summary>
        public void OnViewLoaded()
        {
            var view = conventions.GetViewOfViewModel(this) as MainView;
            if (view != null)
            {
                DockableWindowsManager.Setup(view.dockingManager, Path.Combine(ConfigurationExtensions.GetSparkClientConfigurationDirectory(), LAYOUT_FILENAME));
            }
            DockableWindowsManager.Inizialize(clientSdkFactory);

            LoginView = userControlResolver.GetUserControl<LoginMetroView, LoginMetroViewModel>(login =>
            {
                var logo = new Image { Source = new BitmapImage(new Uri(@"pack://application:,,,/Spark.Localization;component/Images/PLAYER SERVER LOGO.png")) };
                login.Initialize(BootConfiguration.BootMode == ApplicationBootMode.SingleCamera ? LoginType.SingleCamera : LoginType.Client,
                    logo, Title, commonSettings.LoginParameters.FirstOrDefault());

                var parameters = BootConfiguration.BootParameters;
                if (BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer && !string.IsNullOrEmpty(parameters.WorspaceFile))
                {
                    login.LaunchShutdownApplicationRequestOnLoginError = true;
                    login.ShutdownApplicationExitCode = ExitCodes.ERROR_WORKSPACE_LOGIN_FAILED;
                    login.LoginParametersViewModel.LoginToWorkspace(parameters.WorspaceFile, parameters.WorskpaceLoginUserName, parameters.WorskpaceLoginPassword);
                }
            });
            IsLoginVisible = true;
        }

        public void OnViewClosing(CancelEventArgs e)
        {
            if (IsLoggedIn)
            {
                broker.Dispatch(this, new LogoutRequested());
            }
        }
    }
}
