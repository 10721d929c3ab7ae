/*
 * License resource exposing counters, a trial flag, expiration, serial, customer and issuer as
 * element values, plus a read-only collection of client entries. Numbers, booleans and dates are
 * kept as text and converted with the Sdk extension methods in both directions. Two boolean
 * statuses, expired and expiring, each raise their own event from FireOnStatusChanged.
 * CopyPropertiesFrom clones the element values but not the statuses or the client collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("license")]
    internal class License : Resource, ILicense
    {
        #region Public Constructors

        public License(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Entity copy and initialization methods

        /// <summary>
        /// Throws ArgumentException for null or a non-ILicense before the base copy runs. The
        /// setters used here are internal, so only assembly code can assign these values.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalLicense = originalEntity as ILicense;
            if (originalLicense == null)
            {
                throw new ArgumentException("Cannot initialize license from entity if the entity is not an ILicense.");
            }

            base.CopyPropertiesFrom(originalEntity);

            Total = originalLicense.Total;
            Used = originalLicense.Used;
            IsTrial = originalLicense.IsTrial;
            ExpirationDate = originalLicense.ExpirationDate;
            SerialNumber = originalLicense.SerialNumber;
            Customer = originalLicense.Customer;
            Issuer = originalLicense.Issuer;
        }

        #endregion

        #region ILicense Members

        /// <summary>
        /// Derived from Name rather than stored: every "_trial" substring is removed and the rest
        /// is parsed, so a name "X_trial" gives the same type as "X". The value TryParse writes is
        /// returned whether or not parsing succeeded.
        /// </summary>
        public LicenseTypes LicenseType
        {
            get
            {
                var licenseType = LicenseTypes.None;
                EnumExtensions.TryParse(Name.Replace("_trial", String.Empty), true, out licenseType);
                return licenseType;
            }
        }

        [ElementName("total")]
        public UInt64 Total
        {
            // Values travel as strings: the setter formats with ToSdkString and the getter parses
            // with ToSdkUInt64, with "0" as the default text.
            get { return GetElementValue(() => Total, "0").ToSdkUInt64(); }
            internal set { SetElementValue(() => Total, value.ToSdkString()); }
        }

        [ElementName("used")]
        public UInt64 Used
        {
            get { return GetElementValue(() => Used, "0").ToSdkUInt64(); }
            internal set { SetElementValue(() => Used, value.ToSdkString()); }
        }

        [ElementName("trial")]
        public Boolean IsTrial
        {
            get { return GetElementValue(() => IsTrial, "false").ToSdkBool(); }
            internal set { SetElementValue(() => IsTrial, value.ToSdkString()); }
        }

        [ElementName("expiration")]
        public DateTime ExpirationDate
        {
            // The default is DateTime.MinValue passed through the date-only formatter, and both
            // directions use the date-only conversions.
            get { return GetElementValue(() => ExpirationDate, DateTime.MinValue.ToSdkDateOnlyString()).ToSdkDateOnly(); }
            internal set { SetElementValue(() => ExpirationDate, value.ToSdkDateOnlyString()); }
        }

        [ElementName("released")]
        public IEnumerable<ILicenseClient> LicenseClients
        {
            // Wraps the "released" content as LicenseClient objects. It has no setter and is not
            // assigned by CopyPropertiesFrom.
            get { return GetComplexElementCollection<LicenseClient, ILicenseClient>(() => LicenseClients); }
        }

        [ElementName("serial")]
        public String SerialNumber
        {
            get { return GetElementValue<String>(() => SerialNumber, string.Empty); }
            internal set { SetElementValue(() => SerialNumber, value); }
        }

        [ElementName("customer")]
        public String Customer
        {
            get { return GetElementValue<String>(() => Customer, string.Empty); }
            internal set { SetElementValue(() => Customer, value); }
        }

        [ElementName("issuer")]
        public String Issuer
        {
            get { return GetElementValue<String>(() => Issuer, string.Empty); }
            internal set { SetElementValue(() => Issuer, value); }
        }

        #endregion

        #region Statuses values changes handling

        [ElementName("expired")]
        public Boolean IsExpired
        {
            get { return GetBooleanStatusValue(() => IsExpired, false); }
            set { SetBooleanStatusValue(() => IsExpired, value); }
        }

        [ElementName("expiring")]
        public Boolean IsExpiring
        {
            get { return GetBooleanStatusValue(() => IsExpiring, false); }
            set { SetBooleanStatusValue(() => IsExpiring, value); }
        }

        public event BooleanStatusEventHandler OnIsExpiredStatusChanged;

        public event BooleanStatusEventHandler OnIsExpiringStatusChanged;

        /// <summary>
        /// Uses else-if, so one call raises at most one of the two events. Base handling always
        /// runs afterwards.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsExpired))
            {
                OnIsExpiredStatusChanged.SafeInvoke(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsExpiring))
            {
                OnIsExpiringStatusChanged.SafeInvoke(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Resets only these two statuses and does not call the base implementation.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            IsExpired = false;
            IsExpiring = false;
        }

        #endregion
    }
}
