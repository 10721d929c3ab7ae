namespace Spark.Sdk.Cameras.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using Generic;
    using Streams.Archive;
    using Streams.ArchiveState;
    using Streams.RecordingControl;
    using Streams.RecordingSnapshot;
    using Sys.Info;
    using Sys.Maintenance;
    using Sys.Network;
    using Sys.Time;
    using VirtualPtz;
    using Version = Sys.Info.Version;

    /// <summary>
    /// Legacy CGI API v1 SDK implementation. Will only return real data available. Will throw exception if unable to retrieve something that must exist.
    /// </summary>
    public class LegacyV1Sdk : AbstractSdk
    {
        private const string CGI_SYSTEM = "cgi-bin/";
        private const string CGI_ADMIN = "admin/";
        private const string CGI_OPERATOR = "operator/";
        private const string CGI_VIEW = "view/";
        private const string CGI_PARAMETERS = "param";

        /// <summary>
        /// Instantiates an SDK object.
        /// </summary>
        public LegacyV1Sdk()
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        public LegacyV1Sdk(string host)
            : base(host)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address and port number.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="port">Port number of endpoint.</param>
        public LegacyV1Sdk(string host, int port)
            : base(host, port)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address and credentials.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="credentials">It describes user authentication information for the Internet resource that the request is associated with.</param>
        public LegacyV1Sdk(string host, ICredentials credentials)
            : base(host, credentials)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address, port number and credentials.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="port">Port number of endpoint.</param>
        /// <param name="credentials">It describes user authentication information for the Internet resource that the request is associated with.</param>
        public LegacyV1Sdk(string host, int port, ICredentials credentials)
            : base(host, port, credentials)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address and proxy object.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="proxy">Proxy settings.</param>
        public LegacyV1Sdk(string host, IWebProxy proxy)
            : base(host, proxy)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address, port number and proxy object.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="port">Port number of endpoint.</param>
        /// <param name="proxy">Proxy settings.</param>
        public LegacyV1Sdk(string host, int port, IWebProxy proxy)
            : base(host, port, proxy)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address, credentials object and proxy object.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="credentials">It describes user authentication information for the Internet resource that the request is associated with.</param>
        /// <param name="proxy">Proxy settings.</param>
        public LegacyV1Sdk(string host, ICredentials credentials, IWebProxy proxy)
            : base(host, credentials, proxy)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Instantiates an SDK object with the specified host address, port number, credentials object and proxy object.
        /// </summary>
        /// <param name="host">Host address to camera unit.</param>
        /// <param name="port">Port number of endpoint.</param>
        /// <param name="credentials">It describes user authentication information for the Internet resource that the request is associated with.</param>
        /// <param name="proxy">Proxy settings.</param>
        public LegacyV1Sdk(string host, int port, ICredentials credentials, IWebProxy proxy)
            : base(host, port, credentials, proxy)
        {
            SetAllowUnsafeHeaderParsing();
        }

        /// <summary>
        /// Returns camera system information as provided by MarkIV camera units, in this case not supported.
        /// </summary>
        /// <returns>System information.</returns>
        public override Info GetInfo()
        {
            return new Info
            {
                Version = GetVersionInfo(),
                Sensor = GetSensorInfo(),
                Optics = GetOpticsInfo(),
                Ethernet = GetEthernetInfo(),
                Storage = GetStorageInfo(),
                Streams = GetStreamsInfo()
            };
        }

        /// <summary>
        /// Returns version information as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Version information.</returns>
        public override Version GetVersionInfo()
        {
            Version version = new Version();
            Parameters p = GetParameters(CGI_OPERATOR, "Properties.Firmware");
            version.Firmware = p["root.Properties.Firmware.Version"];
            version.Api = p["root.Properties.Firmware.SDKVersion"];
            p = GetParameters(CGI_VIEW, "General.Brand");
            version.Brand = p["root.General.Brand.Brand"];
            version.Model = p["root.General.Brand.ProdFullName"];
            version.Serial = p["root.General.Brand.ProdNbr"];
            p = GetParameters(CGI_OPERATOR, "General.Network.eth0");
            version.ProductId = p["root.General.Network.eth0.MACAddress"]; // Only to be compliant with specification.
            return version;
        }

        /// <summary>
        /// Returns sensor information as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Sensor information.</returns>
        public override Sensor GetSensorInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns optics information as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Optics information.</returns>
        public override Optics GetOpticsInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns network information as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Network information.</returns>
        public override Ethernet GetEthernetInfo()
        {
            return new Ethernet
            {
                PrimaryMacAddress = GetParameters(CGI_OPERATOR, "General.Network.eth0")["root.General.Network.eth0.MACAddress"],
                SecondaryMacAddress = string.Empty
            };
        }

        /// <summary>
        /// Returns storage information about the camera storage unit as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Storage information.</returns>
        public override Storage GetStorageInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns stream information from the MarkIV camera unit, in this case not supported.
        /// </summary>
        /// <returns>Stream information.</returns>
        public override Sys.Info.Stream[] GetStreamsInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns time information as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Time information.</returns>
        public override Time GetTime()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns network configuration as provided by MarkIV camera units.
        /// </summary>
        /// <returns>Network configuration.</returns>
        public override Network GetNetwork()
        {
            Network network = new Network();
            Parameters p = GetParameters(CGI_OPERATOR, "General.Network.eth0");
            string bootProto = p["root.General.Network.eth0.BootProto"];
            network.Primary.Dhcp = bootProto.ToLowerInvariant() == "dhcp";
            network.Primary.Hostname = string.Empty;
            network.Primary.Ip = p["root.General.Network.eth0.IPAddress"];
            network.Primary.Mask = p["root.General.Network.eth0.SubnetMask"];
            network.Primary.Gateway = p["root.General.Network.eth0.DefaultRouter"];
            network.Primary.Dns = p["root.General.Network.eth0.DNSServer1"];
            if (network.Secondary == null)
            {
                network.Secondary = new SecondaryNetworkAdapterConfiguration();
            }
            network.Secondary.Dns = p["root.General.Network.eth0.DNSServer2"];
            p = GetParameters(CGI_VIEW, "General.Network.RTSP.Port");
            network.Primary.RtspPort = Convert.ToUInt32(p["root.General.Network.RTSP.Port"]);
            p = GetParameters(CGI_VIEW, "General.System.HTTPPort");
            network.Primary.HttpPort = Convert.ToUInt32(p["root.General.System.HTTPPort"]);
            return network;
        }

        /// <summary>
        /// Sets network configuration properties on the MarkIV camera unit.
        /// </summary>
        public override void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            string uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, CGI_PARAMETERS, "?action=update");
            string u = uri;
            bool auto = dhcp != null;
            string method = "dhcp";
            if (dhcp != null)
            {
                method = dhcp.Value ? "dhcp" : "none";
            }
            if (!string.IsNullOrWhiteSpace(ip))
            {
                method = "none";
                auto = true;
                u += string.Format("&General.Network.eth0.IPAddress={0}", ip);
            }
            if (!string.IsNullOrWhiteSpace(mask))
            {
                method = "none";
                auto = true;
                u += string.Format("&General.Network.eth0.SubnetMask={0}", mask);
            }
            if (!string.IsNullOrWhiteSpace(gateway))
            {
                method = "none";
                auto = true;
                u += string.Format("&General.Network.eth0.DefaultRouter={0}", gateway);
            }
            string autoDns = "on";
            bool dnsChanged = auto && method == "dhcp";
            if (!string.IsNullOrWhiteSpace(dns))
            {
                autoDns = "off";
                dnsChanged = true;
                u += string.Format("&General.Network.eth0.DNSServer1={0}", dns);
            }
            if (!string.IsNullOrWhiteSpace(dns2))
            {
                autoDns = "off";
                dnsChanged = true;
                u += string.Format("&General.Network.eth0.DNSServer2={0}", dns2);
            }
            if (!dnsChanged && auto && method == "none")
            {
                autoDns = "off";
                dnsChanged = true;
                u += string.Format("&General.Network.eth0.DNSServer1={0}", GetDns1());
            }
            bool requestWasSent = false;
            if (u != uri || auto || dnsChanged)
            {
                if (auto)
                {
                    u += string.Format("&General.Network.eth0.BootProto={0}", method);
                }
                if (dnsChanged)
                {
                    u += string.Format("&General.Network.eth0.DNSAuto={0}", autoDns);
                }
                SendRequestAndWaitForTextPlainResponse<Response>(Host, u, Credentials, Port, Proxy, Timeout);
                requestWasSent = true;
            }
            if (rtspPort != null)
            {
                u = uri + string.Format("&General.Network.RTSP.Port={0}", rtspPort.Value);
                SendRequestAndWaitForTextPlainResponse<Response>(Host, u, Credentials, Port, Proxy, Timeout);
                requestWasSent = true;
            }
            if (httpPort != null)
            {
                u = uri + string.Format("&General.System.HTTPPort={0}", httpPort.Value);
                SendRequestAndWaitForTextPlainResponse<Response>(Host, u, Credentials, Port, Proxy, Timeout);
                requestWasSent = true;
            }
            if (!requestWasSent)
            {
                throw new ArgumentException("No parameters specified. No command can be sent to the device.");
            }
        }

        /// <summary>
        /// Returns a value indicating whether firmware upgrade is supported.
        /// </summary>
        public override bool IsFirmwareUpgradeSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a firmware upgrade file parser if supported.
        /// </summary>
        /// <returns>Supported firmware upgrade file parser, otherwise null.</returns>
        public override IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            return new LegacyV1FirmwareUpgradeFileParser();
        }

        /// <summary>
        /// Do firmware upgrade based on provided file name. Will not return until response has been received.
        /// </summary>
        /// <param name="filename">File name of file to be uploaded.</param>
        /// <param name="settings">Settings for the firmware upgrade, see <see cref="LegacyV1FirmwareUpgradeSettings"/> for details.</param>
        /// <returns>Firmware upgrade status.</returns>
        public override FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings)
        {
            if (string.IsNullOrWhiteSpace(filename)) { throw new ArgumentNullException("filename"); }
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (typeof(T) != typeof(LegacyV1FirmwareUpgradeSettings)) { throw new ArgumentException(string.Format("Settings has to be of type {0}", typeof(LegacyV1FirmwareUpgradeSettings)), "settings"); }
            FirmwareUpload progress = new FirmwareUpload();
            try
            {
                using (IFirmwareUpgradeFileParser parser = CreateFirmwareUpgradeFileParser())
                {
                    parser.Open(filename);
                    FirmwareInfo info = parser.Parse();
                    progress.Version.Firmware = info.FirmwareVersion;
                    progress.Version.Date = info.FirmwareDate;
                }
            }
            catch (Exception)
            {
                // Does not matter, this is only to be able to display the firmware version in the GUI dialog.
            }
            string uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, "firmwareupgrade");
            FormFile file = new FormFile
            {
                Name = Path.GetFileName(filename),
                ContentType = "application/octet-stream",
                FilePath = filename
            };
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"SetFileName", file}
            };
            UploadFileContentAndWaitForResponse<Response>(Host, uri, parameters, Credentials, Port, Proxy, Timeout);
            return progress;
        }

        /// <summary>
        /// Returns firmware upgrade progress.
        /// </summary>
        /// <returns>Firmware upgrade progress.</returns>
        public FirmwareUpgradeProgress GetFirmwareUpgradeProgress()
        {
            string uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, "firmwareupgrade", "?action=progress");
            ParametersResponse response = SendRequestAndWaitForTextPlainResponse<ParametersResponse>(Host, uri, Credentials, Port, Proxy, Timeout);
            if (response.Parameters == null) { throw new ProtocolViolationException(); }
            string progress = response.Parameters["Progress"];
            string[] parts = progress.Split(new[] { ':' });
            if (parts.Length == 1)
            {
                return new FirmwareUpgradeProgress { CurrentOperation = "Unknown state", Percentage = 0 };
            }
            byte percentageStart = 0;
            if (parts[0].ToLowerInvariant().Contains("reboot"))
            {
                // We have completed upload and write to flash. Now device will reboot.
                return new FirmwareUpgradeProgress { CurrentOperation = "Upgrade completed, rebooting...", Percentage = 100 };
            }
            if (parts[0].ToLowerInvariant().Contains("error"))
            {
                throw new FirmwareUpgradeFileFormatException(string.Format("The submitted file is not a valid firmware upgrade file. {0}.", progress));
            }
            if (parts[0].ToLowerInvariant().Contains("writing"))
            {
                percentageStart = 50;
            }
            byte percentage = (byte)(percentageStart + (Convert.ToByte(parts[1].Replace("%", "")) / 2));
            if (percentage >= 100)
            {
                percentage = 99;
            }
            return new FirmwareUpgradeProgress
            {
                CurrentOperation = parts[0],
                Percentage = percentage
            };
        }

        /// <summary>
        /// To guarantee compatibility with existing devices these settings need to be applied upon completion of the firmware uplaod.
        /// As the camera will reboot if firmware version is changed it is the responsibility of the caller to check that reboot has started before 
        /// attempting to execute this method, passing settings having to do with the reset to default command would otherwise only execute after
        /// the camera is up and running again.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void ResetDefaultAfterFirmwareUpgrade(LegacyV1FirmwareUpgradeSettings settings)
        {
            if (settings == null) { throw new ArgumentNullException("settings"); }
            if (settings.ResetToDefault)
            {
                string uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, "firmwareupgrade", "?action=default");
                if (!settings.ResetNetwork) { uri += "&group=TCP/IP"; }
                if (!settings.ResetDateTime) { uri += "&group=Date/Time"; }
                if (!settings.ResetLens) { uri += "&group=Lens"; }
                SendRequestAndWaitForTextPlainResponse<Response>(Host, uri, Credentials, Port, Proxy, Timeout);
            }
        }

        /// <summary>
        /// Returns a value indicating whether or not soft reboot is supported by the MarkIV camera unit.
        /// </summary>
        public override bool IsRebootSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Sends reboot command to the MarkIV camera unit.
        /// </summary>
        public override void DoReboot()
        {
            string uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, "reboot");
            SendRequestAndWaitForTextHtmlResponse<Response>(Host, uri, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Returns MarkIV reboot status by analyzing the HTTP response.
        /// The response reads like this while the reboot has not yet completed:
        /// NONE
        /// The response reads like this when the device has been rebooted:
        /// COMPLETED
        /// </summary>
        /// <returns>Reboot status.</returns>
        public RebootStatus GetRebootStatus()
        {
            string uri = string.Concat(CGI_SYSTEM, CGI_VIEW, "hello");
            int timeout = 1500;
            try
            {
                // This command will timeout if camera is rebooting.
                SendRequestAndWaitForTextPlainResponse<ParametersResponse>(Host, uri, Credentials, Port, Proxy, timeout);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout || ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    return RebootStatus.Rebooting;
                }
                throw;
            }
            uri = string.Concat(CGI_SYSTEM, CGI_ADMIN, "fileread", "?READ.filePath=/var/tmp/rebootcheck");
            TextPlainResponse response = SendRequestAndWaitForTextPlainResponse<TextPlainResponse>(Host, uri, Credentials, Port, Proxy, timeout);
            if (response.Text.ToLowerInvariant().Contains("none"))
            {
                return RebootStatus.Rebooting;
            }
            if (response.Text.ToLowerInvariant().Contains("completed"))
            {
                return RebootStatus.Completed;
            }
            return RebootStatus.Unknown;
        }

        /// <summary>
        /// Returns a collection of archive streams through an enumerable list containing <see cref="Streams.Archive.Stream"/> objects.
        /// </summary>
        /// <returns>Array of archive streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream[] GetArchive()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific archive stream through an instance of <see cref="Sdk.Cameras.Streams.Archive.Stream"/> named id.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream GetArchive(string id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a collection of archive streams through an enumerable list containing <see cref="Streams.Archive.Stream"/> objects.
        /// </summary>
        /// <param name="startTime">Start time for stream, defined as the local time of the camera unit.</param>
        /// <param name="stopTime">Stop time for stream, defined as the local time of the camera unit.</param>
        /// <returns>Array of archive streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetStreamState instead.")]
        public override Streams.Archive.Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific archive stream through an instance of <see cref="Streams.Archive.Stream"/> defined by id.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <param name="startTime">Start time for stream, defined as the local time of the camera unit.</param>
        /// <param name="stopTime">Stop time for stream, defined as the local time of the camera unit.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetStreamState instead.")]
        public override Streams.Archive.Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a collection first "n" archive streams through an enumerable list containing <see cref="Streams.Archive.Stream"/> objects.
        /// </summary>
        /// <param name="fn">Return first number of specified archive streams, which is less than 4096.</param>
        /// <returns>Array of archive streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream[] GetArchiveFirst(uint fn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific archive stream through an instance of <see cref="Streams.Archive.Stream"/> object named id.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <param name="fn">Return first number of specified archive streams, which is less than 4096. If number is less than 1 it means first and only.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetStreamState instead.")]
        public override Streams.Archive.Stream GetArchiveFirst(string id, uint fn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns first "n" archive streams, including extended information, hence the start time and stop time of archive stream.
        /// </summary>
        /// <param name="startTime">Start time for stream.</param>
        /// <param name="stopTime">Stop time for stream.</param>
        /// <param name="fn">Return first number of specified archive streams, which is less than 4096.</param>
        /// <returns>Array of archive streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific archive stream including extended information, hence the start time and stop time.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <param name="startTime">Start time for stream.</param>
        /// <param name="stopTime">Stop time for stream.</param>
        /// <param name="fn">Return first number of specified archive streams, which is less than 4096. If number is less than 1 it means first and only.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetStreamState instead.")]
        public override Streams.Archive.Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns last "n" archive streams through an enumerable list containing <see cref="Streams.Archive.Stream"/> objects.
        /// </summary>
        /// <param name="ln">Return last number of specified archive streams, which is less than 4096.</param>
        /// <returns>Last "n" archive streams in a collection of streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream[] GetArchiveLast(uint ln)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific last "n" archive stream through an instance of <see cref="Streams.Archive.Stream"/> object named id.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <param name="ln">Return last number of specified archive streams, which is less than 4096. If number is less than 1 it means last and only.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetStreamState instead.")]
        public override Streams.Archive.Stream GetArchiveLast(string id, uint ln)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns last "n" archive streams, including extended information, hence the start time and stop time of archive stream.
        /// </summary>
        /// <param name="startTime">Start time for stream.</param>
        /// <param name="stopTime">Stop time for stream.</param>
        /// <param name="ln">Return last number of specified archive streams, which is less than 4096.</param>
        /// <returns>Array of archive streams.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific last "n" archive stream including extended information, hence the start time and stop time.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <param name="startTime">Start time for stream.</param>
        /// <param name="stopTime">Stop time for stream.</param>
        /// <param name="ln">Return last number of specified archive streams, which is less than 4096. If number is less than 1 it means last and only.</param>
        /// <returns>Archive stream referenced by id.</returns>
        [Obsolete("Method not implemented. Will throw not implemented exception. Use GetArchiveState instead.")]
        public override Streams.Archive.Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a collection of archive state streams through an enumerable list containing <see cref="Sdk.Cameras.Streams.ArchiveState.Stream"/> objects.
        /// </summary>
        /// <returns>Collection of archive state streams.</returns>
        public override Streams.ArchiveState.Stream[] GetArchiveState()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns specific state archive stream through an instance of <see cref="Sdk.Cameras.Streams.ArchiveState.Stream"/> defined by id, hence the start time and stop time of archive stream.
        /// </summary>
        /// <param name="id">Stream identifier.</param>
        /// <returns>State archive stream referenced by id.</returns>
        public override Streams.ArchiveState.Stream GetArchiveState(string id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a snap shot from live view as a series of bytes.
        /// </summary>
        /// <param name="id"><see cref="BaseStream"/> idenfitier. First generation cameras has one video stream with identifier 1 or no identifier at all. The second 
        /// generation of cameras has no identifiers at all.</param>
        /// <returns>Image or snap shot from the live view of a <see cref="BaseStream"/>.</returns>
        public override System.IO.Stream GetLiveSnapshot(string id)
        {
            string uri = string.Concat(CGI_SYSTEM, CGI_VIEW, "image");
            const string R = "?res={0}";
            if (id == "1") uri += string.Format(R, "640x480");
            return SendRequestAndWaitForResponseStream(HttpWebResponseImageJpegContentTypeValidationFunc, Host, uri, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Returns a snap shot from recording. This method is yet to be defined by MarkIV.
        /// </summary>
        /// <param name="id"><see cref="BaseStream"/> idenfitier. First generation cameras has one video stream with identifier 1 or no identifier at all. The second
        /// generation of cameras has no identifiers at all.</param>
        /// <param name="recId">Recording identifier.</param>
        /// <param name="time">Timestamp for recording snapshot.</param>
        /// <returns>Image or snap shot from the recording of a <see cref="BaseStream"/>.</returns>
        public override System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a snap shot from recording with additional meta data. This method is yet to be defined by MarkIV.
        /// </summary>
        /// <param name="id"><see cref="BaseStream"/> idenfitier. First generation cameras has one video stream with identifier 1 or no identifier at all. The second
        /// generation of cameras has no identifiers at all.</param>
        /// <param name="recId">Recording identifier.</param>
        /// <param name="time">Timestamp for recording snapshot.</param>
        /// <returns>Recording snapshot data object that has a reference to the <see cref="RecordingSnapshotData"/>object.</returns>
        public override RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a enumerable list of available recording controls.
        /// </summary>
        /// <returns>Enumerable collection of <see cref="Sdk.Cameras.Streams.RecordingControl.Stream"/> objects.</returns>
        public override Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the <see cref="Sdk.Cameras.Streams.RecordingControl.Stream"/> object referenced by id.
        /// </summary>
        /// <param name="id"><see cref="BaseStream"/> idenfitier. First generation cameras has one video stream with identifier 1 or no identifier at all. The second
        /// generation of cameras has no identifiers at all.</param>
        /// <returns>Instance of <see cref="Sdk.Cameras.Streams.RecordingControl.Stream"/> object matching id.</returns>
        public override Streams.RecordingControl.Stream GetRecordingControl(string id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Performs recording control on specified recording.
        /// </summary>
        /// <param name="id"><see cref="BaseStream"/> idenfitier. First generation cameras has one video stream with identifier 1 or no identifier at all. The second
        /// generation of cameras has no identifiers at all.</param>
        /// <param name="recordingCommand">Recording command.</param>
        /// <param name="recordingContext">Recording context.</param>
        /// <param name="delay">Delay until stop actually happens.</param>
        public override void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns moveTo information from the camera unit, in this case not supported.
        /// </summary>
        /// <param name="id">The stream identifier.</param>
        /// <returns>Move to capabilities.</returns>
        public override MoveTo GetMoveTo(string id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends moveTo command to available moveTo capability.
        /// </summary>
        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference)
        {
            DoMoveTo(id, w, h, x, y, reference, MoveToMethod.Instant, 0);
        }

        /// <summary>
        /// Sends moveTo command to available moveTo capability.
        /// </summary>
        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends move command to available move capability.
        /// </summary>
        public override void DoMove(string id)
        {
            DoMove(id, null, null, null, null);
        }

        /// <summary>
        /// Sends move command to available move capability.
        /// </summary>
        public override void DoMove(string id, int z, MoveMethod? m)
        {
            DoMove(id, z, null, null, m);
        }

        /// <summary>
        /// Sends move command to available move capability.
        /// </summary>
        public override void DoMove(string id, int? x, int? y, MoveMethod? m)
        {
            DoMove(id, null, x, y, m);
        }

        /// <summary>
        /// Sends move command to available move capability.
        /// </summary>
        public override void DoMove(string id, int? z, int? x, int? y, MoveMethod? m)
        {
            throw new NotImplementedException();
        }

        #region Protected Overridable Members

        /// <summary>
        /// If we are using the MarkIV client there is a problem with parsing address and it will throw an exception,
        /// will occur for example when passing an IP based address that contains underscore which is actually allowed.        
        /// </summary>
        protected static void SetAllowUnsafeHeaderParsing()
        {
            try
            {
                //Get the assembly that contains the internal class
                Assembly assembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
                if (assembly != null)
                {
                    //Use the assembly in order to get the internal type for the internal class
                    Type settingsSectionType = assembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                    if (settingsSectionType != null)
                    {
                        //Use the internal static property to get an instance of the internal settings class.
                        //If the static instance isn't created already the property will create it for us.
                        object anInstance = settingsSectionType.InvokeMember("Section",
                          BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });

                        if (anInstance != null)
                        {
                            //Locate the private bool field that tells the framework if unsafe header parsing is allowed
                            FieldInfo aUseUnsafeHeaderParsing = settingsSectionType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (aUseUnsafeHeaderParsing != null)
                            {
                                aUseUnsafeHeaderParsing.SetValue(anInstance, true);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion Protected Overridable Members

        #region Private Helper Methods

        /// <summary>
        /// Returns MarkIV parameters, will throw an exception if group not found.
        /// </summary>
        /// <param name="profile">Use either operator or view.</param>
        /// <param name="group">All or specific group.</param>
        private Parameters GetParameters(string profile, string group)
        {
            // cgi-bin/operator/param?action=list[&group=String]
            string uri = CGI_SYSTEM + profile + "param?action=list";
            if (!string.IsNullOrWhiteSpace(group))
            {
                uri += string.Format("&group={0}", group);
            }
            ParametersResponse parametersResponse = SendRequestAndWaitForTextPlainResponse<ParametersResponse>(Host, uri, Credentials, Port, Proxy, Timeout);
            if (parametersResponse.Parameters == null) { throw new ProtocolViolationException(); }
            return parametersResponse.Parameters;
        }

        /// <summary>
        /// Internal method to retrieve the first outgoing DNS server of the camera.
        /// </summary>
        private string GetDns1()
        {
            return GetParameters(CGI_OPERATOR, "General.Network.eth0.DNSServer1")["root.General.Network.eth0.DNSServer1"];
        }

        #region SendRequestAndWaitForResponse

        /// <summary>
        /// Sends request to the MarkIV unit for TextPlain response. Will wait until response is received and parsed. Will throw exception if unexpected data.
        /// </summary>
        /// <typeparam name="T">TextPlain object with CodeMessageResponse or ParametersResponse.</typeparam>
        /// <param name="host">The host to connect to, for example: localhost, or 192.168.0.20.</param>
        /// <param name="cgiUri">The uri to connect to, for example: cgi-bin/parameters.cgi.</param>
        /// <param name="credentials">The credentials to use when making the request.</param>
        /// <param name="port">The port to connect to, default is 80.</param>
        /// <param name="proxy">The proxy to use or null if none.</param>
        /// <returns>Parsed response into response object. Throws exception if content is not recognized.</returns>
        private static T SendRequestAndWaitForTextPlainResponse<T>(string host, string cgiUri, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse
        {
            T response = null;
            SendRequestWaitForResponseAndParseData(HttpWebResponseTextPlainContentTypeValidationFunc, httpWebResponse =>
            {
                if (typeof(T) == typeof(ParametersResponse))
                {
                    response = KeyValueResponseUtility.ParseParameters(httpWebResponse) as T;
                }
                else if (typeof(T) == typeof(TextPlainResponse))
                {
                    using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        TextPlainResponse r = new TextPlainResponse();
                        r.Code = 200000;
                        r.Text = reader.ReadToEnd();
                        response = r as T;
                    }
                }
                else if (typeof(T) == typeof(Response))
                {
                    Response r = new Response { Code = 200000, Message = "OK" };
                    response = r as T;
                }
                else
                {
                    throw new ProtocolViolationException();
                }
            },
                host, cgiUri, credentials, port, proxy, timeout);
            return response;
        }

        /// <summary>
        /// Sends request to the MarkIV unit for TextHtml response. Will wait until response is received and parsed. Will throw exception if unexpected data.
        /// </summary>
        /// <typeparam name="T">TextHtml object with CodeMessageResponse or ParametersResponse.</typeparam>
        /// <param name="host">The host to connect to, for example: localhost, or 192.168.0.20.</param>
        /// <param name="cgiUri">The uri to connect to, for example: cgi-bin/parameters.cgi.</param>
        /// <param name="credentials">The credentials to use when making the request.</param>
        /// <param name="port">The port to connect to, default is 80.</param>
        /// <param name="proxy">The proxy to use or null if none.</param>
        /// <returns>Parsed response into response object. Throws exception if content is not recognized.</returns>
        private static T SendRequestAndWaitForTextHtmlResponse<T>(string host, string cgiUri, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse
        {
            T response = null;
            SendRequestWaitForResponseAndParseData(HttpWebResponseTextHtmlContentTypeValidationFunc, httpWebResponse =>
            {
                if (typeof(T) == typeof(Response))
                {
                    Response r = new Response { Code = 200000, Message = "OK" };
                    response = r as T;
                }
                else
                {
                    throw new ProtocolViolationException();
                }
            },
                host, cgiUri, credentials, port, proxy, timeout);
            return response;
        }

        #endregion SendRequestAndWaitForResponse

        #region UploadFileContentAndWaitForResponse

        /// <summary>
        /// Will upload a file content with a specified set of parameters and then wait until the response code has been returned. As the response is 
        /// undefined and not provided as part of the specification the codes returned is MarkIV specific.
        /// </summary>
        /// <typeparam name="T">The response type, BasicCodeMessageResponse.</typeparam>
        /// <param name="host">The host to connect to, for example: localhost, or 192.168.0.20.</param>
        /// <param name="cgiUri">The uri to connect to, for example: cgi-bin/dvrsetup.cgi.</param>
        /// <param name="parameters">The parameters to submit, dictionary object that contains parameters and values.</param>
        /// <param name="credentials">The credentials to use when making the request.</param>
        /// <param name="port">The port to connect to, default is 80.</param>
        /// <param name="proxy">The proxy to use or null if none.</param>
        /// <returns>Parsed response into response object. Throws exception if content is not recognized.</returns>
        internal static T UploadFileContentAndWaitForResponse<T>(string host, string cgiUri, Dictionary<string, object> parameters, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse
        {
            T response = null;
            UploadFileContentWaitForResponseAndParseData(HttpWebResponseTextHtmlContentTypeValidationFunc, httpWebResponse =>
            {
                if (typeof(T) == typeof(ParametersResponse))
                {
                    response = KeyValueResponseUtility.ParseParameters(httpWebResponse) as T;
                }
                else if (typeof(T) == typeof(Response))
                {
                    Response r = new Response { Code = 200000, Message = "OK" };
                    response = r as T;
                }
                else
                {
                    throw new ProtocolViolationException();
                }
            },
                host, cgiUri, parameters, credentials, port, proxy, timeout);
            return response;
        }

        #endregion UploadFileContentAndWaitForResponse

        #endregion Private Helper Methods
    }
}
