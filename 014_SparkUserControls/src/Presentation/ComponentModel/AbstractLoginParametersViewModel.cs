/*
 * Base view model for a login form. It keeps the address, username, password, authentication
 * choice, login type and product name as change-notifying properties, and leaves the form login
 * and the building of LoginParameters to derived classes. Initialize fills the form from optional
 * stored parameters. Derived Login implementations and LoginToWorkspace report progress through
 * the begin, success and failure events by way of the protected Fire methods. CleanPassword and
 * the ICanBeValidated members work through the validation service that each derived class must
 * supply in GetValidationService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Utils.Settings;
using Topics.Radical.Model;
using Spark.UserControls;
using Spark.UserControls.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public abstract class AbstractLoginParametersViewModel : AbstractViewModel, ICanBeValidated, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Shared by every instance; in this class it only records the exception when
        /// LoginToWorkspace fails.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AbstractLoginParametersViewModel));

        /// <summary>
        /// LoginToWorkspace asks this factory for a new membership object on each call rather than
        /// keeping one.
        /// </summary>
        protected readonly IMembershipFactory membershipFactory;

        protected readonly IUserControlResolver userControlResolver;
        protected readonly IAppConfiguration appConfiguration;
        /// <summary>
        /// Holds whatever the last Initialize call passed in; it is null after construction, or
        /// when Initialize was given null.
        /// </summary>
        private LoginParameters loginParameters;

        public AbstractLoginParametersViewModel(IMessageBroker broker,
                                           ISmartDispatcher dispatcher,
                                           IMembershipFactory membershipFactory,
                                           IUserControlResolver userControlResolver,
                                           ISystemTouchSupported systemTouchSupported,
                                           IAppConfiguration appConfiguration,
                                           ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.membershipFactory = membershipFactory;
            this.userControlResolver = userControlResolver;
            this.appConfiguration = appConfiguration;
            this.loginParameters = null;

            // Init every relevant attribute to prevent null reference
            this.SetInitialPropertyValue(() => Address, string.Empty);
            this.SetInitialPropertyValue(() => IsIpAddressSelected, false);
            this.SetInitialPropertyValue(() => Username, string.Empty);
            this.SetInitialPropertyValue(() => IsUsernameSelected, false);
            this.SetInitialPropertyValue(() => Password, string.Empty);
            this.SetInitialPropertyValue(() => LoginType, LoginType.LoginOnLiveRepository);
            this.SetInitialPropertyValue(() => ProductName, string.Empty);
            // The list starts with one entry, AuthenticationProgrammatic, which is also the
            // default selection, so Initialize can keep another stored type only if this list is
            // given more entries.
            this.SetInitialPropertyValue(() => AuthenticationTypes, new List<AuthenticationType>() { AuthenticationType.AuthenticationProgrammatic });
            this.SetInitialPropertyValue(() => SelectedAuthentication, AuthenticationType.AuthenticationProgrammatic);
        }

        /// <summary>
        /// Sets LoginType and ProductName, then either copies Address and Username from the stored
        /// parameters or blanks every field. Calling it again therefore replaces or clears the
        /// values a previous call left in the form.
        /// </summary>
        public virtual void Initialize(LoginType loginType, string productName, LoginParameters loginParameters)
        {
            this.LoginType = loginType;
            this.ProductName = productName;
            this.loginParameters = loginParameters;
            if (this.loginParameters != null)
            {
                this.Address = this.loginParameters.Address;
                this.Username = this.loginParameters.Username;
                // The stored parameters never supply the password, so the user must always type it
                // again.
                this.Password = string.Empty;

                try
                {
                    // Enum.Parse is case-sensitive and throws on a null or unknown name, which
                    // lands in the catch below. A numeric string parses even when no member has
                    // that value, and the Contains check then rejects it.
                    AuthenticationType auth = (AuthenticationType)Enum.Parse(typeof(AuthenticationType), this.loginParameters.AuthenticationType);
                    // With the initial list, a stored "AuthenticationWindows" parses but is not
                    // contained, so the else branch falls back to AuthenticationProgrammatic.
                    if (this.AuthenticationTypes.Contains(auth))
                    {
                        this.SelectedAuthentication = auth;
                    }
                    else
                    {
                        this.SelectedAuthentication = AuthenticationType.AuthenticationProgrammatic;
                    }
                }
                catch (Exception)
                {
                    // Any parse failure gives the same fallback as an unlisted type, so
                    // SelectedAuthentication always ends up holding a value from the list or the
                    // default.
                    this.SelectedAuthentication = AuthenticationType.AuthenticationProgrammatic;
                }
            }
            else
            {
                // Without stored parameters the fields are reset rather than left alone, so a view
                // model reused for a new login does not keep the previous values.
                this.Address = string.Empty;
                this.Username = string.Empty;
                this.Password = string.Empty;
                this.SelectedAuthentication = AuthenticationType.AuthenticationProgrammatic;
            }
        }

        #region public properties

        /// <summary>
        /// Repository login address to login to.
        /// </summary>
        public string Address
        {
            get
            {
                return this.GetPropertyValue(() => Address);
            }
            set
            {
                this.SetPropertyValue(() => Address, value);
            }
        }

        /// <summary>
        /// Radio button for IP address.
        /// </summary>
        public bool IsIpAddressSelected
        {
            get
            {
                return this.GetPropertyValue(() => IsIpAddressSelected);
            }
            set
            {
                this.SetPropertyValue(() => IsIpAddressSelected, value);
            }
        }

        /// <summary>
        /// Repository username to login with.
        /// </summary>
        public string Username
        {
            get
            {
                return this.GetPropertyValue(() => Username);
            }
            set
            {
                this.SetPropertyValue(() => Username, value);
                
            }
        }

        /// <summary>
        /// Radio button for username.
        /// </summary>
        public bool IsUsernameSelected
        {
            get
            {
                return this.GetPropertyValue(() => IsUsernameSelected);
            }
            set
            {
                this.SetPropertyValue(() => IsUsernameSelected, value);
            }
        }

        /// <summary>
        /// Repository password to login with.
        /// </summary>
        public string Password
        {
            get
            {
                return this.GetPropertyValue(() => Password);
            }
            set
            {
                this.SetPropertyValue(() => Password, value);
            }
        }

        public AuthenticationType SelectedAuthentication
        {
            get
            {
                return this.GetPropertyValue(() => SelectedAuthentication);
            }
            set
            {
                this.SetPropertyValue(() => SelectedAuthentication, value);
            }
        }

        public List<AuthenticationType> AuthenticationTypes
        {
            get
            {
                return this.GetPropertyValue(() => AuthenticationTypes);
            }
            private set
            {
                this.SetPropertyValue(() => AuthenticationTypes, value);
            }
        }

        /// <summary>
        /// True if the credentials are needed otherwise false.
        /// (Used for hide/show of the UI)
        /// </summary>
        public bool AreUserAndPasswordNeeded
        {
            get
            {
                // False only for Windows authentication; every other type, the default
                // AuthenticationProgrammatic included, shows the credential fields.
                return this.SelectedAuthentication != AuthenticationType.AuthenticationWindows;
            }
        }

        public LoginType LoginType
        {
            get
            {
                return this.GetPropertyValue(() => LoginType);
            }
            set
            {
                this.SetPropertyValue(() => LoginType, value);
            }
        }

        public string ProductName
        {
            get
            {
                return this.GetPropertyValue(() => ProductName);
            }
            set
            {
                this.SetPropertyValue(() => ProductName, value);
            }
        }

        #endregion

        #region events

        public event EventHandler OnLoginBegin;
        public event EventHandler OnLoginSuccessfullyCompleted;
        public event EventHandler OnLoginFailed;

        #endregion

        #region evnets Fire methods

        /// <summary>
        /// Each Fire method raises its event synchronously on the calling thread and does nothing
        /// when no handler is attached.
        /// </summary>
        protected void FireOnLoginBegin()
        {
            if (this.OnLoginBegin != null)
            {
                this.OnLoginBegin(this, EventArgs.Empty);
            }
        }

        protected void FireOnLoginSuccessfullyCompleted()
        {
            if (this.OnLoginSuccessfullyCompleted != null)
            {
                this.OnLoginSuccessfullyCompleted(this, EventArgs.Empty);
            }
        }

        protected void FireOnLoginFailed()
        {
            if (this.OnLoginFailed != null)
            {
                this.OnLoginFailed(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Runs on the dispatcher. It clears existing validation state, then empties Password while
        /// validation is suspended so that the assignment is not validated at that moment, resumes
        /// validation, and finally puts focus back on the password field.
        /// </summary>
        protected virtual void CleanPassword()
        {
            this.dispatcher.SafeAccessAsync(() =>
                {
                    this.ValidationService.Reset();
                    this.ValidationService.SuspendValidation();
                    Password = string.Empty;
                    this.ValidationService.ResumeValidation();
                    this.MoveFocusTo(() => Password);
                });            
        }

        /// <summary>
        /// Derived classes perform the form login and are expected to raise the same begin, success
        /// and failure events.
        /// </summary>
        public abstract void Login();
        public abstract Spark.DAL.LoginParameters GetLoginParameters();

        /// <summary>
        /// Logs in without the form to the exported workspace the export player's command line names (/w), as the
        /// user and password given with it (/wlu, /wlp); the login goes through the same events as the form's.
        /// </summary>
        public void LoginToWorkspace(string workspaceFile, string username, string password)
        {
            // The begin event is raised on the caller's thread before the task starts, whereas the
            // success and failure events are raised later on the worker thread, so their handlers
            // must marshal any UI work themselves.
            this.FireOnLoginBegin();

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Only the workspace file, the two given credentials and the current LoginType
                    // come from the caller; the form's Address, Username and Password are not
                    // used.
                    var session = this.membershipFactory.Create().Login(string.Empty, 0, username, password, workspaceFile, this.LoginType);

                    // The session is broadcast before the success event is raised, so UserLoggedIn
                    // subscribers see it first.
                    this.broker.Broadcast(this, new UserLoggedIn(session));

                    this.FireOnLoginSuccessfullyCompleted();
                }
                catch (System.Exception ex)
                {
                    // Every exception, whether from Create, Login or Broadcast, is logged and
                    // turned into the failure event, so nothing escapes the task.
                    log.Error(string.Format(Strings.UserLoginFailedDetails, ex.Message), ex);

                    this.FireOnLoginFailed();
                }
            });
        }

        #region ICanBeValidated

        /// <summary>
        /// The explicit interface members only forward to the base class's Validate overloads and
        /// Validated event.
        /// </summary>
        bool ICanBeValidated.Validate()
        {
            return this.Validate();
        }

        bool ICanBeValidated.Validate(ValidationBehavior behavior)
        {
            return this.Validate(behavior);
        }

        event EventHandler ICanBeValidated.Validated
        {
            add { this.Validated += value; }
            remove { this.Validated -= value; }
        }
        #endregion


        /// <summary>
        /// Each derived class must provide the validation service that CleanPassword and validation
        /// use.
        /// </summary>
        protected abstract override Topics.Radical.Windows.Presentation.ComponentModel.IValidationService GetValidationService();
    }
}
