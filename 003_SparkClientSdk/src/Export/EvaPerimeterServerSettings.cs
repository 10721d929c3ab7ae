/*
 * Exposes the Eva Perimeter server settings resource: server version and authentication flag as
 * element values read with defaults, the license as a nested complex element, and two license
 * statuses held as status values. CopyPropertiesFrom fills this instance from another settings
 * entity after the base resource properties are copied. Status changes arrive through
 * FireOnStatusChanged, which raises the matching typed event and then always passes the change on
 * to the base class. SetInitialStatusesValues seeds both statuses.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// Describes the EvaPerimeterServerSettings resource.
    /// </summary>
    [ResourceType("evaperimeterserversettings")]
    internal class EvaPerimeterServerSettings : Resource, IEvaPerimeterServerSettings
    {
        private const string LICENSE_FILENAME = "license.lic";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaPerimeterServerSettings"/> class.
        /// </summary>
        /// <param name="resourcesFactory">The resources factory.</param>
        public EvaPerimeterServerSettings(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion // Constructor
        #region Methods

        ///<inheritdoc />
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            // A null entity also fails this cast, so it is rejected by the same check.
            var originalResource = originalEntity as IEvaPerimeterServerSettings;
            if (originalResource == null)
            {
                // Thrown before any copying, so a mismatched entity leaves this instance
                // unchanged.
                throw new ArgumentException("Cannot initialize evaperimeterserversettings from entity if the entity is not an IEvaPerimeterServerSettings.");
            }

            // Shared resource properties are copied first, then the settings-specific values
            // below.
            base.CopyPropertiesFrom(originalEntity);

            Version = originalResource.Version;
            // License has no setter, so the license values are copied field by field into this
            // instance's own complex element.
            License.IsTrial = originalResource.License.IsTrial;
            License.ExpirationDate = originalResource.License.ExpirationDate;
            License.ExpirationWarningDaysThreashold = originalResource.License.ExpirationWarningDaysThreashold;
            License.TotalChannels = originalResource.License.TotalChannels;
            License.UsedChannels = originalResource.License.UsedChannels;
            AuthenticationEnabled = originalResource.AuthenticationEnabled;
        }

        #endregion // Methods

        #region Properties

        ///<inheritdoc />
        [ElementName("serverversion")]
        public string Version
        {
            // Reads as an empty string when the server has not sent a version element.
            get { return GetElementValue(() => Version, string.Empty); }
            set { SetElementValue(() => Version, value); }
        }

        ///<inheritdoc />
        [ElementName("evaperimeterlicense")]
        public EvaPerimeterServerLicense License
        {
            // Read-only: callers change the license through the returned element's setters, never
            // by replacing it.
            get { return GetComplexElement(() => License); }
        }

        ///<inheritdoc />
        IEvaPerimeterServerLicense IEvaPerimeterServerSettings.License
        {
            // Explicit interface member that hands back the concrete license, so interface callers
            // and internal code see the same element.
            get { return License; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the authentication is on or off for whole system.
        /// </summary>
        /// <value>Encoded authentication state as a boolean.
        /// </value>
        [ElementName("enableauthentication")]
        public bool AuthenticationEnabled
        {
            // A missing element falls back to "true", so authentication counts as enabled unless
            // the server says otherwise.
            get { return GetElementValue(() => AuthenticationEnabled, true.ToSdkString()).ToSdkBool(); }
            set { SetElementValue(() => AuthenticationEnabled, value.ToSdkString()); }
        }

        /// <summary>
        /// Indicates whether the license will expire.
        /// </summary>
        /// <value>true if the license is about to expire.</value>
        [ElementName("expirationwarning")]
        public bool IsLicenseAboutToExpire
        {
            // Held as a status rather than an element, so changes are announced through
            // OnLicenseAboutToExpireStatusChanged; this is separate from the license's element of
            // the same name.
            get { return GetBooleanStatusValue(() => IsLicenseAboutToExpire, false); }
            set { SetBooleanStatusValue(() => IsLicenseAboutToExpire, value); }
        }

        /// <summary>
        /// License status.
        /// </summary>
        /// <value>The Eva Perimeter license status.</value>
        [ElementName("licensestatus")]
        public EvaPerimeterLicenseStatus LicenseStatus
        {
            // Reads Unknown until a status value exists; SetInitialStatusesValues replaces that
            // with Available.
            get { return GetEnumStatusValue(() => LicenseStatus, EvaPerimeterLicenseStatus.Unknown); }
            set { SetEnumStatusValue(() => LicenseStatus, value); }
        }

        #endregion // Properties

        #region Events

        ///<inheritdoc />
        public event BooleanStatusEventHandler OnLicenseAboutToExpireStatusChanged;

        ///<inheritdoc />
        public event EnumStatusEventHandler<EvaPerimeterLicenseStatus> OnLicenseStatusChanged;

        ///<inheritdoc />
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Status names are matched against these properties; a status matching neither only
            // reaches the base handler.
            if (e.Status.IsNamed(() => IsLicenseAboutToExpire))
            {
                // Events with no subscribers are skipped, so a status change never fails for lack
                // of listeners.
                if (OnLicenseAboutToExpireStatusChanged != null)
                {
                    OnLicenseAboutToExpireStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => LicenseStatus))
            {
                if (OnLicenseStatusChanged != null)
                {
                    OnLicenseStatusChanged(this, e.ToEnumStatusEventArgs<EvaPerimeterLicenseStatus>());
                }
            }
            // Runs after either typed event, or when neither matched, so base-level status
            // handling always takes place.
            base.FireOnStatusChanged(e);
        }

        #endregion // Events

        #region Overrides

        ///<inheritdoc />
        internal override void SetInitialStatusesValues()
        {
            // Starts with the license not about to expire and available, until the server reports
            // otherwise.
            this.IsLicenseAboutToExpire = false;
            this.LicenseStatus = EvaPerimeterLicenseStatus.Available;
        }

        #endregion // Overrides
    }
}
