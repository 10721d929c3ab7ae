/*
 * Builds an about dialog from application metadata, the signed-in user and the licence monitor,
 * and exposes it all as bindable properties. The constructor sets the defaults, reads the version
 * and user data, derives the combined display strings, and then wires the change handlers. The
 * licence monitor event and the broker's logout subscription keep two values current while the
 * dialog is open. OnViewClosing undoes both subscriptions. The show methods do not open anything
 * themselves: they broadcast request messages for other code to handle.
 */
namespace Spark.UserControls.Presentation
{
    #region Using directives

    using Spark.Client.Sdk;
    using Spark.Membership;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Services;
    using Spark.Utils;
    using Spark.Utils.Services;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Media;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Windows.Presentation.ComponentModel;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;
    using Spark.DAL;

    #endregion

    /// <summary>
    /// This view-model can be used to display an about dialog.
    /// To ensure best experience please ensure that you set ont he AssemblyInformationalVersionAttribute
    /// and on the AssemblyFileVersionAttribute on your applications executable.
    /// </summary>
    public class AboutViewModel : AbstractViewModel, ICanBeValidated, IDataErrorInfo, IExpectViewClosingCallback
    {
        /// <summary>
        /// Created once from the factory and used only in the constructor to read the current
        /// session; a null result skips the user lookup.
        /// </summary>
        private readonly IMembership membership;
        /// <summary>
        /// Kept so that OnViewClosing can detach the same handler that the constructor attaches.
        /// </summary>
        private readonly ILicensesStatusMonitor licensesStatusMonitor;
        #region Constructors


        /// <summary>
        /// Constructor for AboutViewModel.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="membershipFactory">Components membership factoty.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">System touch supported monitor.</param>
        /// <param name="licensesStatusMonitor">Licenses status monitor.</param>
        /// <param name="clientSdkFactory">The SDK factory.</param>
        /// <param name="commonSettingsFactory">Settings factory.</param>
        public AboutViewModel(
            IMessageBroker broker, 
            IMembershipFactory membershipFactory, 
            ISmartDispatcher dispatcher, 
            ISystemTouchSupported systemTouchSupported,
            ILicensesStatusMonitor licensesStatusMonitor,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            membership = membershipFactory.Create();
            this.licensesStatusMonitor = licensesStatusMonitor;
            // Attached before any property exists, so a change from here on updates
            // AreLicensesInError; OnViewClosing must remove it or the monitor keeps this instance
            // reachable.
            this.licensesStatusMonitor.OnAreLicensesInWarningChanged += LicensesStatusMonitor_OnAreLicensesInWarningChanged;

            var appResources = System.Windows.Application.Current.Resources;

            // ProductName starts empty and nothing in this constructor assigns it, so the
            // description fallback on the next lines is also empty.
            SetInitialPropertyValue(() => this.ProductName, string.Empty);
            SetInitialPropertyValue(() => this.ProductVersion, ApplicationInfo.GetInformationalVersion("1.0.0.0"));
            SetInitialPropertyValue(() => this.ApplicationFileVersion, ApplicationInfo.GetFileVersion("1.0.0.0"));
            SetInitialPropertyValue(() => this.ProductDescription, ApplicationInfo.GetProductDescription(ProductName));
            SetInitialPropertyValue(() => this.CompanyName, ApplicationInfo.GetCompanyName("Spark"));
            SetInitialPropertyValue(() => this.Copyright, ApplicationInfo.GetCopyright("Copyright © " + CompanyName + " " + DateTime.Now.Year));
            SetInitialPropertyValue(() => this.IsCurrentUserNull, true);

            SetInitialPropertyValue(() => this.BootMode, string.Empty);
            SetInitialPropertyValue(() => this.Architecture,
                                    System.Environment.Is64BitOperatingSystem ? "64bit" : "32bit");

            SetInitialPropertyValue(() => this.ProductIcon, (StreamGeometry)appResources["SrkGeometrySparkClient"]);

            // A placeholder only; CalculateProductVersionShort below replaces it right away.
            SetInitialPropertyValue(() => this.ProductVersionShort, "1.0");
            SetInitialPropertyValue(() => this.BuildNumber, "0");
            SetInitialPropertyValue(() => this.LicensesInformationsVisible, false);
            // Seeded from the monitor's current state so the dialog is right before any change
            // event arrives.
            SetInitialPropertyValue(() => this.AreLicensesInError, this.licensesStatusMonitor.AreLicensesInWarning);

            CalculateProductVersionShort();

            // Each link of membership, session and user may be null; any missing link leaves
            // CurrentUser unset and IsCurrentUserNull true.
            if (membership != null)
            {
                var us = membership.GetCurrentUserSession();
                if (us != null)
                {
                    var me = us.User;
                    if (me != null)
                    {
                        SetInitialPropertyValue(() => this.CurrentUser, me.Name);
                        SetInitialPropertyValue(() => this.IsCurrentUserNull, false);
                    }
                }
            }

            // Dots in the account name become spaces, so "first.last" shows as "first last".
            this.LicenseOwner = System.Environment.UserName.Replace(".", " ");


            // These two combined strings are computed once here and are not recomputed when their
            // parts change later.
            this.ProductNameVersion = this.ProductName + " " + this.ProductVersion;
            this.ProductDescriptionCopyright = this.ProductDescription + "     " + this.Copyright;

            // Registered after the initial values, so it fires only on later changes and
            // re-announces IsCurrentUserNull along with the user.
            GetPropertyMetadata(() => CurrentUser).OnChanged(delegate
            {
                OnPropertyChanged(() => IsCurrentUserNull);
            });


            // Splits the product name on spaces into a lower-case first word and the rest; "Spark
            // Client Pro" gives "spark" and " client pro", each later word keeping a leading
            // space. A single word goes wholly to the left side. If anything throws, the company
            // name becomes the left side and the product name the right side.
            GetPropertyMetadata(() => this.ProductName).OnChanged(o =>
            {
                try
                {
                    String[] arr = this.ProductName.Split(' ');
                    if (arr.Count() > 1)
                    {
                        this.ProductNameLeftSide = arr[0].ToLower();
                        this.ProductNameRightSide = arr.Skip(1).Aggregate("", (total, next) =>
                        {
                            return total += " " + next.ToLower();
                        });
                    }
                    else
                    {
                        this.ProductNameLeftSide = this.ProductName.ToLower();
                        this.ProductNameRightSide = string.Empty;
                    }
                }
                catch (Exception)
                {
                    this.ProductNameLeftSide = this.CompanyName.ToLower();
                    this.ProductNameRightSide = " " + this.ProductName.ToLower();
                }
            });
            // Any change to LicensesInformationsVisible also raises a change notice for
            // CanShowLicensesInformations, which only mirrors it.
            GetPropertyMetadata(() => LicensesInformationsVisible).AddCascadeChangeNotifications(() => CanShowLicensesInformations);
            this.broker.Subscribe<UserLoggedOut>(this, InvocationModel.Default, (s, m) =>
                {
                    // The empty string also sets IsCurrentUserNull to true through the CurrentUser
                    // setter's callback.
                    CurrentUser = "";
                });
        }        

        #endregion

        #region Public Properties

        public string ProductNameLeftSide
        {
            get { return GetPropertyValue(() => this.ProductNameLeftSide); }
            set { SetPropertyValue(() => this.ProductNameLeftSide, value); }
        }

        public string ProductNameRightSide
        {
            get { return GetPropertyValue(() => this.ProductNameRightSide); }
            set { SetPropertyValue(() => this.ProductNameRightSide, value); }
        }

        public string BuildNumber
        {
            get { return GetPropertyValue(() => this.BuildNumber); }
            set { SetPropertyValue(() => this.BuildNumber, value); }
        }

        public string ApplicationFileVersion
        {
            get { return GetPropertyValue(() => this.ApplicationFileVersion); }
            set { SetPropertyValue(() => this.ApplicationFileVersion, value); }
        }

        public StreamGeometry ProductIcon
        {
            get { return GetPropertyValue(() => this.ProductIcon); }
            set { SetPropertyValue(() => this.ProductIcon, value); }
        }

        public string Architecture
        {
            get { return GetPropertyValue(() => this.Architecture); }
            set { SetPropertyValue(() => this.Architecture, value); }
        }

        public string BootMode
        {
            get { return GetPropertyValue(() => this.BootMode); }
            set { SetPropertyValue(() => this.BootMode, value); }
        }

        public bool IsCurrentUserNull
        {
            get { return GetPropertyValue(() => this.IsCurrentUserNull); }
            set { SetPropertyValue(() => this.IsCurrentUserNull, value); }
        }

        public string LicenseOwner
        {
            get { return GetPropertyValue(() => this.LicenseOwner); }
            set { SetPropertyValue(() => this.LicenseOwner, value); }
        }

        public string CurrentUser
        {
            get { return GetPropertyValue(() => this.CurrentUser); }
            set
            {
                SetPropertyValue(() => this.CurrentUser, value, delegate(PropertyValueChangedArgs<string> pvc)
                {
                    // Only an exact empty string counts as no user; a null value sets the flag to
                    // false.
                    IsCurrentUserNull = (value == string.Empty);
                });
            }
        }        
        public string ProductName
        {
            get { return GetPropertyValue(() => this.ProductName); }
            set { SetPropertyValue(() => this.ProductName, value); }
        }

        public string ProductVersion
        {
            get { return GetPropertyValue(() => this.ProductVersion); }
            set { SetPropertyValue(() => this.ProductVersion, value); }
        }

        public string ProductVersionShort
        {
            get { return GetPropertyValue(() => this.ProductVersionShort); }
            set { SetPropertyValue(() => this.ProductVersionShort, value); }
        }

        public string ProductNameVersion
        {
            get { return GetPropertyValue(() => this.ProductNameVersion); }
            set { SetPropertyValue(() => this.ProductNameVersion, value); }
        }

        public string ProductDescriptionCopyright
        {
            get { return GetPropertyValue(() => this.ProductDescriptionCopyright); }
            set { SetPropertyValue(() => this.ProductDescriptionCopyright, value); }
        }

        public string ProductDescription
        {
            get { return GetPropertyValue(() => this.ProductDescription); }
            set { SetPropertyValue(() => this.ProductDescription, value); }
        }

        public string CompanyName
        {
            get { return GetPropertyValue(() => this.CompanyName); }
            set { SetPropertyValue(() => this.CompanyName, value); }
        }

        public string Copyright
        {
            get { return GetPropertyValue(() => this.Copyright); }
            set { SetPropertyValue(() => this.Copyright, value); }
        }

        /// <summary>
        /// Indicate if the licenses informations must be visible.
        /// </summary>
        public Boolean LicensesInformationsVisible
        {
            get { return GetPropertyValue(() => this.LicensesInformationsVisible); }
            set { SetPropertyValue(() => this.LicensesInformationsVisible, value); }
        }

        /// <summary>
        /// Indicate if some licenses are in error.
        /// </summary>
        public Boolean AreLicensesInError
        {
            get { return GetPropertyValue(() => this.AreLicensesInError); }
            // Private, because it is written only from the monitor seed in the constructor and
            // from the monitor event handler.
            private set { SetPropertyValue(()=> this.AreLicensesInError, value); }
        }

        #endregion



        #region Private Methods

        /// <summary>
        /// With the information version we can also determine the short version.
        /// </summary>
        private void CalculateProductVersionShort()
        {
            // Keeps the first space-separated token of the informational version, so "2.3.1 beta"
            // becomes "2.3.1". On any exception it falls back to the full ProductVersion.
            try
            {
                String[] version;
                version = ApplicationInfo.GetInformationalVersion("1.0.0.0").Split(' ');

                SetInitialPropertyValue(() => this.ProductVersionShort, version[0]);
            }
            catch (Exception)
            {
                SetInitialPropertyValue(() => this.ProductVersionShort, this.ProductVersion);
            }

        }

        #endregion

        #region public Methods
        /// <summary>
        /// Is set when the user should be allowed tox visit the copyright details.
        /// </summary>
        public bool CanShowCopyright
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sends the notification to either open up the persistent view of the Copyright and Software License.
        /// </summary>
        public void ShowCopyright()
        {
            // Only broadcasts the request; whichever subscriber handles ShowCopyrightRequested
            // opens the view.
            broker.Broadcast(this, new ShowCopyrightRequested());
        }


        /// <summary>
        /// Casts the command parameter to a string and starts a process with it. A value that is
        /// not a string reaches ProcessStartInfo as null.
        /// </summary>
        public void OpenUrl(object parameter)
        {
            var psi = new ProcessStartInfo(parameter as string);
            Process.Start(psi);
        }

        /// <summary>
        /// Indicate if the licenses informations button can be displayed
        /// </summary>
        public Boolean CanShowLicensesInformations
        {
            get
            {
                return LicensesInformationsVisible;
            }
        }
        /// <summary>
        /// Sends the notification to show the licenses informations dialog.
        /// </summary>
        public void ShowLicensesInformations()
        {
            // Like ShowCopyright, it leaves the opening of the dialog to whatever handles the
            // message.
            broker.Broadcast(this, new ShowLicensesInformationsRequested());
        }
        #endregion


        #region Events

        /// <summary>
        /// OnAreLicensesInWarningChanged event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LicensesStatusMonitor_OnAreLicensesInWarningChanged(object sender, EventArgs e)
        {
            // The monitor may raise the event on any thread, so the bound property is written
            // through the dispatcher and not directly in the handler.
            dispatcher.SafeAccessAsync(() =>
            {
                AreLicensesInError = licensesStatusMonitor.AreLicensesInWarning;
            });
        }
        #endregion

        #region IExpectViewClosingCallback Members

        public void OnViewClosing(CancelEventArgs e)
        {
            // Mirrors the constructor: it drops the monitor handler and every broker subscription
            // of this instance, including the logout one.
            this.licensesStatusMonitor.OnAreLicensesInWarningChanged -= LicensesStatusMonitor_OnAreLicensesInWarningChanged;
            this.broker.Unsubscribe(this);
        }

        #endregion

        #region ICanBeValidated Members

        /// <summary>
        /// These explicit members only forward to the base class, so the interface gives the same
        /// validation as AbstractViewModel.
        /// </summary>
        bool ICanBeValidated.Validate()
        {
            return base.Validate();
        }

        bool ICanBeValidated.Validate(ValidationBehavior behavior)
        {
            return base.Validate(behavior);
        }

        event EventHandler ICanBeValidated.Validated
        {
            add
            {
                base.Validated += value;
            }
            remove
            {
                base.Validated -= value;
            }
        }

        #endregion
    }

}
