/*
 * A view model for a login form that collects address, port, user name and password, and a
 * certificate file for a protocol connection. The constructor seeds property values and wires
 * CertificateFilename changes to VerifyCertificate, which refreshes CertificateName and
 * IsCertificateValid; a change to IsCertificateValid in turn notifies
 * CanOpenCertificateDetailsView. Initialize loads existing parameters into the form, and
 * GetValidationService supplies the rules that Login checks before doing any work. Login then runs
 * on a background task: it builds parameters through GetLoginParameters, may copy the certificate
 * into a per-entry store after asking the user, updates and saves the common settings, and finally
 * logs in through the membership factory, broadcasting the session or showing an error. Writes to
 * bound properties and message boxes raised from that task go through the dispatcher.
 */
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.Protocol.Interop;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Utils.Settings;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Extends the shared login view model with port and certificate fields. Address, Username,
    /// Password, LoginType and the selection flags used here are inherited from the base class.
    /// </summary>
    public class SparkProtocolLoginParametersViewModel : Spark.UserControls.Presentation.ComponentModel.AbstractLoginParametersViewModel
    {
        #region Fields

        /// <summary>
        /// Used by GetLoginParameters to obtain each new parameter instance instead of constructing
        /// one directly.
        /// </summary>
        private readonly ILoginParametersResolver loginParametersResolver;
        /// <summary>
        /// Holds the parameters given to Initialize, or those stored by Login after a change. It is
        /// null when there were none or when they were of another type. Its Id and
        /// ConfigurationPath are reused by GetLoginParameters, so saving again replaces the same
        /// settings entry.
        /// </summary>
        private SparkProtocolLoginParameters loginParameters;

        #endregion

        #region Constructors

        public SparkProtocolLoginParametersViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IMembershipFactory membershipFactory,
            IUserControlResolver userControlResolver,
            ISystemTouchSupported systemTouchSupported,
            IAppConfiguration appConfiguration,
            ICommonSettingsFactory commonSettingsFactory,
            ILoginParametersResolver loginParametersResolver)
            : base(broker, dispatcher, membershipFactory, userControlResolver, systemTouchSupported, appConfiguration, commonSettingsFactory)
        {
            this.loginParametersResolver = loginParametersResolver;
            this.loginParameters = null;

            // Text properties start as empty strings rather than null, so the validation rules and
            // the string calls in BrowseCertificateFilename work on them before Initialize runs.
            this.SetInitialPropertyValue(() => this.Port, string.Empty);

            this.SetInitialPropertyValue(() => this.CertificateFilename, string.Empty);
            this.SetInitialPropertyValue(() => this.CertificateName, string.Empty);
            this.SetInitialPropertyValue(() => this.IsCertificateValid, false);

            // Every change to CertificateFilename opens the file again through VerifyCertificate,
            // which keeps CertificateName and IsCertificateValid in step with the chosen file.
            this.GetPropertyMetadata(() => this.CertificateFilename)
                .OnChanged(o => this.VerifyCertificate());

            // CanOpenCertificateDetailsView is computed from IsCertificateValid and has no backing
            // value of its own. It therefore needs this cascade so bound commands hear when it
            // changes.
            this.GetPropertyMetadata(() => this.IsCertificateValid)
                .AddCascadeChangeNotifications(() => this.CanOpenCertificateDetailsView);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads an existing parameter set into the form. Parameters of any other type are treated
        /// as absent, and the fields are then reset to empty.
        /// </summary>
        public override void Initialize(LoginType loginType, string productName, LoginParameters loginParameters)
        {
            base.Initialize(loginType, productName, loginParameters);

            this.loginParameters = loginParameters as SparkProtocolLoginParameters;

            if (this.loginParameters != null)
            {
                // A stored port of 0 is shown as empty text, so the form reports "port cannot be
                // empty" rather than showing "0". For example, a stored port of 8080 becomes
                // "8080".
                this.Port = (this.loginParameters.Port != 0) ? this.loginParameters.Port.ToString() : string.Empty;
                this.CertificateFilename = this.loginParameters.CertificateFilename;
            }
            else
            {
                this.Port = string.Empty;
                this.CertificateFilename = string.Empty;
            }

            // Certificate state is refreshed explicitly here as well, so it is correct even if the
            // assignment above raised no change notification.
            this.VerifyCertificate();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Each property may carry several rules, and each rule has its own message. Login calls
        /// Validate with these rules in a mode that does not force the errors to be shown on
        /// failure.
        /// </summary>
        protected override IValidationService GetValidationService()
        {
            return new DataAnnotationValidationService<SparkProtocolLoginParametersViewModel>(this)
              .AddRule(() => this.Address, ctx => Strings.IpAddressCannotBeNull, ctx => (!string.IsNullOrWhiteSpace(ctx.Entity.Address)))
              .AddRule(() => this.Address, ctx => Strings.HostWrongFormat,
                  ctx =>
                    {
                        // An empty address is already reported by the previous rule, so the format
                        // rule lets it pass to avoid a second message for the same field.
                        if (!string.IsNullOrWhiteSpace(ctx.Entity.Address))
                        {
                            // The address is accepted when any one of the three patterns matches:
                            // an IP address, a fully qualified domain name or a plain host name.
                            return ctx.Entity.Address.MatchIpAddress().Success || ctx.Entity.Address.MatchFullyQualifiedDomainName().Success || ctx.Entity.Address.MatchHostname().Success;
                        }

                        return true;
                    })

              .AddRule(() => this.Username, ctx => Strings.UsernameCannotBeEmpty, ctx => (!string.IsNullOrWhiteSpace(ctx.Entity.Username) || !this.AreUserAndPasswordNeeded))
              .AddRule(() => this.Username, ctx => Strings.UsernameCannotContainInvalidChars,
                  ctx =>
                    {
                        // This rule is checked only when a user name is required and present.
                        // Otherwise the emptiness rule decides, or the field is not needed at all.
                        if (this.AreUserAndPasswordNeeded && !string.IsNullOrWhiteSpace(ctx.Entity.Username))
                        {
                            return (!ctx.Entity.Username.ContainsInvalidUsernameChars());
                        }

                        return true;

                    })

              .AddRule(() => this.Password, ctx => Strings.PasswordCannotBeEmpty, ctx => (!string.IsNullOrEmpty(ctx.Entity.Password) || !this.AreUserAndPasswordNeeded))

              .AddRule(() => this.Port, ctx => Strings.PortCannotBeEmpty, ctx => (!string.IsNullOrWhiteSpace(ctx.Entity.Port)))
              .AddRule(() => this.Port, ctx => Strings.PortFormat,
                    ctx =>
                    {
                        ushort port;
                        // The ushort range together with the > 0 check accepts "1" through
                        // "65535". Inputs such as "0", "-1", "70000" and "abc" all fail.
                        return (ushort.TryParse(ctx.Entity.Port, out port) && port > 0);
                    })

              .AddRule(() => this.CertificateFilename, ctx => Strings.CertificateFilenameCannotBeEmpty, context => !string.IsNullOrWhiteSpace(context.Entity.CertificateFilename))
              .AddRule(() => this.CertificateFilename, ctx => Strings.CertificateFilenameMustExist, context => System.IO.File.Exists(context.Entity.CertificateFilename))
              .AddRule(() => this.CertificateFilename, ctx => Strings.CertificateNotValid,
                    ctx =>
                    {
                        // Opening the file or reading IsOpen may throw, and any exception counts
                        // as an invalid certificate.
                        try
                        {
                            // The using block disposes the certificate before the rule returns its
                            // result.
                            using (var certificate = new Certificate(ctx.Entity.CertificateFilename))
                            {
                                if (!certificate.IsOpen)
                                {
                                    return false;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }

                        return true;
                    });
        }

        #endregion

        #region Properties

        /// <summary>
        /// The port is kept as text so the field can hold partial or wrong input.
        /// GetLoginParameters and Login parse it to a ushort.
        /// </summary>
        public string Port
        {
            get { return this.GetPropertyValue(() => this.Port); }
            set { this.SetPropertyValue(() => this.Port, value); }
        }

        public string CertificateFilename
        {
            get { return this.GetPropertyValue(() => this.CertificateFilename); }
            set { this.SetPropertyValue(() => this.CertificateFilename, value); }
        }

        /// <summary>
        /// Within this class, only VerifyCertificate sets this property.
        /// </summary>
        public bool IsCertificateValid
        {
            get { return this.GetPropertyValue(() => this.IsCertificateValid); }
            set { this.SetPropertyValue(() => this.IsCertificateValid, value); }
        }

        /// <summary>
        /// Holds the name read from the opened certificate, or an empty string when the file could
        /// not be opened.
        /// </summary>
        public string CertificateName
        {
            get { return this.GetPropertyValue(() => this.CertificateName); }
            set { this.SetPropertyValue(() => this.CertificateName, value); }
        }

        /// <summary>
        /// A read-only mirror of IsCertificateValid. Its change notification comes from the cascade
        /// set up in the constructor.
        /// </summary>
        public bool CanOpenCertificateDetailsView
        {
            get { return this.IsCertificateValid; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The init callback passes the current file name to the details view model and captures
        /// that model in viewModel. The CanClose lambda later reads viewModel when the window asks
        /// whether it may close.
        /// </summary>
        public void OpenCertificateDetailsView()
        {
            SparkProtocolCertificateDetailsViewModel viewModel = null;

            var dv = new ShowFrameworkElementInsideMetroWindow(this.userControlResolver.GetUserControl<SparkProtocolCertificateDetailsView, SparkProtocolCertificateDetailsViewModel>(
                    vm =>
                    {
                        vm.Initialize(this.CertificateFilename);
                        viewModel = vm;
                    }), null, null, () => viewModel.CanClose, viewModel.Close);

            this.broker.Broadcast(this, dv);
        }
        /// <summary>
        /// The browse command is always enabled.
        /// </summary>
        public bool CanBrowseCertificateFilename { get { return true; } }
        public void BrowseCertificateFilename()
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            // The dialog opens in the certificate folder under the working folder when that folder
            // exists, and in the user's documents folder otherwise.
            var certificateDir = System.IO.Path.Combine(this.appConfiguration.WorkingFolder, Constants.CERTIFICATE_DIRECTORY_NAME);
            dialog.InitialDirectory = System.IO.Directory.Exists(certificateDir) ? certificateDir : System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The filter is built from a localized format string, using the label "CERTIFICATE"
            // and the ".certificate" extension.
            dialog.Filter = string.Format(Strings.DialogsDocumentFilter, "certificate".ToUpper(),
                                          ".certificate");

            var result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The comparison ignores case, so "C:\A.certificate" and "c:\a.certificate" count
                // as the same file.
                var isSame = (this.CertificateFilename.ToLowerInvariant() == dialog.FileName.ToLowerInvariant());
                this.CertificateFilename = dialog.FileName;

                // force re-validation if new name is the same
                if (isSame)
                {
                    this.OnPropertyChanged(() => this.CertificateFilename);
                }
            }

        }

        /// <summary>
        /// Login validates the form on the calling thread and then does the rest on a background
        /// task, ending in either the success events or an error box followed by OnLoginFailed.
        /// </summary>
        public override void Login()
        {
            // When validation fails, Login returns quietly and no login events are raised.
            if (!this.Validate(ValidationBehavior.DoNotTriggerValidationErrorsOnFailure))
            {
                return;
            }

            this.FireOnLoginBegin();

            // Everything below runs off the UI thread. For that reason, each write to a bound
            // property and each message box goes through the dispatcher.
            Task.Factory.StartNew(() =>
            {
                bool error = false;
                string errorMsg = string.Empty;
                // Names the field to focus after a membership failure. It stays null for other
                // exceptions, so no focus change happens in that case.
                Expression<Func<string>> moveFocusTo = null;
                bool is_ipaddress_selected = false;
                bool is_username_selected = false;

                // The result is null when the address or port cannot be parsed. The settings step
                // is then skipped, but the login is still attempted with the form values.
                var loginParameters = this.GetLoginParameters() as SparkProtocolLoginParameters;

                if (loginParameters != null)
                {
                    if (this.LoginType == LoginType.Plugin)
                    {
                        // For plugin logins, the settings file is redirected to a file under
                        // WorkingFolder\ProductName before the lookup, so each product keeps its
                        // own stored parameters.
                        this.commonSettings.CommonSettingsFileName = System.IO.Path.Combine(this.appConfiguration.WorkingFolder, this.ProductName, Constants.NorvarenPluginLoginParametersFileName);
                    }

                    // This stays true unless the stored certificate can be reused or the user
                    // declines the import.
                    var canImportCertificate = true;
                    // The stored entry is looked up by Id. A fresh Id from GetLoginParameters
                    // finds nothing, so storedParameters is then null.
                    var storedParameters = this.commonSettings.LoginParameters.FirstOrDefault(lp => lp.Id == loginParameters.Id) as SparkProtocolLoginParameters;
                    // A stored certificate is considered only when its file still exists and its
                    // path lies inside the certificate store directory of the working folder.
                    if (storedParameters != null && File.Exists(storedParameters.CertificateFilename) &&
                        storedParameters.CertificateFilename.Contains(SparkProtocolLoginParameters.GetCertificateStoreDirectory(this.appConfiguration.WorkingFolder)))
                    {
                        // The stored copy is reused only when its file name contains the entry's
                        // Id and both files hold an equal certificate.
                        if (storedParameters.CertificateFilename.Contains(storedParameters.Id.ToString()) &&
                            AreEqualCertificates(storedParameters.CertificateFilename, loginParameters.CertificateFilename))
                        {
                            // the new cert is the same as previous one, avoid copy
                            canImportCertificate = false;
                            loginParameters.CertificateFilename = storedParameters.CertificateFilename;
                            // This is an asynchronous update of the bound property, which also
                            // triggers VerifyCertificate on the UI thread.
                            this.dispatcher.SafeAccessAsync(() => this.CertificateFilename = loginParameters.CertificateFilename);
                        }
                    }
                    if (canImportCertificate)
                    {
                        // question to user
                        var basename = Regex.Replace(loginParameters.CertificateFilename,
                            "_[{(]?[0-9A-F]{8}[-]?([0-9A-F]{4}[-]?){3}[0-9A-F]{12}[)}]?", "",
                            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

                        var certificateNameToSave = SparkProtocolLoginParameters.CreateCertificateStoreFilename(this.appConfiguration.WorkingFolder, basename, loginParameters.Id);

                        // The synchronous SafeAccess blocks the task until the user answers,
                        // because Result is read right after Dispatch returns.
                        this.dispatcher.SafeAccess(() =>
                        {
                            var showCertificateQuestion = new ShowMetroMessageBoxInsideWindow(Strings.ImportCertificateQuestion, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question, 0);
                            this.broker.Dispatch(this, showCertificateQuestion);
                            canImportCertificate = (showCertificateQuestion.Result == MessageBoxResult.Yes);
                        });
                        if (canImportCertificate)
                        {
                            // The same store conditions as above are checked again. A failure to
                            // delete the old file is ignored, and the copy below still goes ahead.
                            if (storedParameters != null && File.Exists(storedParameters.CertificateFilename) &&
                                storedParameters.CertificateFilename.Contains(SparkProtocolLoginParameters.GetCertificateStoreDirectory(this.appConfiguration.WorkingFolder)))
                            {
                                if (storedParameters.CertificateFilename.Contains(storedParameters.Id.ToString()))
                                {
                                    // the new cert is NOT the same as previous one, remove the old and put the new
                                    try
                                    {
                                        File.Delete(storedParameters.CertificateFilename);
                                    }
                                    catch (System.Exception)
                                    {
                                        // nothing to handle here
                                    }
                                }
                            }

                            try
                            {
                                // The store directory is created on first use.
                                var certificateDirName = System.IO.Path.GetDirectoryName(certificateNameToSave);
                                if (!System.IO.Directory.Exists(certificateDirName))
                                {
                                    System.IO.Directory.CreateDirectory(certificateDirName);
                                }

                                // The copy overwrites an existing file of the same name. If any
                                // step fails, loginParameters keeps pointing at the file the user
                                // selected.
                                File.Copy(loginParameters.CertificateFilename, certificateNameToSave, true);

                                loginParameters.CertificateFilename = certificateNameToSave;
                                this.dispatcher.SafeAccessAsync(() => this.CertificateFilename = certificateNameToSave);
                            }
                            catch (System.Exception)
                            {
                                // maintain the selected one
                            }
                        }
                    }

                    // The entry is replaced only when it is new or when one of the listed fields
                    // differs. The address is compared without regard to case, and the other
                    // fields are compared exactly; AuthenticationType and ProductName are not
                    // compared.
                    if (storedParameters == null ||
                        storedParameters.Address.ToLowerInvariant() != loginParameters.Address.ToLowerInvariant() ||
                        storedParameters.Port != loginParameters.Port ||
                        storedParameters.Username != loginParameters.Username ||
                        storedParameters.CertificateFilename != loginParameters.CertificateFilename ||
                        storedParameters.ConfigurationPath != loginParameters.ConfigurationPath ||
                        storedParameters.Name != loginParameters.Name ||
                        storedParameters.Description != loginParameters.Description)
                    {
                        try
                        {
                            // Remembered here so that a later GetLoginParameters reuses this Id
                            // and ConfigurationPath.
                            this.loginParameters = loginParameters;

                            // Removing by Id before adding keeps at most one entry per Id in the
                            // list.
                            this.commonSettings.LoginParameters.RemoveAll(lp => (lp.Id == loginParameters.Id));
                            this.commonSettings.LoginParameters.Add(loginParameters);
                        }
                        catch (System.Exception)
                        {
                            // nothing to handle here
                        }
                    }

                    try
                    {
                        // The settings are saved on every attempt that produced parameters, even
                        // when nothing changed. A save failure does not stop the login.
                        this.commonSettings.Save();
                    }
                    catch (System.Exception)
                    {
                        // nothing to handle here
                    }
                }

                try
                {
                    // TryParse leaves 0 when the text is not a valid port, but validation has
                    // already required a value from 1 to 65535.
                    ushort port = 0;
                    ushort.TryParse(this.Port, out port);

                    // Login reads the form properties directly, including the password, which
                    // GetLoginParameters never copies into the stored parameters.
                    var session = this.membershipFactory.Create().Login(this.Address,
                        port,
                        this.Username,
                        this.Password,
                        this.CertificateFilename,
                        this.LoginType
                        );

                    // The order is: announce the new session, raise the success event, then clear
                    // the password field.
                    this.broker.Broadcast(this, new UserLoggedIn(session));

                    this.FireOnLoginSuccessfullyCompleted();

                    this.CleanPassword();
                }
                catch (ClientSdkMembershipException ex)
                {
                    errorMsg = ex.Message;

                    error = true;
                    // Wrong-address and wrong-host failures move the focus to the address field.
                    // Any other membership failure moves it to the user name.
                    if (ex.Reason == ClientSdkLoginFailedReason.WrongAddress || ex.Reason == ClientSdkLoginFailedReason.WrongHost)
                    {
                        moveFocusTo = () => this.Address;
                        is_username_selected = false;
                        is_ipaddress_selected = true;
                    }
                    else
                    {
                        moveFocusTo = () => this.Username;
                        is_username_selected = true;
                        is_ipaddress_selected = false;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any other exception produces a generic message that includes its text, and
                    // the focus is left unchanged.
                    errorMsg = string.Format(Strings.UserLoginFailedDetails, ex.Message);

                    error = true;
                }
                finally
                {
                    if (error)
                    {
                        // MessageBoxImage.Hand shows the error icon.
                        var ev = new ShowMetroMessageBoxInsideWindow(errorMsg, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Hand, 0);

                        // The box is dispatched synchronously, so it is shown before OnLoginFailed
                        // is raised.
                        this.dispatcher.SafeAccess(() => this.broker.Dispatch(this, ev));

                        this.FireOnLoginFailed();

                        this.dispatcher.SafeAccessAsync(() =>
                                                        {
                                                            if (moveFocusTo != null)
                                                            {
                                                                // The selection flag is true only while MoveFocusTo
                                                                // runs, so the matching field can select its text as
                                                                // it receives the focus.
                                                                this.IsUsernameSelected = is_username_selected;
                                                                this.IsIpAddressSelected = is_ipaddress_selected;
                                                                this.MoveFocusTo(moveFocusTo);
                                                                // double set back to false
                                                                this.IsUsernameSelected = false;
                                                                this.IsIpAddressSelected = false;
                                                            }
                                                        });
                    }
                }
            });
        }

        /// <summary>
        /// Returns null when the address matches none of the three patterns or the port text is not
        /// a ushort. A port of "0" passes this check, because only validation rejects it.
        /// </summary>
        public override LoginParameters GetLoginParameters()
        {
            if (!Address.MatchIpAddress().Success && !Address.MatchFullyQualifiedDomainName().Success && !Address.MatchHostname().Success)
            {
                return null;
            }
            ushort port;
            if (!ushort.TryParse(Port, out port))
            {
                return null;
            }

            // A new Guid and the path WorkingFolder\ProductName are the defaults. Parameters
            // loaded by Initialize supply their own Id and ConfigurationPath, so the settings
            // entry is replaced rather than duplicated.
            var id = Guid.NewGuid();
            var name = System.IO.Path.Combine(this.appConfiguration.WorkingFolder, ProductName);
            if (this.loginParameters != null)
            {
                id = this.loginParameters.Id;
                name = this.loginParameters.ConfigurationPath;
            }

            var lp = this.loginParametersResolver.GetLoginParameters<SparkProtocolLoginParameters>();
            lp.Id = id;
            lp.ProductName = this.ProductName;
            lp.Username = Username;
            lp.Address = Address;
            lp.AuthenticationType = SelectedAuthentication.ToString();
            lp.Port = port;
            lp.CertificateFilename = this.CertificateFilename;
            lp.ConfigurationPath = name;
            // Name is the product name. Description combines the product name with the machine
            // name, for example "Viewer on PC01".
            lp.Name = ProductName;
            lp.Description = string.Format("{0} on {1}", ProductName, System.Environment.MachineName);

            return lp;
        }
        #endregion

        /// <summary>
        /// Opens the current file to fill CertificateName and IsCertificateValid. An empty or
        /// unreadable file ends in an empty name and false, whether through IsOpen or the catch.
        /// </summary>
        private void VerifyCertificate()
        {
            try
            {
                using (var certificate = new Certificate(this.CertificateFilename))
                {
                    if (certificate.IsOpen)
                    {
                        this.CertificateName = certificate.Name;
                        this.IsCertificateValid = true;
                    }
                    else
                    {
                        this.CertificateName = string.Empty;
                        this.IsCertificateValid = false;
                    }
                }
            }
            catch (System.Exception)
            {
                this.CertificateName = string.Empty;
                this.IsCertificateValid = false;
            }
        }

        /// <summary>Whether two certificate files hold the same certificate (009's Certificate compares two open certificates).</summary>
        private static bool AreEqualCertificates(string certificateFilename, string otherCertificateFilename)
        {
            // Returns false unless both files open and AreEqual reports a match. Both certificates
            // are disposed when the method returns.
            using (var certificate = new Certificate(certificateFilename))
            using (var otherCertificate = new Certificate(otherCertificateFilename))
            {
                return certificate.IsOpen && otherCertificate.IsOpen && certificate.AreEqual(otherCertificate);
            }
        }
    }
}
