/*
 * Backs the login screen. It holds product branding text, busy and caps-lock state, and a child
 * login-parameters view model that performs the actual login for the chosen camera protocol.
 * Initialize stores the logo, product name and login type, then builds the child from the runtime
 * type of the supplied parameters. Assigning a new child runs a change handler that unhooks and
 * disposes the old child and hooks the new one's begin, success and failure events. Those events
 * toggle IsBusy, and with it CanLogin, through the dispatcher, and are re-raised as this view
 * model's own events, with an optional shutdown broadcast on failure. Changing SelectedLoginTarget
 * rebuilds the child from the stored common settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Windows.Input;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Topics.Radical.Model;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// The view model for the <see cref="LoginMetroView"/>.
    /// </summary>
    public class LoginMetroViewModel : AbstractViewModel
    {
        /// <summary>
        /// Supplies the child view model instances created in InitializeLoginParameters.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Used only when common settings hold no SparkProtocolLoginParameters, to get a fresh
        /// instance for the second login target.
        /// </summary>
        private readonly ILoginParametersResolver loginParametersResolver;
        /// <summary>
        /// Stays MultipleCamera until Initialize overwrites it, and is passed to every child view
        /// model's Initialize.
        /// </summary>
        private LoginType loginType = LoginType.MultipleCamera;
        /// <summary>
        /// Makes the cleanup in Dispose run at most once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The constructor for <see cref="LoginMetroViewModel"/>.
        /// </summary>
        public LoginMetroViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory, ILoginParametersResolver loginParametersResolver)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.loginParametersResolver = loginParametersResolver;

            //
            // Resolve all the icons
            //
            Localization.WpfSystemIcons16x16 icons16x16 = new ResourceResolver().Resolve<WpfSystemIcons16x16>();

            // The SelectedLoginTarget change handler compares against the first entry only, so any
            // selection other than the first is handled as the Spark-protocol target.
            LoginTargets = new List<string> { Strings.SingleCameraLoginTargetNorvaren12000, Strings.SingleCameraLoginTargetNorvaren20000 };

            // The first target is the default selection.
            string selectedLoginTarget = LoginTargets[0];

            //
            // Set all the default values for all the properties
            //
            this.SetInitialPropertyValue(() => this.ProductName, string.Empty);
            this.SetInitialPropertyValue(() => this.ProductVersion, ApplicationInfo.GetAssemblyVersion(new Version(1, 0)).ToString());
            this.SetInitialPropertyValue(() => this.CompanyName, ApplicationInfo.GetCompanyName("Spark"));
            // Depends on CompanyName, so the line above must run first; the string built here is
            // the argument passed to GetCopyright.
            this.SetInitialPropertyValue(() => this.Copyright, ApplicationInfo.GetCopyright("Copyright © " + this.CompanyName + " " + DateTime.Now.Year));
            // Starting not busy makes CanLogin start out true.
            this.SetInitialPropertyValue(() => this.IsBusy, false);
            // This is only a snapshot taken at construction; PreviewKeyDownCommand refreshes it on
            // each key press.
            this.SetInitialPropertyValue(() => this.IsCapsLockActive, Console.CapsLock);
            this.SetInitialPropertyValue(() => this.WarningImage, icons16x16.Warning);
            this.SetInitialPropertyValue(() => this.BusyStatusManagerMessage, string.Empty);
            this.SetInitialPropertyValue(() => this.BusyStatusManagerMessage, string.Empty);
            // This runs before the change handler for SelectedLoginTarget is attached below, so it
            // cannot load login parameters.
            this.SetInitialPropertyValue(() => this.SelectedLoginTarget, selectedLoginTarget);
            // By default a failed login raises OnLoginFailed but does not request a shutdown.
            this.SetInitialPropertyValue(() => this.LaunchShutdownApplicationRequestOnLoginError, false);
            this.SetInitialPropertyValue(() => this.ShutdownApplicationExitCode, 0);

            try
            {
                // Keeps the text before the first space of the informational version, so "2.3.1
                // beta" gives "2.3.1"; a string with no space is kept whole.
                var versionParts = ApplicationInfo.GetInformationalVersion("1.0.0.0").Split(' ');
                this.SetInitialPropertyValue(() => this.ProductVersionShort, versionParts[0]);
            }
            catch (Exception)
            {
                // If getting or splitting the version throws, the full ProductVersion set above is
                // used instead.
                this.SetInitialPropertyValue(() => this.ProductVersionShort, ProductVersion);
            }

            //
            // React to property changes
            //
            this.GetPropertyMetadata(() => this.ProductName).OnChanged(pvc =>
                                                                              {
                                                                                  try
                                                                                  {
                                                                                      // Splits the product name into a lowercased first
                                                                                      // word and the lowercased rest, so the two halves
                                                                                      // can be shown separately.
                                                                                      string[] words = ProductName.Split(' ');

                                                                                      if (words.Length > 1)
                                                                                      {
                                                                                          ProductNameLeftSide = words[0].ToLower();
                                                                                          // Each remaining word gets a leading space, so
                                                                                          // "Spark Camera Viewer" gives left "spark" and right
                                                                                          // " camera viewer".
                                                                                          ProductNameRightSide = words.Skip(1).Aggregate("", (total, next) => total += " " + next.ToLower());
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          // A single word such as "Spark" becomes "spark" on
                                                                                          // the left with an empty right side.
                                                                                          ProductNameLeftSide = ProductName.ToLower();
                                                                                          ProductNameRightSide = string.Empty;
                                                                                      }
                                                                                  }
                                                                                  catch (Exception)
                                                                                  {
                                                                                      // If splitting fails, the company name takes the
                                                                                      // left side and the product name follows after a
                                                                                      // space.
                                                                                      ProductNameLeftSide = CompanyName.ToLower();
                                                                                      ProductNameRightSide = " " + ProductName.ToLower();
                                                                                  }
                                                                              });

            this.GetPropertyMetadata(() => this.SelectedLoginTarget).OnChanged(pvc =>
                                                                                   {
                                                                                       // Picks stored parameters for the selected target
                                                                                       // from common settings, creating new ones when none
                                                                                       // are stored, and rebuilds the child view model from
                                                                                       // them.
                                                                                       LoginParameters parameters = null;

                                                                                       // Plain string comparison against the localized
                                                                                       // first target; any other value, including null,
                                                                                       // takes the Spark-protocol branch.
                                                                                       if (SelectedLoginTarget == Strings.SingleCameraLoginTargetNorvaren12000)
                                                                                       {
                                                                                           // Reuses the first stored Norvaren12000 entry; if
                                                                                           // none is stored, a new one with a fresh Id and an
                                                                                           // empty address is made.
                                                                                           parameters = commonSettings.LoginParameters.OfType<Norvaren12000LoginParameters>().FirstOrDefault();
                                                                                           if (parameters == null)
                                                                                           {
                                                                                               parameters = new Norvaren12000LoginParameters { Id = Guid.NewGuid(), Address = string.Empty };
                                                                                           }
                                                                                       }
                                                                                       else
                                                                                       {
                                                                                           parameters = commonSettings.LoginParameters.OfType<SparkProtocolLoginParameters>().FirstOrDefault();
                                                                                           if (parameters == null)
                                                                                           {
                                                                                               // The resolver supplies the instance and only its Id
                                                                                               // is replaced here.
                                                                                               var loginParameters = this.loginParametersResolver.GetLoginParameters<SparkProtocolLoginParameters>();
                                                                                               loginParameters.Id = Guid.NewGuid();
                                                                                               parameters = loginParameters;
                                                                                           }
                                                                                       }

                                                                                       // Assigning the new child inside this call runs the
                                                                                       // LoginParametersViewModel change handler below.
                                                                                       InitializeLoginParameters(parameters);
                                                                                   });
            this.GetPropertyMetadata(() => this.LoginParametersViewModel).OnChanged(pvc =>
                                                                             {
                                                                                 // The old child is unhooked before it is disposed,
                                                                                 // so its events can no longer reach this view model.
                                                                                 if(pvc.OldValue != null)
                                                                                 {
                                                                                     DetachLoginParametersViewModelEventHandlers(pvc.OldValue);
                                                                                     // A child that has been replaced is disposed here
                                                                                     // and must not be reused.
                                                                                     pvc.OldValue.Dispose();
                                                                                 }
                                                                                 if(pvc.NewValue != null)
                                                                                 {
                                                                                     // Events are hooked at assignment time, before
                                                                                     // InitializeLoginParameters calls the child's
                                                                                     // Initialize.
                                                                                     AttachLoginParametersViewModelEventHandlers(pvc.NewValue);
                                                                                 }
                                                                             });
            // CanLogin is computed from IsBusy, so bindings to it are notified whenever IsBusy
            // changes.
            this.GetPropertyMetadata(() => this.IsBusy).AddCascadeChangeNotifications(() => this.CanLogin);

            //
            // Command initialization
            //
            this.PreviewKeyDownCommand = new DelegateCommand(o => IsCapsLockActive = Console.CapsLock, o => true, "PreviewKeyDownCommand");
        }

        /// <summary>
        /// Initialize the view model.
        /// </summary>
        public void Initialize(LoginType loginType, Image appLogo, string productName, LoginParameters loginParameters)
        {
            // Logo, product name and login type must be set before InitializeLoginParameters,
            // because the child's Initialize receives ProductName and loginType.
            this.ApplicationLogo = appLogo;
            this.ProductName = productName;
            this.loginType = loginType;
            // The target selector is shown only for single-camera logins; for other login types
            // SelectedLoginTarget keeps its default.
            IsLoginTargetVisible = (loginType == LoginType.SingleCamera);

            // Assigning SelectedLoginTarget can run its change handler, which builds a child from
            // common settings; the call at the end then replaces that child with one built from
            // the given parameters.
            if (IsLoginTargetVisible)
            {
                // Null or any type other than Norvaren12000LoginParameters selects the second
                // target.
                if (loginParameters is Norvaren12000LoginParameters)
                {
                    SelectedLoginTarget = Strings.SingleCameraLoginTargetNorvaren12000;
                }
                else
                {
                    SelectedLoginTarget = Strings.SingleCameraLoginTargetNorvaren20000;
                }
            }

            // Runs for every login type, so the passed parameters always decide the final child.
            InitializeLoginParameters(loginParameters);
        }

        public void InitializeLoginParameters(LoginParameters parameters)
        {
            // Chooses the child by the runtime type of parameters; null or any other type falls
            // back to the Spark-protocol child, initialized with null.
            if(parameters is SparkProtocolLoginParameters)
            {
                // The assignment hooks the child's events through the change handler before
                // Initialize is called on it.
                this.LoginParametersViewModel = viewModelResolver.GetViewModel<SparkProtocolLoginParametersViewModel>();
                this.LoginParametersViewModel.Initialize(loginType, ProductName, parameters);
            }
            else if(parameters is Norvaren12000LoginParameters)
            {
                this.LoginParametersViewModel = viewModelResolver.GetViewModel<Norvaren12000LoginParametersViewModel>();
                this.LoginParametersViewModel.Initialize(loginType, ProductName, parameters);
            }
            else
            {
                this.LoginParametersViewModel = viewModelResolver.GetViewModel<SparkProtocolLoginParametersViewModel>();
                this.LoginParametersViewModel.Initialize(loginType, ProductName, null);
            }
        }

        /// <summary>
        /// The user image source.
        /// </summary>
        public ImageSource UserImageSource
        {
            get => this.GetPropertyValue(() => this.UserImageSource);
            set => this.SetPropertyValue(() => this.UserImageSource, value);
        }

        /// <summary>
        /// The product name.
        /// </summary>
        public string ProductName
        {
            get => this.GetPropertyValue(() => this.ProductName);
            set => this.SetPropertyValue(() => this.ProductName, value);
        }

        /// <summary>
        /// The product version.
        /// </summary>
        public string ProductVersion
        {
            get => this.GetPropertyValue(() => this.ProductVersion);
            private set => this.SetPropertyValue(() => this.ProductVersion, value);
        }

        /// <summary>
        /// The product version short.
        /// </summary>
        public string ProductVersionShort
        {
            get => this.GetPropertyValue(() => this.ProductVersionShort);
            set => this.SetPropertyValue(() => this.ProductVersionShort, value);
        }

        /// <summary>
        /// The company of the product.
        /// </summary>
        public string CompanyName
        {
            get => this.GetPropertyValue(() => this.CompanyName);
            private set => this.SetPropertyValue(() => this.CompanyName, value);
        }

        /// <summary>
        /// The copyright of the product.
        /// </summary>
        public string Copyright
        {
            get => this.GetPropertyValue(() => this.Copyright);
            private set => this.SetPropertyValue(() => this.Copyright, value);
        }

        /// <summary>
        /// True, if view model is busy.
        /// </summary>
        public bool IsBusy
        {
            // Changes here also notify CanLogin, through the cascade set up in the constructor.
            get => this.GetPropertyValue(() => IsBusy);
            set => this.SetPropertyValue(() => IsBusy, value);
        }

        /// <summary>
        /// True, if caps lock is active.
        /// </summary>
        public bool IsCapsLockActive
        {
            get => this.GetPropertyValue(() => this.IsCapsLockActive);
            private set => this.SetPropertyValue(() => this.IsCapsLockActive, value);
        }

        public ImageSource WarningImage
        {
            get => this.GetPropertyValue(() => this.WarningImage);
            private set => this.SetPropertyValue(() => this.WarningImage, value);
        }

        public string BusyStatusManagerMessage
        {
            get => this.GetPropertyValue(() => this.BusyStatusManagerMessage);
            private set => this.SetPropertyValue(() => this.BusyStatusManagerMessage, value);
        }

        /// <summary>
        /// Filled from ProductName by its change handler; any value set directly is overwritten the
        /// next time ProductName changes.
        /// </summary>
        public string ProductNameLeftSide
        {
            get => this.GetPropertyValue(() => this.ProductNameLeftSide);
            set => this.SetPropertyValue(() => this.ProductNameLeftSide, value);
        }

        public string ProductNameRightSide
        {
            get => this.GetPropertyValue(() => this.ProductNameRightSide);
            set => this.SetPropertyValue(() => this.ProductNameRightSide, value);
        }

        /// <summary>
        /// The application logo.
        /// </summary>
        public Image ApplicationLogo
        {
            get => this.GetPropertyValue(() => this.ApplicationLogo);
            set => this.SetPropertyValue(() => this.ApplicationLogo, value);
        }

        /// <summary>
        /// The selected login type.
        /// </summary>
        public string SelectedLoginTarget
        {
            get => this.GetPropertyValue(() => this.SelectedLoginTarget);
            set => this.SetPropertyValue(() => this.SelectedLoginTarget, value);
        }

        /// <summary>
        /// A collection of all different login targets.
        /// </summary>
        public List<string> LoginTargets { get; private set; }

        /// <summary>
        /// A flag to show or hide the login target combo box.
        /// </summary>
        public bool IsLoginTargetVisible
        {
            get => this.GetPropertyValue(() => this.IsLoginTargetVisible);
            set => this.SetPropertyValue(() => this.IsLoginTargetVisible, value);
        }

        /// <summary>
        /// The login parameters view model.
        /// </summary>
        public AbstractLoginParametersViewModel LoginParametersViewModel
        {
            // Read by the view to choose which input box gets focus, and by the Username, Password
            // and Ip properties.
            get => this.GetPropertyValue(() => this.LoginParametersViewModel);
            set => this.SetPropertyValue(() => this.LoginParametersViewModel, value);
        }

        /// <summary>
        /// The Username from login parameters view model.
        /// </summary>
        public string Username => (LoginParametersViewModel != null ? LoginParametersViewModel.Username : string.Empty);

        /// <summary>
        /// The Password from login parameters view model.
        /// </summary>
        public string Password => (LoginParametersViewModel != null ? LoginParametersViewModel.Password : string.Empty);

        /// <summary>
        /// The Ip from login parameters view model.
        /// </summary>
        public string Ip => (LoginParametersViewModel != null ? LoginParametersViewModel.Address : string.Empty);

        /// <summary>
        /// True, if a shutdown of the application is requested when login fails.
        /// </summary>
        public bool LaunchShutdownApplicationRequestOnLoginError
        {
            get => this.GetPropertyValue(() => this.LaunchShutdownApplicationRequestOnLoginError);
            set => this.SetPropertyValue(() => this.LaunchShutdownApplicationRequestOnLoginError, value);
        }

        /// <summary>
        /// Requests shutdown when login fails with this exit code.
        /// </summary>
        public int ShutdownApplicationExitCode
        {
            get => this.GetPropertyValue(() => this.ShutdownApplicationExitCode);
            set => this.SetPropertyValue(() => this.ShutdownApplicationExitCode, value);
        }

        /// <summary>
        /// True, if user can login.
        /// </summary>
        public bool CanLogin => !IsBusy;

        /// <summary>
        /// Execute login when user press enter.
        /// </summary>
        [KeyBinding(System.Windows.Input.Key.Return), KeyBinding(System.Windows.Input.Key.Return)]
        public void Login()
        {
            // Does nothing when no child exists; the busy state changes only when the child raises
            // its begin, success or failure events.
            LoginParametersViewModel?.Login();
        }

        /// <summary>
        /// Handles the PreviewKeyDown event and update the property for caps lock.
        /// </summary>
        public DelegateCommand PreviewKeyDownCommand { get; private set; }

        /// <summary>
        /// Attach event handlers to all event provided by <see cref="AbstractLoginParametersViewModel"/>.
        /// </summary>
        private void AttachLoginParametersViewModelEventHandlers(AbstractLoginParametersViewModel viewModel)
        {
            // Accepts null, so callers can pass the current child without checking it first.
            if (viewModel != null)
            {
                // These must match the three handlers removed in
                // DetachLoginParametersViewModelEventHandlers, or the old children would keep
                // calling into this view model.
                viewModel.OnLoginBegin += LoginParametersViewModel_OnLoginBegin;
                viewModel.OnLoginSuccessfullyCompleted += LoginParametersViewModel_OnLoginSuccessfullyCompleted;
                viewModel.OnLoginFailed += LoginParametersViewModel_OnLoginFailed;
            }
        }

        /// <summary>
        /// Dettach event handlers to all event provided by <see cref="AbstractLoginParametersViewModel"/>.
        /// </summary>
        private void DetachLoginParametersViewModelEventHandlers(AbstractLoginParametersViewModel viewModel)
        {
            if (viewModel != null)
            {
                viewModel.OnLoginBegin -= LoginParametersViewModel_OnLoginBegin;
                viewModel.OnLoginSuccessfullyCompleted -= LoginParametersViewModel_OnLoginSuccessfullyCompleted;
                viewModel.OnLoginFailed -= LoginParametersViewModel_OnLoginFailed;
            }
        }

        private void LoginParametersViewModel_OnLoginBegin(object sender, EventArgs e)
        {
            // The message and busy flag are updated inside a dispatcher action, not directly in
            // this handler.
            dispatcher.SafeAccessAsync(() =>
            {
                if (LoginParametersViewModel != null)
                {
                    // The address is read when the dispatcher action runs, from whichever child is
                    // current at that time.
                    BusyStatusManagerMessage = string.Format(Strings.ConnectingMessage, LoginParametersViewModel.Address);
                }
                else
                {
                    BusyStatusManagerMessage = string.Format(Strings.ConnectingMessage, string.Empty);
                }
                // Setting busy also turns CanLogin false through the cascade notification.
                IsBusy = true;
            });
        }

        private void LoginParametersViewModel_OnLoginFailed(object sender, EventArgs e)
        {
            // IsBusy is reset through the dispatcher, while the failure event below is raised
            // directly on the thread that delivered the child's event.
            dispatcher.SafeAccessAsync(() => IsBusy = false);
            FireOnLoginFailed();

            // A shutdown request is broadcast only when enabled, and carries
            // ShutdownApplicationExitCode, which defaults to 0.
            if (LaunchShutdownApplicationRequestOnLoginError)
            {
                broker.Broadcast(this, new ApplicationShutdownRequestWithExitCode(ShutdownApplicationExitCode));
            }
        }

        private void LoginParametersViewModel_OnLoginSuccessfullyCompleted(object sender, EventArgs e)
        {
            // The busy flag is reset through the dispatcher before the success event is raised to
            // subscribers.
            dispatcher.SafeAccessAsync(() => IsBusy = false);
            FireOnLoginSuccessfullyCompleted();
        }

        /// <summary>
        /// Re-raises the CanLogin change so bindings read it again whenever visibility changes; the
        /// arguments are not used.
        /// </summary>
        public void IsVisibleChanged(UIElementIsVisibleChangedBehaviourArgs args)
        {
            OnPropertyChanged(() => this.CanLogin);
        }

        /// <summary>
        /// This event will be fired if login was successul.
        /// </summary>
        public event EventHandler OnLoginSuccessfullyCompleted;

        /// <summary>
        /// This event will be fired if login fails.
        /// </summary>
        public event EventHandler OnLoginFailed;

        protected void FireOnLoginSuccessfullyCompleted()
        {
            // With no subscribers nothing happens.
            OnLoginSuccessfullyCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected void FireOnLoginFailed()
        {
            // With no subscribers nothing happens.
            OnLoginFailed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // A second call skips this cleanup but still reaches base.Dispose.
            if (!disposed)
            {
                if (disposing)
                {
                    // The child is unhooked before it is disposed, the same order the change
                    // handler uses.
                    DetachLoginParametersViewModelEventHandlers(LoginParametersViewModel);
                    LoginParametersViewModel?.Dispose();
                }

                // Runs whether or not disposing is true, so the property is null after the first
                // Dispose call.
                LoginParametersViewModel = null;

                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
