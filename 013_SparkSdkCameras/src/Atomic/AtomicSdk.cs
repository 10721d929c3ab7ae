/*
 * Exposes an IP camera's HTTP CGI interface as typed calls. Each public override takes the
 * instance's Host, Credentials, Port, Proxy and Timeout and passes them to a private worker. The
 * worker builds a relative query URL and sends it through the base class's request, stream or
 * upload helper. Most workers then check that the expected nodes of the parsed response exist and
 * throw ProtocolViolationException when one is missing, so callers get non-null results. Archive
 * listings can also be cut on the client side to the first or last n recordings. No state is kept
 * between calls apart from the connection settings the base class holds.
 */
namespace Spark.Sdk.Cameras.Atomic
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;

    using Spark.Sdk.Cameras.Streams.Archive;
    using Spark.Sdk.Cameras.Streams.ArchiveState;
    using Spark.Sdk.Cameras.Streams.RecordingControl;
    using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
    using Spark.Sdk.Cameras.Sys.Info;
    using Spark.Sdk.Cameras.Sys.Maintenance;
    using Spark.Sdk.Cameras.Sys.Network;
    using Spark.Sdk.Cameras.Sys.Time;
    using Spark.Sdk.Cameras.VirtualPtz;

    using Info = Spark.Sdk.Cameras.Sys.Info.Info;
    using Version = Spark.Sdk.Cameras.Sys.Info.Version;
    using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
    using Recording = Spark.Sdk.Cameras.Streams.Archive.Recording;
    using ArchiveState = Spark.Sdk.Cameras.Streams.ArchiveState;

    /// <summary>
    /// Each operation maps to one CGI path under bin/system or bin/stream or bin/ptz. Requests go
    /// out synchronously, one or two per call, and nothing is cached between calls.
    /// </summary>
    public sealed class AtomicSdk : AbstractSdk
    {
        // base urls 
        private const string CGI_SYSTEM = "bin/system/";
        /// <summary>
        /// Paths are relative, with no leading slash; the host, port, credentials and proxy travel
        /// separately into every request helper call.
        /// </summary>
        private const string CGI_STREAMS = "bin/stream/";
        /// <summary>
        /// Prefix for the virtual pan/tilt/zoom endpoints used by the MoveTo and Move regions.
        /// </summary>
        private const string CGI_PTZ = "bin/ptz/";

        // System
        private const string CGI_INFO = CGI_SYSTEM + "info.cgi";
        /// <summary>
        /// Read with a plain GET and no query; the camera's clock is only read in this class, never
        /// set.
        /// </summary>
        private const string CGI_TIME = CGI_SYSTEM + "time.cgi";
        /// <summary>
        /// Serves both reading and writing the network configuration: a request without a query
        /// returns the configuration, and StaticSetNetwork writes it by adding parameters. That
        /// writer spells this path out literally instead of using the constant, so a path change
        /// has to be made in both places.
        /// </summary>
        private const string CGI_NET = CGI_SYSTEM + "net.cgi";
        private const string CGI_FIRMWARE_UPLOAD = CGI_SYSTEM + "fwupload.cgi";
        private const string CGI_FIRMWARE_UPGRADE = CGI_SYSTEM + "fwupgrade.cgi";
        /// <summary>
        /// Target of DoFirmwareUpgrade, which posts the image here with the three reset flags in
        /// the query string.
        /// </summary>
        private const string CGI_FIRMWARE_UPDATE = CGI_SYSTEM + "fwupdate.cgi";

        // streams
        private const string CGI_ARCHIVE = CGI_STREAMS + "archive.cgi";
        /// <summary>
        /// Returns archive state either for all streams, with no query, or for one stream, selected
        /// with ?id=.
        /// </summary>
        private const string CGI_ARCHIVE_STATE = CGI_STREAMS + "archivestate.cgi";

        // ptz
        private const string CGI_MOVE_TO = CGI_PTZ + "moveto.cgi";
        /// <summary>
        /// Relative movement endpoint; moveto.cgi above takes absolute geometry instead.
        /// </summary>
        private const string CGI_MOVE = CGI_PTZ + "move.cgi";

        // images
        private const string CGI_LIVE_SNAPSHOT = CGI_STREAMS + "snapshot.cgi";
        /// <summary>
        /// Live snapshot endpoint; it returns image bytes rather than a parsed document, so it is
        /// read through the stream helper.
        /// </summary>
        private const string CGI_RECORDING_SNAPSHOT = CGI_STREAMS + "recsnapshot.cgi";
        /// <summary>
        /// Unlike recsnapshot.cgi, which returns the JPEG itself, this endpoint returns a parsed
        /// document describing the frame at the requested time.
        /// </summary>
        private const string CGI_RECORDING_SNAPSHOT_DATA = CGI_STREAMS + "recsnapshotdata.cgi";

        // recording
        private const string CGI_RECORDING_CONTROL = CGI_STREAMS + "recctrl.cgi";

        // power
        private const string CGI_SHUTDOWN = CGI_SYSTEM + "shutdown.cgi";

        /// <summary>
        /// Initializes a new instance of AtomicSdk without giving it the required hostname. You must manually set the Host property!
        /// </summary>
        public AtomicSdk() : base() { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera; can also include port number</param>
        public AtomicSdk(string host) : base(host) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="port">The port number to connect with (Default is 80)</param>
        public AtomicSdk(string host, int port) : base(host, port) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="credentials">The credentials to authenticate with</param>
        public AtomicSdk(string host, ICredentials credentials) : base(host, credentials) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="port">The port number to connect with (Default is 80)</param>
        /// <param name="credentials">The credentials to authenticate with</param>
        public AtomicSdk(string host, int port, ICredentials credentials) : base(host, port, credentials) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="proxy">The proxy to use incase the camera is behind a proxy</param>
        public AtomicSdk(string host, IWebProxy proxy) : base(host, proxy) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="port">The port number to connect with (Default is 80)</param>
        /// <param name="proxy">The proxy to use incase the camera is behind a proxy</param>
        public AtomicSdk(string host, int port, IWebProxy proxy) : base(host, port, proxy) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="credentials">The credentials to authenticate with</param>
        /// <param name="proxy">The proxy to use incase the camera is behind a proxy</param>
        public AtomicSdk(string host, ICredentials credentials, IWebProxy proxy) : base(host, credentials, proxy) { }

        /// <summary>
        /// Initializes a new instance of AtomicSdk
        /// </summary>
        /// <param name="host">The hostname of the IP camera</param>
        /// <param name="port">The port number to connect with (Default is 80)</param>
        /// <param name="credentials">The credentials to authenticate with</param>
        /// <param name="proxy">The proxy to use incase the camera is behind a proxy</param>
        public AtomicSdk(string host, int port, ICredentials credentials, IWebProxy proxy) : base(host, port, credentials, proxy) { }

        #region " Info "
        #region " GetInfo "
        /// <summary>
        /// Reads the whole info document in one request; the narrower getters below fetch a single
        /// section through the data query parameter.
        /// </summary>
        public override Info GetInfo()
        {
            // The instance properties are read at call time, so changing Host or Credentials
            // between calls takes effect on the next request.
            return StaticGetInfo(Host, Credentials, Port, Proxy, Timeout);
        }

        public override Version GetVersionInfo()
        {
            // For example, DataType.Version becomes the request
            // "bin/system/info.cgi?data=version".
            VersionResponse response = StaticGetSpecificInfo<VersionResponse>(DataType.Version, Host, Credentials, Port, Proxy, Timeout);
            // StaticGetSpecificInfo leaves null-checking to its caller, so every section getter
            // checks its own property here. A response without the requested section is treated as
            // a protocol violation rather than returned as null.
            if (response.Version == null)
                throw new ProtocolViolationException();

            return response.Version;
        }

        public override Sensor GetSensorInfo()
        {
            // Same pattern as the version getter: the request is info.cgi?data=sensor, followed by
            // a null check on the Sensor node.
            SensorResponse response = StaticGetSpecificInfo<SensorResponse>(DataType.Sensor, Host, Credentials, Port, Proxy, Timeout);
            if (response.Sensor == null)
                throw new ProtocolViolationException();

            return response.Sensor;
        }

        public override Optics GetOpticsInfo()
        {
            // Requests info.cgi?data=optics; a missing Optics node throws instead of returning
            // null.
            OpticsResponse response = StaticGetSpecificInfo<OpticsResponse>(DataType.Optics, Host, Credentials, Port, Proxy, Timeout);
            if (response.Optics == null)
                throw new ProtocolViolationException();

            return response.Optics;
        }

        public override Ethernet GetEthernetInfo()
        {
            // DataType.Eth lowercases to "eth"; GetNetwork reuses this same request to obtain the
            // adapters' live status.
            EthernetResponse response = StaticGetSpecificInfo<EthernetResponse>(DataType.Eth, Host, Credentials, Port, Proxy, Timeout);
            if (response.Ethernet == null)
                throw new ProtocolViolationException();

            return response.Ethernet;
        }

        public override Storage GetStorageInfo()
        {
            // Requests info.cgi?data=storage and throws when the Storage node is absent.
            StorageResponse response = StaticGetSpecificInfo<StorageResponse>(DataType.Storage, Host, Credentials, Port, Proxy, Timeout);
            if (response.Storage == null)
                throw new ProtocolViolationException();

            return response.Storage;
        }

        /// <summary>
        /// The return type is fully qualified because the name Stream is aliased to the archive
        /// Stream type in this file.
        /// </summary>
        public override Spark.Sdk.Cameras.Sys.Info.Stream[] GetStreamsInfo()
        {
            // An empty but present Streams array passes the check; only a missing node throws.
            StreamsResponse response = StaticGetSpecificInfo<StreamsResponse>(DataType.Streams, Host, Credentials, Port, Proxy, Timeout);
            if (response.Streams == null)
                throw new ProtocolViolationException();

            return response.Streams;
        }
        #endregion

        #region " StaticGetInfo "
        /// <summary>
        /// Sends info.cgi with no data parameter, so the camera returns every info section at once,
        /// wrapped in InfoResponse.
        /// </summary>
        private static Info StaticGetInfo(string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                          IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            string url = CGI_INFO;
            // The generic type argument chooses how the response body is parsed; InfoResponse
            // exposes the Info node checked below.
            InfoResponse response = SendRequestAndWaitForResponse<InfoResponse>(host, url, credentials, port, proxy, timeout);
            if (response.Info == null)
                throw new ProtocolViolationException();

            return response.Info;
        }

        /// <summary>
        /// The generic worker behind all the section getters. T must derive from BaseResponse so
        /// the helper can parse into it, and the response is returned unchecked so each caller can
        /// test the property it expects.
        /// </summary>
        private static T StaticGetSpecificInfo<T>(DataType data, string host, ICredentials credentials = null,
                                                  int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
            where T : BaseResponse
        {
            // The enum member name is lowercased with the invariant culture so the query does not
            // depend on the machine's locale; DataType.Storage gives "?data=storage".
            string url = string.Format("{0}?data={1}", CGI_INFO, data.ToString().ToLowerInvariant());
            return SendRequestAndWaitForResponse<T>(host, url, credentials, port, proxy, timeout);
        }
        #endregion

        #region " GetTime "
        /// <summary>
        /// Returns the camera's clock settings as parsed from time.cgi.
        /// </summary>
        public override Time GetTime()
        {
            return StaticGetTime(Host, Credentials, Port, Proxy, Timeout);
        }

        private static Time StaticGetTime(string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                          IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            string url = CGI_TIME;
            // A request without a query only reads; no parameters are ever appended to this
            // endpoint.
            TimeResponse response = SendRequestAndWaitForResponse<TimeResponse>(host, url, credentials, port, proxy, timeout);
            // A missing Time node means the camera answered with an unexpected document, so a
            // ProtocolViolationException is thrown.
            if (response.Time == null)
                throw new ProtocolViolationException();

            return response.Time;
        }
        #endregion
        #endregion

        #region " Network "
        #region " GetNetwork "
        /// <summary>
        /// Merges two requests in order: first the stored configuration from net.cgi, then the
        /// adapters' status from info.cgi?data=eth. If the second request fails, the exception
        /// propagates and the first result is discarded.
        /// </summary>
        public override Network GetNetwork()
        {
            // StaticGetNetwork has already guaranteed that Primary is non-null, which the
            // assignments below rely on.
            Network network = StaticGetNetwork(Host, Credentials, Port, Proxy, Timeout);

            EthernetResponse response = StaticGetSpecificInfo<EthernetResponse>(DataType.Eth, Host, Credentials, Port, Proxy, Timeout);
            if (response.Ethernet == null)
                throw new ProtocolViolationException();

            // The status block supplies the addressing values; all other fields of the
            // configuration object are kept as net.cgi returned them.
            Ethernet ethernet = response.Ethernet;
            // Overwrites the configured Ip, Mask, Gateway and Dns with the values from the eth
            // status block, so the returned object reports the adapter status for these four
            // fields.
            network.Primary.Ip = ethernet.PrimaryNetworkAdapterStatus.Ip;
            network.Primary.Mask = ethernet.PrimaryNetworkAdapterStatus.Mask;
            network.Primary.Gateway = ethernet.PrimaryNetworkAdapterStatus.Gateway;
            network.Primary.Dns = ethernet.PrimaryNetworkAdapterStatus.Dns;
            if (network.Secondary != null)
            {
                network.Secondary.Ip = ethernet.SecondaryNetworkAdapterStatus.Ip;
                network.Secondary.Mask = ethernet.SecondaryNetworkAdapterStatus.Mask;
                network.Secondary.Gateway = ethernet.SecondaryNetworkAdapterStatus.Gateway;
                network.Secondary.Dns = ethernet.SecondaryNetworkAdapterStatus.Dns;
            }
            return network;
        }
        #endregion

        #region " SetNetwork "
        /// <summary>
        /// Parameters come in pairs, an unsuffixed value and a "2" value, each sent under a query
        /// key of the same shape. A null argument, or a blank one for most string fields, is left
        /// out of the request entirely.
        /// </summary>
        public override void SetNetwork(string hostname, string hostname2,
                                        bool? dhcp, bool? dhcp2,
                                        string ip, string ip2,
                                        string mask, string mask2,
                                        string dns, string dns2,
                                        string gateway, string gateway2,
                                        int? httpPort, int? httpPort2,
                                        int? rtspPort, int? rtspPort2,
                                        int? maxKbps, int? maxKbps2,
                                        ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            // Forwards the twenty setting values in the same order, followed by the connection
            // settings.
            StaticSetNetwork(hostname, hostname2, dhcp, dhcp2, ip, ip2, mask, mask2, dns, dns2, gateway, gateway2, httpPort, httpPort2, rtspPort, rtspPort2, maxKbps, maxKbps2, sparkProtocolTcpPort, sparkProtocolTcpPortRange, Host, Credentials, Port, Proxy, Timeout);
        }
        #endregion

        #region " StaticGetNetwork "
        /// <summary>
        /// Reads the stored network configuration only; GetNetwork then overlays the live
        /// addressing values on it.
        /// </summary>
        private static Network StaticGetNetwork(string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                                IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            string url = CGI_NET;
            NetworkResponse response = SendRequestAndWaitForResponse<NetworkResponse>(host, url, credentials, port, proxy, timeout);
            if (response.Network == null)
                throw new ProtocolViolationException();

            // A configuration with no Primary adapter is rejected here, so callers may dereference
            // Primary without a check.
            if (response.Network.Primary == null)
                throw new ProtocolViolationException("Received network configuration does not contain any network card configuration. It has to contain at least the Primary NetworkCardConfiguration.");

            return response.Network;
        }
        #endregion

        #region " StaticSetNetwork "
        /// <summary>
        /// Builds one GET request that carries only the supplied settings; no response payload is
        /// read back.
        /// </summary>
        private static void StaticSetNetwork(string hostname, string hostname2,
                                             bool? dhcp, bool? dhcp2,
                                             string ip, string ip2,
                                             string mask, string mask2,
                                             string dns, string dns2,
                                             string gateway, string gateway2,
                                             int? httpPort, int? httpPort2,
                                             int? rtspPort, int? rtspPort2,
                                             int? maxKbps, int? maxKbps2,
                                             ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange,
                                             string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                             IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // The path is written out literally here instead of using CGI_NET. Every parameter
            // below starts with "&", so the query always begins right after this "?".
            string url = "bin/system/net.cgi?";

            // Strings are appended only when they are non-blank, so passing "" or spaces leaves
            // that key out of the request.
            if (!String.IsNullOrWhiteSpace(hostname)) url += string.Format("&hostname={0}", hostname);
            // Unlike the other strings, hostname2 is checked only against null, so an empty string
            // is sent as "&hostname2=".
            if (hostname2 != null) url += string.Format("&hostname2={0}", hostname2);
            // Nullable booleans are encoded as 1 or 0: true gives "&dhcp=1" and false gives
            // "&dhcp=0". A null value omits the key.
            if (dhcp != null) url += string.Format("&dhcp={0}", dhcp.Value ? 1 : 0);
            if (dhcp2 != null) url += string.Format("&dhcp2={0}", dhcp2.Value ? 1 : 0);
            if (!String.IsNullOrWhiteSpace(ip)) url += string.Format("&ip={0}", ip);
            if (!String.IsNullOrWhiteSpace(ip2)) url += string.Format("&ip2={0}", ip2);
            if (!String.IsNullOrWhiteSpace(mask)) url += string.Format("&mask={0}", mask);
            if (!String.IsNullOrWhiteSpace(mask2)) url += string.Format("&mask2={0}", mask2);
            if (!String.IsNullOrWhiteSpace(dns)) url += string.Format("&dns={0}", dns);
            if (!String.IsNullOrWhiteSpace(dns2)) url += string.Format("&dns2={0}", dns2);
            if (!String.IsNullOrWhiteSpace(gateway)) url += string.Format("&gateway={0}", gateway);
            if (!String.IsNullOrWhiteSpace(gateway2)) url += string.Format("&gateway2={0}", gateway2);
            // Ports and bandwidth limits are sent as plain decimal integers; the code applies no
            // range check before sending.
            if (httpPort != null) url += string.Format("&httpport={0}", httpPort.Value);
            if (httpPort2 != null) url += string.Format("&httpport2={0}", httpPort2.Value);
            if (rtspPort != null) url += string.Format("&rtspport={0}", rtspPort.Value);
            if (rtspPort2 != null) url += string.Format("&rtspport2={0}", rtspPort2.Value);
            // maxKbps and maxKbps2 travel as "maxkbps" and "maxkbps2", with no conversion of the
            // value.
            if (maxKbps != null) url += string.Format("&maxkbps={0}", maxKbps.Value);
            if (maxKbps2 != null) url += string.Format("&maxkbps2={0}", maxKbps2.Value);
            // The two ushort settings travel as "sparkport" and "sparkrange"; they have no
            // secondary counterpart.
            if (sparkProtocolTcpPort != null) url += string.Format("&sparkport={0}", sparkProtocolTcpPort.Value);
            if (sparkProtocolTcpPortRange != null) url += string.Format("&sparkrange={0}", sparkProtocolTcpPortRange.Value);

            // The reply is parsed as a bare Response and discarded; whether a failure is reported
            // depends only on SendRequestAndWaitForResponse.
            SendRequestAndWaitForResponse<Response>(host, url, credentials, port, proxy, timeout);
        }
        #endregion
        #endregion

        #region " Firmware Upgrade "
        /// <summary>
        /// Always true, so callers may use CreateFirmwareUpgradeFileParser and DoFirmwareUpgrade on
        /// this camera.
        /// </summary>
        public override bool IsFirmwareUpgradeSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a new parser for each call; none is shared between callers.
        /// </summary>
        public override IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            return new AtomicFirmwareUpgradeFileParser();
        }

        /// <summary>
        /// Validates the arguments, builds the fwupdate.cgi query from the reset flags, then posts
        /// the file as multipart form content and returns the camera's FirmwareUpload result.
        /// </summary>
        public override FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings)
        {
            // A blank path is reported as ArgumentNullException, just like a null one.
            if (String.IsNullOrWhiteSpace(filename))
                throw new ArgumentNullException("filename");
            if (settings == null)
                throw new ArgumentNullException("settings");

            // The method is generic to satisfy the base signature, but at run time only
            // AtomicFirmwareUpgradeSettings is accepted; any other type throws ArgumentException.
            AtomicFirmwareUpgradeSettings atomicSettings = settings as AtomicFirmwareUpgradeSettings;
            if (atomicSettings == null)
                throw new ArgumentException(string.Format("Settings has to be of type {0}", typeof(AtomicFirmwareUpgradeSettings)), "settings");

            string url = CGI_FIRMWARE_UPDATE;
            // With ResetNetwork true and the other flags false, the URL becomes
            // "bin/system/fwupdate.cgi?resetnet=1&resetconfig=0&resetdata=0".
            url += string.Format("?resetnet={0}", atomicSettings.ResetNetwork ? 1 : 0);
            url += string.Format("&resetconfig={0}", atomicSettings.ResetConfiguration ? 1 : 0);
            url += string.Format("&resetdata={0}", atomicSettings.ResetRecordings ? 1 : 0);

            // Name carries only the file name for the form part, while FilePath keeps the full
            // path, from which the upload helper takes the content.
            FormFile file = new FormFile { Name = Path.GetFileName(filename), ContentType = "application/octet-stream", FilePath = filename };
            // The form item is keyed "0"; the file object is the only entry in the upload.
            Dictionary<string, object> items = new Dictionary<string, object> { { "0", file } };

            // Unlike the other operations, this one calls the upload helper directly with the
            // instance settings rather than through a static worker.
            FirmwareUploadResponse response = UploadFileContentAndWaitForResponse<FirmwareUploadResponse>(Host, url, items, Credentials, Port, Proxy, Timeout);
            return response.FirmwareUpload;
        }
        #endregion

        #region " Reboot "
        public override bool IsRebootSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Asks the camera to restart through the shutdown endpoint; restart=1 selects a restart.
        /// </summary>
        public override void DoReboot()
        {
            string url = CGI_SHUTDOWN + "?restart=1";
            // The reply is discarded; the call returns once the camera has answered.
            SendRequestAndWaitForResponse<Response>(Host, url, Credentials, Port, Proxy, Timeout);
        }
        #endregion

        #region " Recordings "
        /// <summary>
        /// Gets information on all streams' archives.
        /// </summary>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchive()
        {
            // Passing all four filters as null sends plain archive.cgi and returns every recording
            // of every stream.
            return StaticGetStreamsArchive(null, null, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on a stream's archive.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchive(string id)
        {
            // A single-stream lookup; the id is validated and sent as ?id=, and no time or count
            // filter is applied.
            return StaticGetStreamArchive(id, null, null, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on all streams' archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            // Time bounds are filtered by the camera; either bound may be null and is then left
            // out of the query.
            return StaticGetStreamsArchive(startTime, stopTime, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on a stream's archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime)
        {
            // Combines the id with the time window; nothing is trimmed on the client side because
            // both counts are null.
            return StaticGetStreamArchive(id, startTime, stopTime, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the first n recording(s) on all streams' archives.
        /// </summary>
        /// <param name="fn">The first n recordings to include (chronlogical order)</param>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchiveFirst(uint fn)
        {
            // fn travels only to the client-side trimming; the camera still returns the full list.
            return StaticGetStreamsArchive(null, null, fn, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the first n recording(s) of a stream's archive.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <param name="fn">The first n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchiveFirst(string id, uint fn)
        {
            // Keeps only the earliest fn recordings of one stream, ordered by StartTime.
            return StaticGetStreamArchive(id, null, null, fn, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the first n recording(s) on all streams' archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="fn">The first n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            // The camera filters by time first; then the earliest fn recordings of each stream are
            // kept.
            return StaticGetStreamsArchive(startTime, stopTime, fn, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the first n recording(s) of a stream's archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="fn">The first n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            // Same as the overload above, but for one stream, so only a single Recordings array is
            // trimmed.
            return StaticGetStreamArchive(id, startTime, stopTime, fn, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the last n recording(s) on all streams' archives.
        /// </summary>
        /// <param name="ln">The last n recordings to include (chronlogical order)</param>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchiveLast(uint ln)
        {
            // Keeps the latest ln recordings of each stream, newest first, as ordered by
            // OrderByDescending.
            return StaticGetStreamsArchive(null, null, null, ln, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the last n recording(s) of a stream's archive.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <param name="ln">The last n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchiveLast(string id, uint ln)
        {
            // For one stream, the result holds at most ln recordings, from the newest down.
            return StaticGetStreamArchive(id, null, null, null, ln, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the last n recording(s) on all streams' archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="ln">The last n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archives. Each index contains information about that specific stream.</returns>
        public override Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            // The time window is applied by the camera; the latest-ln cut is applied afterwards on
            // each stream.
            return StaticGetStreamsArchive(startTime, stopTime, null, ln, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets information on the last n recordings of a stream's archives from the given start time or before the given stop time.
        /// </summary>
        /// <param name="id">The ID to return archive information for.</param>
        /// <param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        /// <param name="ln">The last n recordings to include (chronlogical order)</param>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive for the given ID.</returns>
        public override Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            // The server filters by id and time; ln then picks the newest recordings from that
            // filtered set.
            return StaticGetStreamArchive(id, startTime, stopTime, null, ln, Host, Credentials, Port, Proxy, Timeout);
        }

        ///<summary>
        ///Gets information on a stream's archives from the given start time or before the given stop time.
        ///</summary>
        ///<param name="id">The ID to return archive information for.</param>
        ///<param name="startTime">Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        ///<param name="stopTime">Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC.</param>
        ///<param name="fn"> The first n recordings to include (chronlogical order) </param>
        ///<param name="ln"> The last n recordings to include (chronlogical order) </param>
        ///<exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        ///<exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        ///<returns>The archive for the given ID.</returns>
        private static Stream StaticGetStreamArchive(string id, DateTime? startTime, DateTime? stopTime, uint? fn, uint? ln, string host,
                                                     ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                                     IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // The id check runs before the URL is built, so a rejected id stops the call before
            // any request is sent.
            EnsureThatIdIsValid(id);
            string url = string.Format("{0}?id={1}", CGI_ARCHIVE, id);

            // Times are formatted by RtspIso8601DateTimeConverter; each bound is added only when
            // present, after the mandatory id parameter.
            if (startTime != null) url += string.Format("&starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            if (stopTime != null) url += string.Format("&stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));

            SingleArchiveResponse response = SendRequestAndWaitForResponse<SingleArchiveResponse>(host, url, credentials, port, proxy, timeout);
            // Both the Archive node and its Stream are required; either one missing throws
            // ProtocolViolationException.
            if (response.Archive == null)
                throw new ProtocolViolationException();

            if (response.Archive.Stream == null)
                throw new ProtocolViolationException();

            // The counts are applied here, on the client, after the camera has returned its full
            // filtered list.
            if (fn != null || ln != null)
            {
                // The earliest and latest picks are concatenated into a new list rather than
                // filtered in place.
                List<Recording> recordings = new List<Recording>();

                // With recordings starting at 1, 2, 3, 4 and 5 and fn=2, this adds the recordings
                // starting at 1 and 2, in ascending order.
                if (fn != null)
                    recordings.AddRange(response.Archive.Stream.Recordings.OrderBy(r => r.StartTime).Take((int)fn.Value));
                // This adds the newest ln in descending order. With fn=2 and ln=2 on those five
                // the result is 1, 2, 5, 4; with fn=3 and ln=3 the recording at 3 appears twice.
                if (ln != null)
                    recordings.AddRange(response.Archive.Stream.Recordings.OrderByDescending(r => r.StartTime).Take((int)ln.Value));

                // Replaces the Recordings array on the parsed object that is returned below.
                response.Archive.Stream.Recordings = recordings.ToArray();
            }

            return response.Archive.Stream;
        }

        /// <summary>
        /// Gets information on all streams' archives from the given start time or before the given stop time. N Recordings first and last can also be specified to limit amount of recordings.
        /// </summary>
        /// <param name="startTime"> Only include recordings from this specified date time onwards. If this is null then no start time will be included. If you do not specify a time zone the server will assume it's UTC. </param>
        /// <param name="stopTime"> Only include recordings up to this specified date time. If this is null then no stop time will be included. If you do not specify a time zone the server will assume it's UTC. </param>
        ///<param name="fn"> The first n recordings to include (chronlogical order) </param>
        ///<param name="ln"> The last n recordings to include (chronlogical order) </param>
        ///<exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values.</exception>
        ///<exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        ///<returns>An array of archives. Each index contains information about that specific stream. </returns>
        private static Stream[] StaticGetStreamsArchive(DateTime? startTime, DateTime? stopTime, uint? fn, uint? ln, string host,
                                                        ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
                                                        IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // With no bounds the URL stays bare, so the camera returns the archives of all
            // streams.
            string url = CGI_ARCHIVE;

            // A start time always opens the query with "?", because it is the first parameter that
            // can be added.
            if (startTime != null) url += string.Format("?starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            if (stopTime != null)
            {
                // The stop time picks its separator at run time: with a start time the URL reads
                // "archive.cgi?starttime=...&stoptime=..."; without one it reads
                // "archive.cgi?stoptime=...".
                url += url.Contains("?") ? "&" : "?";
                url += string.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }

            ArchiveResponse response = SendRequestAndWaitForResponse<ArchiveResponse>(host, url, credentials, port, proxy, timeout);
            // The Archive node and its Streams array must both be present; an empty array is
            // accepted.
            if (response.Archive == null)
                throw new ProtocolViolationException();

            if (response.Archive.Streams == null)
                throw new ProtocolViolationException();

            // The count trimming is done per stream, so each stream keeps up to fn earliest plus
            // ln latest recordings of its own.
            if (fn != null || ln != null)
            {
                foreach (Stream stream in response.Archive.Streams)
                { 
                    // A fresh list for each stream keeps picks from different streams apart.
                    List<Recording> recordings = new List<Recording>();
                    
                    if (fn != null) 
                        recordings.AddRange(stream.Recordings.OrderBy(r => r.StartTime).Take((int)fn.Value)); 
                    if (ln != null) 
                        recordings.AddRange(stream.Recordings.OrderByDescending(r => r.StartTime).Take((int)ln.Value)); 
                    
                    // The trimmed array replaces the stream's list on the object that is returned.
                    stream.Recordings = recordings.ToArray();
                }
            }

            return response.Archive.Streams;
        }
        #endregion

        #region " Archive State "
        /// <summary>
        /// Gets the Archive State of all streams' archives.
        /// </summary>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archive state's. Each index contains information about that specific stream's archive state.</returns>
        public override ArchiveState.Stream[] GetArchiveState()
        {
            // No id is sent, so one request returns the archive state of every stream.
            return StaticGetStreamArchiveState(Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets the Archive State of a stream's archive.
        /// </summary>
        /// <param name="id">The stream ID to return archive state for.</param>
        /// <exception cref="ArgumentException">Thrown if the ID is not valid.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive state for the given stream ID.</returns>
        public override ArchiveState.Stream GetArchiveState(string id)
        {
            // Validates the id and then asks archivestate.cgi for that stream only.
            return StaticGetStreamArchiveState(id, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets the Archive State of a stream's archive.
        /// </summary>
        /// <param name="id">The stream ID to return archive state for.</param>
        /// <exception cref="ArgumentException">Thrown if the stream's ID is not valid.</exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>The archive state for the given stream's ID.</returns>
        private static ArchiveState.Stream StaticGetStreamArchiveState(string id, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // Validation comes first, so an invalid id never reaches the network.
            EnsureThatIdIsValid(id);
            string url = string.Format("{0}?id={1}", CGI_ARCHIVE_STATE, id);
            
            // The single-stream reply is wrapped differently from the all-streams reply, hence the
            // separate response type and the SingleArchiveState property.
            SingleArchiveStateResponse response = SendRequestAndWaitForResponse<SingleArchiveStateResponse>(host, url, credentials, port, proxy, timeout);
            if (response.SingleArchiveState == null)
                throw new ProtocolViolationException();

            // Both levels are checked, so the returned Stream is never null.
            if (response.SingleArchiveState.Stream == null)
                throw new ProtocolViolationException();

            return response.SingleArchiveState.Stream;
        }

        /// <summary>
        /// Gets the Archive State of all streams' archives.
        /// </summary>
        /// <exception cref="ProtocolViolationException">Thrown when the camera respond with invalid data (data that makes no sense)</exception>
        /// <returns>An array of archive states. Each index contains information about that specific stream's archive state.</returns>
        private static ArchiveState.Stream[] StaticGetStreamArchiveState(string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // The bare endpoint without an id lists the state of all streams.
            string url = CGI_ARCHIVE_STATE;

            // The ArchiveState node and its Streams array must both be present, or
            // ProtocolViolationException is thrown.
            ArchiveStateResponse response = SendRequestAndWaitForResponse<ArchiveStateResponse>(host, url, credentials, port, proxy, timeout);
            if (response.ArchiveState == null)
                throw new ProtocolViolationException();

            if (response.ArchiveState.Streams == null)
                throw new ProtocolViolationException();

            return response.ArchiveState.Streams;
        }
        #endregion

        #region " Images "
        /// <summary>
        /// Returns the image stream of one stream's current frame, fetched through the private
        /// overload.
        /// </summary>
        public override System.IO.Stream GetLiveSnapshot(string id)
        {
            return GetLiveSnapshot(id, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// This overload is static and takes the connection settings explicitly; the instance
        /// method above supplies them from its properties.
        /// </summary>
        private static System.IO.Stream GetLiveSnapshot(string id, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            EnsureThatIdIsValid(id);
            string url = string.Format("{0}?id={1}", CGI_LIVE_SNAPSHOT, id);

            // The validation delegate checks the HTTP response before the body stream is handed
            // back, so a non-JPEG reply is not returned as an image.
            return SendRequestAndWaitForResponseStream(HttpWebResponseImageJpegContentTypeValidationFunc, host, url, credentials, port, proxy, timeout);
        }

        /// <summary>
        /// Fetches the frame of recording recId at the given time as an image stream.
        /// </summary>
        public override System.IO.Stream GetRecordingSnapshot(String id, String recId, DateTime time)
        {
            return GetRecordingSnapshot(id, recId, time, Host, Credentials, Port, Proxy, Timeout);
        }

        private static System.IO.Stream GetRecordingSnapshot(String id, String recid, DateTime time, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            EnsureThatIdIsValid(id);
            // recid is placed in the query as given and is not checked the way the stream id is;
            // time goes through the same ISO 8601 converter as the archive filters.
            string url = string.Format("{0}?id={1}&recid={2}&time={3}", CGI_RECORDING_SNAPSHOT, id, recid, RtspIso8601DateTimeConverter.ConvertToInvariantString(time));

            // Same JPEG content-type check as the live snapshot.
            return SendRequestAndWaitForResponseStream(HttpWebResponseImageJpegContentTypeValidationFunc, host, url, credentials, port, proxy, timeout);
        }

        /// <summary>
        /// Returns parsed frame details for the same id, recid and time triple that
        /// GetRecordingSnapshot accepts.
        /// </summary>
        public override RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time)
        {
            return GetRecordingSnapshotData(id, recId, time, Host, Credentials, Port, Proxy, Timeout);
        }

        private static RecordingSnapshotData GetRecordingSnapshotData(string id, string recid, DateTime time, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            EnsureThatIdIsValid(id);
            // The query matches the recording snapshot query exactly; only the endpoint differs.
            string url = string.Format("{0}?id={1}&recid={2}&time={3}", CGI_RECORDING_SNAPSHOT_DATA, id, recid, RtspIso8601DateTimeConverter.ConvertToInvariantString(time));

            RecordingSnapshotDataResponse response = SendRequestAndWaitForResponse<RecordingSnapshotDataResponse>(host, url, credentials, port, proxy, timeout);
            // Each level down to Frame is checked, so callers can read
            // RecordingSnapshot.Stream.Recording.Frame without null checks.
            if (response.RecordingSnapshot == null)
                throw new ProtocolViolationException();

            if (response.RecordingSnapshot.Stream == null)
                throw new ProtocolViolationException();

            if (response.RecordingSnapshot.Stream.Recording == null)
                throw new ProtocolViolationException();

            if (response.RecordingSnapshot.Stream.Recording.Frame == null)
                throw new ProtocolViolationException();

            // The whole RecordingSnapshot node is returned, not just the frame, so the stream and
            // recording details stay available.
            return response.RecordingSnapshot;
        }
        #endregion

        #region " RecordingControl "

        /// <summary>
        /// Gets Recording Control information about all streams.
        /// </summary>
        /// <returns>A Stream Recording Control object with current recording control information about the specified stream ID.</returns>
        public override Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            // Asks recctrl.cgi without an id, which returns the control state of every stream.
            return StaticGetRecordingControl(Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets Recording Control information about a given stream.
        /// </summary>
        /// <param name="id">The stream id to return recording control information for.</param>
        /// <returns>A Stream Recording Control object with current recording control information about the specified stream ID.</returns>
        public override Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(string id)
        {
            // Validates the id and returns the control state of one stream.
            return StaticGetRecordingControl(id, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Gets Recording Control information about a given stream.
        /// </summary>
        /// <param name="id">The stream id to return recording control information for.</param>
        /// <returns>A Stream Recording Control object with current recording control information about the specified stream ID.</returns>
        private static Spark.Sdk.Cameras.Streams.RecordingControl.Stream StaticGetRecordingControl(string id, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // The id is checked before the URL is formed, as in every other single-stream request.
            EnsureThatIdIsValid(id);
            string url = string.Format("{0}?id={1}", CGI_RECORDING_CONTROL, id);

            SingleRecctrlResponse response = SendRequestAndWaitForResponse<SingleRecctrlResponse>(host, url, credentials, port, proxy, timeout);
            // Only the Stream node is checked before it is returned.
            if (response.Recctrl.Stream == null)
                throw new ProtocolViolationException();

            return response.Recctrl.Stream;
        }

        /// <summary>
        /// Gets Recording Control information about all streams.
        /// </summary>
        /// <returns>An array of Stream Recording Control objects containing information about the specific stream ID.</returns>
        private Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] StaticGetRecordingControl(string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            string url = string.Format(CGI_RECORDING_CONTROL, new object[] { });

            // The all-streams reply is parsed as RecctrlResponse, whose Streams array must be
            // present.
            RecctrlResponse response = SendRequestAndWaitForResponse<RecctrlResponse>(host, url, credentials, port, proxy, timeout);
            if (response.Recctrl.Streams == null)
                throw new ProtocolViolationException();

            return response.Recctrl.Streams;
        }

        /// <summary>
        /// Performs an action depending on the recording command the camera begins.
        /// </summary>
        /// <param name="id"> The id of the recording stream the recording control will apply to. </param>
        /// <param name="recordingCommand"> The recording controll state. </param>
        /// <param name="recordingContext"> The method of whose action should be perfomed. </param>
        /// <param name="delay"> The amount of time the camera shoud wait until it applies the recording control. </param>
        /// <exception cref="NotSupportedException">Thrown when the method is not supported by this version of the SDK or camera</exception>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values </exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera responds with invalid data (data that makes no sense)</exception>
        public override void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            // The public signature takes the command before the context; the private worker takes
            // them the other way round, and the arguments are passed by name position accordingly.
            DoRecordingControl(id, recordingContext, recordingCommand, delay, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Performs an action depending on the recording command the camera begins.
        /// </summary>
        /// <param name="recordingCommand"> The recording controll state. </param>
        /// <param name="recordingContext"> The method of whose action should be perfomed. </param>
        /// <param name="delay"> The amount of time the camera shoud wait until it applies the recording control. </param>
        /// <exception cref="NotSupportedException">Thrown when the method is not supported by this version of the SDK or camera</exception>
        /// <exception cref="ArgumentException">Thrown if any argument contains illegal or invalid values </exception>
        /// <exception cref="ProtocolViolationException">Thrown when the camera responds with invalid data (data that makes no sense)</exception>
        private static void DoRecordingControl(string id, RecordingContext recordingContext, RecordingCommand recordingCommand, TimeSpan delay, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // Only the Recording context is accepted; any other value throws NotSupportedException
            // before the id is checked or any request is sent.
            if (recordingContext != RecordingContext.Recording)
                throw new NotSupportedException();
            
            EnsureThatIdIsValid(id);
            // ctx uses the enum member name unchanged, not lowercased, and delay is the whole
            // TimeSpan in seconds: TimeSpan.FromMinutes(1) gives "delay=60".
            string url = string.Format("{0}?id={1}&ctx={2}&cmd={3}&delay={4}", CGI_RECORDING_CONTROL, id, recordingContext.ToString(), recordingCommand, delay.TotalSeconds);

            // The camera's status code must be exactly 200000; any other code is turned into
            // ProtocolViolationException.
            if (SendRequestAndWaitForResponse<Response>(host, url, credentials, port, proxy, timeout).Code != 200000)
                throw new ProtocolViolationException();
        }

        #endregion

        #region " MoveTo "

        /// <summary>
        /// Reads the current virtual PTZ window of one stream from moveto.cgi.
        /// </summary>
        public override MoveTo GetMoveTo(string id)
        {
            return StaticGetMoveTo(id, Host, Credentials, Port, Proxy, Timeout);
        }

        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference)
        {
            // Passes null for both the method and t, so neither key appears in the request.
            StaticDoMoveTo(id, w, h, x, y, reference, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t)
        {
            // Same as the overload above, but also forwards the optional method and t values.
            StaticDoMoveTo(id, w, h, x, y, reference, m, t, Host, Credentials, Port, Proxy, Timeout);
        }

        private static MoveTo StaticGetMoveTo(string id, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            EnsureThatIdIsValid(id);
            // A read sends only the id; any geometry parameter would turn the request into a move.
            string url = string.Format("{0}?id={1}", CGI_MOVE_TO, id);

            MoveToResponse response = SendRequestAndWaitForResponse<MoveToResponse>(host, url, credentials, port, proxy, timeout);
            // A missing MoveTo node throws instead of returning null.
            if (response.MoveTo == null)
                throw new ProtocolViolationException();

            return response.MoveTo;
        }

        private static void StaticDoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            // The id is validated before the geometry check, so an invalid id is reported first.
            EnsureThatIdIsValid(id);
            // At least one of w, h, x or y is required; a call with none throws
            // ArgumentNullException with the parameter name "all".
            if (w == null && h == null && x == null && y == null)
                throw new ArgumentNullException("all");

            // Parameters are appended after the mandatory id in a fixed order: w, h, x, y, ref, m
            // and then t.
            string url = string.Format("{0}?id={1}", CGI_MOVE_TO, id);
            
            // Formatting an int? with a value prints just the number, so w=640 gives "&w=640".
            if (w != null) url += string.Format("&w={0}", w);
            if (h != null) url += string.Format("&h={0}", h);
            if (x != null) url += string.Format("&x={0}", x);
            if (y != null) url += string.Format("&y={0}", y);
            // Enum names are lowercased with the invariant culture, just like the info data
            // selector.
            if (reference != null) url += string.Format("&ref={0}", reference.ToString().ToLowerInvariant());
            if (m != null) url += string.Format("&m={0}", m.ToString().ToLowerInvariant());
            // t is appended as given; the code applies no range check to it.
            if (t != null) url += string.Format("&t={0}", t);

            // The reply is discarded; the call returns once the camera has answered.
            SendRequestAndWaitForResponse<Response>(host, url, credentials, port, proxy, timeout);
        }
        #endregion

        #region " Move "
        /// <summary>
        /// Sends only the id, with no movement parameters, because all the optional values are
        /// null.
        /// </summary>
        public override void DoMove(string id)
        {
            StaticDoMove(id, null, null, null, null, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// z is not nullable in this overload, so the z key is always sent, while m may still be
        /// null.
        /// </summary>
        public override void DoMove(string id, int z, MoveMethod? m)
        {
            StaticDoMove(id, z, null, null, m, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Pans and tilts without zoom, since z is passed as null and left out.
        /// </summary>
        public override void DoMove(string id, int? x, int? y, MoveMethod? m)
        {
            StaticDoMove(id, null, x, y, m, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// The most general overload: every nullable value is forwarded and each is added only when
        /// present.
        /// </summary>
        public override void DoMove(string id, int? z, int? x, int? y, MoveMethod? m)
        {
            StaticDoMove(id, z, x, y, m, Host, Credentials, Port, Proxy, Timeout);
        }

        /// <summary>
        /// Unlike StaticDoMoveTo, nothing here requires a movement value, so the id alone is a
        /// valid request.
        /// </summary>
        private static void StaticDoMove(string id, int? z, int? x, int? y, MoveMethod? m, string host, ICredentials credentials = null, int port = DEFAULT_HTTP_PORT, IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT)
        {
            EnsureThatIdIsValid(id);
            
            // The id comes first; the optional z, x, y and m follow in that fixed order.
            string url = string.Format("{0}?id={1}", CGI_MOVE, id);
            if (z != null) url += string.Format("&z={0}", z);
            if (x != null) url += string.Format("&x={0}", x);
            if (y != null) url += string.Format("&y={0}", y);
            // The method enum is lowercased the same way as in moveto.cgi requests.
            if (m != null) url += string.Format("&m={0}", m.ToString().ToLowerInvariant());

            // The reply is discarded; any failure is reported only by the request helper.
            SendRequestAndWaitForResponse<Response>(host, url, credentials, port, proxy, timeout);
        }
        #endregion
    }
}
