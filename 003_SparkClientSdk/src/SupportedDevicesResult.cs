/*
 * Lists supported devices grouped by vendor. Each entry pairs a vendor string with its device
 * names, and the result holds the entries alongside the base sent and answered flags.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class SupportedDevicesResult : Result
    {
        public IEnumerable<SupportedDevicesEntry> SupportedDevices { get; private set; }

        public SupportedDevicesResult(bool commandSent, bool answerReceived, IEnumerable<SupportedDevicesEntry> supportedDevices)
                : base(commandSent, answerReceived)
        {
            this.SupportedDevices = supportedDevices;
        }

        public static SupportedDevicesResult FromAnswer(IEnumerable<SupportedDevicesEntry> protocolsEntries)
        {
            return new SupportedDevicesResult(true, true, protocolsEntries);
        }

        public static SupportedDevicesResult NoAnswer(bool commandSent)
        {
            // The list is empty rather than null when there is no answer.
            return new SupportedDevicesResult(commandSent, false, new List<SupportedDevicesEntry>());
        }
    }

    public class SupportedDevicesEntry
    {
        /// <summary>
        /// The devices sequence is stored as given, without copying, and both properties are
        /// read-only after construction.
        /// </summary>
        public SupportedDevicesEntry(string vendor, IEnumerable<string> devices)
        {
            this.Vendor = vendor;
            this.Devices = devices;
        }

        public string Vendor { get; }
        public IEnumerable<string> Devices { get; }
    }
}
