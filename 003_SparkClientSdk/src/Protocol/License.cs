/*
 * Represents a license resource: usage counts, trial and expiry data, the clients it was released
 * to, and two boolean statuses surfaced as events. Plain values come from GetElementValue with a
 * fallback string parsed by SDK extensions. The statuses come from GetBooleanStatusValue.
 * FireOnStatusChanged routes status notifications by name to OnIsExpiredStatusChanged or
 * OnIsExpiringStatusChanged, then hands them to the base class.
 */
using System.Linq.Expressions;
using System.Collections.Generic;
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("license")]
    class License : Resource, ILicense
    {
        public License(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {

        }

        #region Element Values

        /// <summary>
        /// Derived from the resource Name rather than from an element. Every _trial substring is
        /// removed and the rest is parsed with the ignore-case flag set, into a variable
        /// initialised to None. For example, a name of abc_trial is parsed as abc.
        /// </summary>
        public LicenseTypes LicenseType { get { var type = LicenseTypes.None; EnumExtensions.TryParse(Name.Replace("_trial", string.Empty), true, out type); return type; } }

        [ElementName("total")]
        public ulong Total { get { return GetElementValue<UInt64>(() => Total, "0").ToSdkUInt64(); } }

        [ElementName("used")]
        public ulong Used { get { return GetElementValue<UInt64>(() => Used, "0").ToSdkUInt64(); } }

        [ElementName("trial")]
        public bool IsTrial { get { return GetElementValue<Boolean>(() => IsTrial, "false").ToSdkBool(); } }

        [ElementName("expiration")]
        public DateTime ExpirationDate { get { return GetElementValue<DateTime>(() => ExpirationDate, DateTime.MinValue.ToSdkDateOnlyString()).ToSdkDateOnly(); } }

        [ElementName("serial")]
        public string SerialNumber { get { return GetElementValue<String>(() => SerialNumber, string.Empty); } }

        [ElementName("customer")]
        public string Customer { get { return GetElementValue<String>(() => Customer, string.Empty); } }

        [ElementName("issuer")]
        public string Issuer { get { return GetElementValue<String>(() => Issuer, string.Empty); } }

        [ElementName("released")]
        public IEnumerable<ILicenseClient> LicenseClients
        {
            get
            {
                // Builds a new list on each access, with one LicenseClient per child of the
                // released element, each constructed from this license and that child. An absent
                // element yields an empty list.
                var results = new List<LicenseClient>();
                var element = GetElement(() => LicenseClients);
                if (element != null)
                {
                    element.Elements.ForEach(elem => results.Add(new LicenseClient(this, elem)));
                }
                return results;
            }
        }

        [ElementName("expired")]
        public bool IsExpired { get { return GetBooleanStatusValue<bool>(() => IsExpired, false); } }

        [ElementName("expiring")]
        public bool IsExpiring { get { return GetBooleanStatusValue<bool>(() => IsExpiring, false); } }

        #endregion //Element Values

        #region Public Events Firing Methods

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // The branches are exclusive, so one status change raises at most one of the two
            // events; the base call below runs either way.
            if (e.Status.IsNamed(() => IsExpired))
            {
                if (OnIsExpiredStatusChanged != null) OnIsExpiredStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsExpiring))
            {
                if (OnIsExpiringStatusChanged != null) OnIsExpiringStatusChanged(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        public event BooleanStatusEventHandler OnIsExpiredStatusChanged;
        public event BooleanStatusEventHandler OnIsExpiringStatusChanged;

        #endregion //Public Events Firing Methods

    }
}
