// Stand-in for the native plug-in manager: reads the plug-ins and the devices they find from PluginManagerNative.config.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Spark.Interop.PluginManager.Wrapper
{
    internal class ConfiguredDevice
    {
        public string Protocol;
        public string VendorName, ModelName, ModelNumber, FriendlyName, PresentationUrl, SerialNumber;
        public string[] IPAddresses;
        public byte[] MACAddress;
        public KeyValuePair<string, string>[] AdditionalInfo;
    }

    internal static class PluginManagerConfiguration
    {
        public const string FileName = "PluginManagerNative.config.xml";

        /// <summary>
        /// Protocols of the configured plug-ins, in file order, and the devices each one finds.
        /// A missing file means no plug-ins.
        /// </summary>
        public static void Load(out string[] protocols, out ConfiguredDevice[] devices)
        {
            // CodeBase rather than Location: beside the DLL as installed, also when the runtime loads a shadow copy.
            var dll = new Uri(typeof(PluginManagerConfiguration).Assembly.CodeBase).LocalPath;
            var path = Path.Combine(Path.GetDirectoryName(dll), FileName);
            if (!File.Exists(path))
            {
                protocols = new string[0];
                devices = new ConfiguredDevice[0];
                return;
            }

            var plugins = XDocument.Load(path).Root.Elements("plugin").ToArray();
            protocols = plugins.Select(p => (string)p.Attribute("protocol")).ToArray();
            devices = plugins.SelectMany(p => p.Elements("device").Select(d => new ConfiguredDevice
            {
                Protocol = (string)p.Attribute("protocol"),
                VendorName = (string)d.Attribute("vendorName") ?? "",
                ModelName = (string)d.Attribute("modelName") ?? "",
                ModelNumber = (string)d.Attribute("modelNumber") ?? "",
                FriendlyName = (string)d.Attribute("friendlyName") ?? "",
                PresentationUrl = (string)d.Attribute("presentationUrl") ?? "",
                SerialNumber = (string)d.Attribute("serialNumber") ?? "",
                IPAddresses = d.Elements("ipAddress").Select(a => a.Value.Trim()).ToArray(),
                MACAddress = ((string)d.Attribute("macAddress") ?? "00-00-00-00-00-00").Split('-', ':').Select(b => System.Convert.ToByte(b, 16)).ToArray(),
                AdditionalInfo = d.Elements("info").Select(i => new KeyValuePair<string, string>((string)i.Attribute("key"), (string)i.Attribute("value"))).ToArray(),
            })).ToArray();
        }
    }
}
