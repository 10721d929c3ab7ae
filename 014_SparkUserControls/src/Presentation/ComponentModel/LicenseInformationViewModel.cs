/*
 * Holds the license details of a connected node for display and reduces five boolean flags to one
 * LicenseStatus value plus a localized message for it. All values sit in the AbstractViewModel
 * property store and have protected setters, so only subclasses fill them in. LicenseStatus and
 * LicenseStatusString are computed on each read and have no stored value to notify from. A
 * property observer on their inputs therefore raises change notifications for both whenever one of
 * those flags changes.
 */
using System;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils.Services;
using Topics.Radical.Observers;
using Spark.Utils;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class LicenseInformationViewModel : AbstractViewModel
    {
        #region Private members

        /// <summary>
        /// Records that Dispose has run once; it is checked only inside Dispose.
        /// </summary>
        private bool disposed;

        #endregion

        #region Public interface

        /// <summary>
        /// Seeds every stored property before wiring the observer, so the first status read, with
        /// IsConnected false, yields NodeDisconnected.
        /// </summary>
        public LicenseInformationViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;

            SetInitialPropertyValue(() => LicenseName, string.Empty);
            SetInitialPropertyValue(() => NodeAddress, string.Empty);
            SetInitialPropertyValue(() => PermanentChannels, (uint)0);
            SetInitialPropertyValue(() => TrialChannels, (uint)0);
            SetInitialPropertyValue(() => IsTrialAvailable, false);
            // Starts at DateTime.MaxValue rather than a real date; the status logic never reads
            // ExpirationDate, only IsExpired and IsExpiring.
            SetInitialPropertyValue(() => ExpirationDate, DateTime.MaxValue);
            SetInitialPropertyValue(() => IsExpired, false);
            SetInitialPropertyValue(() => IsExpiring, false);
            SetInitialPropertyValue(() => IsLicensed, false);
            SetInitialPropertyValue(() => IsConnected, false);
            SetInitialPropertyValue(() => IsLicenseServiceAvailable, false);

            // When license status-affecting properties change, update our LicenseStatus property
            PropertyObserver.For(this)
                .Observe(vm => vm.IsConnected)
                .Observe(vm => vm.IsLicenseServiceAvailable)
                .Observe(vm => vm.IsLicensed)
                .Observe(vm => vm.IsExpired)
                .Observe(vm => vm.IsExpiring)
                .Changed += (s, e) => 
                {
                    // The five observed flags are exactly the ones LicenseStatus reads, so changes
                    // to ExpirationDate, the channel counts and the other values raise no status
                    // notification. Both names are raised because LicenseStatusString is derived
                    // from LicenseStatus.
                    OnPropertyChanged(() => LicenseStatus);
                    OnPropertyChanged(() => LicenseStatusString);
                };
        }

        public string LicenseName
        {
            get { return GetPropertyValue(() => LicenseName); }
            // Protected, like every setter in this class: outside code can only read license data,
            // and subclasses supply it.
            protected set { SetPropertyValue(() => LicenseName, value); }
        }

        /// <summary>
        /// Returns the current license status, according to all known license-state-affecting properties
        /// </summary>
        public LicenseStatus LicenseStatus
        {
            // Checks run in a fixed priority: connection, then license, then license service, then
            // expiry. Example: connected, licensed, service unavailable and expired returns
            // LicenseServiceUnavailable, because the service check comes before the expiry check.
            get 
            {
                // Local determination to check if we're licensed
                if (IsConnected == false)
                    return Presentation.ComponentModel.LicenseStatus.NodeDisconnected;

                // Now, if we're connected we check if we're actually licensed...
                if (IsLicensed == false)
                    return LicenseStatus.NotLicensed;

                // ...and if our LS is available, to perform remote check
                if (IsLicenseServiceAvailable == false)
                    return LicenseStatus.LicenseServiceUnavailable;

                if (IsLicensed == true)
                {
                    // Expired is tested before Expiring, so if both flags are true the status is
                    // Expired.
                    if (IsExpired == true)
                        return LicenseStatus.Expired;

                    if (IsExpiring == true)
                        return LicenseStatus.Expiring;

                    return LicenseStatus.Licensed;
                }

                return LicenseStatus.NotLicensed;
            }
        }

        /// <summary>
        /// Returns a localized string for our current license status
        /// </summary>
        public string LicenseStatusString
        {
            get 
            {
                // Maps each status to a resource string from Strings, which carries the localized
                // text.
                switch (this.LicenseStatus)
                {
                    case LicenseStatus.NodeDisconnected:
                        return Strings.ServerDisconnected;
                    case LicenseStatus.NotLicensed:
                        return Strings.NotLicensed;
                    case LicenseStatus.Licensed:
                        return Strings.Licensed;
                    case LicenseStatus.Expiring:
                        return Strings.LicenseAboutToExpire;
                    case LicenseStatus.Expired:
                        return Strings.LicenseExpired;
                    case LicenseStatus.LicenseServiceUnavailable:
                        return Strings.LicenseServiceIsUnavailableCheckServicePort;
                }

                // Reached only for a LicenseStatus value without a case above, and falls back to
                // the not-licensed text.
                return Strings.NotLicensed;
            }
        }

        public string NodeAddress
        {
            get { return GetPropertyValue(() => NodeAddress); }
            protected set { SetPropertyValue(() => NodeAddress, value); }
        }

        /// <summary>
        /// PermanentChannels and TrialChannels start at 0 and have no effect on LicenseStatus.
        /// </summary>
        public uint PermanentChannels
        {
            get { return GetPropertyValue(() => PermanentChannels); }
            protected set { SetPropertyValue(() => PermanentChannels, value); }
        }

        public uint TrialChannels
        {
            get { return GetPropertyValue(() => TrialChannels); }
            protected set { SetPropertyValue(() => TrialChannels, value); }
        }

        public bool IsTrialAvailable
        {
            get { return GetPropertyValue(() => IsTrialAvailable); }
            protected set { SetPropertyValue(() => IsTrialAvailable, value); }
        }

        public DateTime ExpirationDate
        {
            get { return GetPropertyValue(() => ExpirationDate); }
            protected set { SetPropertyValue(() => ExpirationDate, value); }
        }

        public bool IsExpired
        {
            get { return GetPropertyValue(() => IsExpired); }
            protected set { SetPropertyValue(() => IsExpired, value); }
        }

        public bool IsExpiring
        {
            get { return GetPropertyValue(() => IsExpiring); }
            protected set { SetPropertyValue(() => IsExpiring, value); }
        }

        public bool IsLicensed
        {
            get { return GetPropertyValue(() => IsLicensed); }
            protected set { SetPropertyValue(() => IsLicensed, value); }
        }

        public bool IsConnected
        {
            get { return GetPropertyValue(() => IsConnected); }
            protected set { SetPropertyValue(() => IsConnected, value); }
        }

        public bool IsLicenseServiceAvailable
        {
            get { return GetPropertyValue(() => IsLicenseServiceAvailable); }
            protected set { SetPropertyValue(() => IsLicenseServiceAvailable, value); }
        }

        #endregion

        // ViewModel override call for explicit cleanup
        protected override void Dispose(bool disposing)
        {
            // The flag only records the first call; base.Dispose is called on every call whatever
            // the flag holds.
            if (disposed == false)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
