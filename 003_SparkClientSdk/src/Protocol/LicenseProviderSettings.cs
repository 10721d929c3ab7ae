/*
 * Holds the license provider's configuration as a "licenseprovidersettings" resource: a base path,
 * a licenses path, the provider kind and a port. Each property reads and writes a named element
 * through the resource helpers. It converts to and from the stored text and passes a fallback text
 * on every read.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("licenseprovidersettings")]
    internal class LicenseProviderSettings : Resource, ILicenseProviderSettings
    {
        public LicenseProviderSettings(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("path")]
        public string Path
        {
            get
            {
                return this.GetElementValue<string>(() => this.Path, @".\");
            }
            set
            {
                this.SetElementValue<string>(() => this.Path, value);
            }
        }

        [ElementName("licensespath")]
        public string LicensesPath
        {
            get
            {
                return this.GetElementValue<string>(() => this.LicensesPath, @".\licenses");
            }
            set
            {
                this.SetElementValue<string>(() => this.LicensesPath, value);
            }
        }

        [ElementName("provider")]
        public LicenseProviders Provider
        {
            get
            {
                // Provider and Port are stored as text. The getters convert with
                // ToSdkLicenseProvider or ToSdkUInt16 and the setters with ToSdkString, so values
                // round-trip through their string form.
                return this.GetElementValue<LicenseProviders>(() => this.Provider, String.Empty).ToSdkLicenseProvider();
            }
            set
            {
                this.SetElementValue<LicenseProviders>(() => this.Provider, value.ToSdkString());
            }
        }

        [ElementName("port")]
        public UInt16 Port
        {
            get
            {
                return this.GetElementValue<UInt16>(() => this.Port, "5153").ToSdkUInt16();
            }
            set
            {
                this.SetElementValue<UInt16>(() => this.Port, value.ToSdkString());
            }
        }
    }
}
