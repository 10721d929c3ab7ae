/*
 * Represents the server settings resource: it reads the version, the authentication flag and a
 * nested license element, and turns status-change notifications into typed events. The two status
 * properties are read through status-value helpers rather than plain element values.
 * FireOnStatusChanged matches each incoming status name against those two properties to choose an
 * event, then passes the notification on to the base resource.
 */
using System;
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("evaperimeterserversettings")]
    class EvaPerimeterServerSettings : Resource, IEvaPerimeterServerSettings
    {
        public event BooleanStatusEventHandler OnLicenseAboutToExpireStatusChanged;
        public event EnumStatusEventHandler<EvaPerimeterLicenseStatus> OnLicenseStatusChanged;

        public EvaPerimeterServerSettings(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {

        }

        #region Element Values

        [ElementName("serverversion")]
        public string Version { get { return GetElementValue<String>(() => Version, string.Empty); } }

        /// <summary>
        /// Returns the nested element wrapped as EvaPerimeterServerLicense. The explicit interface
        /// property below exposes the same object through IEvaPerimeterServerSettings.
        /// </summary>
        [ElementName("evaperimeterlicense")]
        public EvaPerimeterServerLicense License { get { return GetComplexElement<EvaPerimeterServerLicense>(() => License); } }
        IEvaPerimeterServerLicense IEvaPerimeterServerSettings.License { get { return License; } }

        [ElementName("enableauthentication")]
        public bool AuthenticationEnabled { get { return GetElementValue<Boolean>(() => AuthenticationEnabled, true.ToSdkString()).ToSdkBool(); } }

        [ElementName("expirationwarning")]
        public bool IsLicenseAboutToExpire { get { return GetBooleanStatusValue<Boolean>(() => IsLicenseAboutToExpire, false); } }

        [ElementName("licensestatus")]
        public EvaPerimeterLicenseStatus LicenseStatus { get { return GetEnumStatusValue<EvaPerimeterLicenseStatus>(() => LicenseStatus, EvaPerimeterLicenseStatus.Unknown); } }
        #endregion //Element Values

        #region Public Events Firing Methods

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // The branches are exclusive, so at most one of the two events fires per call. The
            // null checks skip raising an event when nothing has subscribed.
            if (e.Status.IsNamed(() => IsLicenseAboutToExpire))
            {
                if (OnLicenseAboutToExpireStatusChanged != null) OnLicenseAboutToExpireStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => LicenseStatus))
            {
                if (OnLicenseStatusChanged != null) OnLicenseStatusChanged(this, e.ToEnumStatusEventArgs<EvaPerimeterLicenseStatus>());
            }

            // This runs for every status, matched or not, so base-class handling is never skipped.
            base.FireOnStatusChanged(e);
        }

        #endregion //Public Events Firing Methods

    }
}
