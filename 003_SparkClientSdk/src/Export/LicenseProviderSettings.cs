/*
 * Settings resource for the license provider: two folder paths, the provider kind and a port, each
 * stored as an element value with a default. Unlike License, every property here has a public
 * setter. CopyPropertiesFrom clones all four from another ILicenseProviderSettings.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("licenseprovidersettings")]
    internal class LicenseProviderSettings : Resource, ILicenseProviderSettings
    {
        #region Public Constructors

        public LicenseProviderSettings(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Entity copy and initialization methods

        /// <summary>
        /// Throws for null or a non-ILicenseProviderSettings argument before the base copy, so this
        /// method changes nothing in that case.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalLicenseProviderSeting = originalEntity as ILicenseProviderSettings;
            if (originalLicenseProviderSeting == null)
            {
                throw new ArgumentException("Cannot initialize license provider settings from entity if the entity is not an ILicenseProviderSettings.");
            }

            base.CopyPropertiesFrom(originalEntity);

            Path = originalLicenseProviderSeting.Path;
            LicensesPath = originalLicenseProviderSeting.LicensesPath;
            Provider = originalLicenseProviderSeting.Provider;
            Port = originalLicenseProviderSeting.Port;
        }

        #endregion

        #region ILicenseProviderSettings Members

        [ElementName("path")]
        public String Path
        {
            // Both path defaults are relative paths with backslash separators: the current folder
            // and a licenses subfolder of it.
            get { return GetElementValue(() => Path, ".\\"); }
            set { SetElementValue(() => Path, value); }
        }

        [ElementName("licensespath")]
        public String LicensesPath
        {
            get { return GetElementValue(() => LicensesPath, ".\\licenses"); }
            set { SetElementValue(() => LicensesPath, value); }
        }

        [ElementName("provider")]
        public LicenseProviders Provider
        {
            get { return GetElementValue(() => Provider, string.Empty).ToSdkLicenseProvider(); }
            set { SetElementValue(() => Provider, value.ToSdkString()); }
        }

        [ElementName("port")]
        public UInt16 Port
        {
            // Port is kept as text. The default "5153" parses to that port, and values are limited
            // to the UInt16 range 0 to 65535.
            get { return GetElementValue(() => Port, "5153").ToSdkUInt16(); }
            set { SetElementValue(() => Port, value.ToSdkString()); }
        }

        #endregion
    }
}
