/*
 * Drives a network camera over its HTTP CGI interface and implements the AbstractSdk contract for
 * device info, network settings, reboot, live snapshots, archive listings and virtual PTZ. Most
 * device calls go through the private generic SendRequestAndWaitForResponse. It checks the HTTP
 * status, then turns the body into a typed response: key/value text for PTZ position, image size
 * and parameters, a success marker for plain commands, and XML for archive lists. PTZ calls
 * translate between the SDK's pixel window (a size plus a position in the full frame) and the
 * camera's zoom, pan and tilt, using a per-id cache of image size and rotation/mirror settings.
 * DoMoveTo also remembers the last reference corner it used for later calls. Sensor, optics,
 * storage and stream descriptions are fixed values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Spark.Sdk.Cameras.Generic;

using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Sdk.Cameras.VirtualPtz;

namespace Spark.Sdk.Cameras.Axis
{
    /// <summary>
    /// Host, Port, Credentials, Proxy and Timeout come from AbstractSdk and are passed unchanged to
    /// every request this class sends.
    /// </summary>
    public sealed class AxisP13467Sdk : AbstractSdk
    {
        // This SDK populates its own CGIs.
        private const string CGI_SYSTEM = "axis-cgi/";
        private const string CGI_STREAMS = "axis-cgi/";
        private const string CGI_PTZ = "axis-cgi/com/";

        /// <summary>
        /// All CGI paths are relative, with no leading slash, and are handed to the request helper
        /// together with the host and port.
        /// </summary>
        private const string CGI_PARAMETERS = "axis-cgi/param.cgi";
        private const string CGI_ARCHIVE = "axis-cgi/record/list.cgi";

        private const string CGI_MOVE_TO = "axis-cgi/com/ptz.cgi";
        private const string CGI_MOVE = "axis-cgi/com/ptz.cgi";
        private const string CGI_AXIS_IMG_SIZE = "axis-cgi/imagesize.cgi";

        private const int HTTP_RESPONSE_STREAM_READ_CHUNK = 10240; // used to read the HTTP stream when expecting a snapshot

        // AXIS P1346-E 4.3.1, Size and aspect ratio
        private const int MIN_IMAGE_WIDTH = 160;
        private const int MIN_IMAGE_HEIGHT = 90;
        /// <summary>
        /// Of these bounds, MAX_RZOOM, MAX_RPAN and MAX_RTILT are the ones used, as scale factors
        /// in the relative branch of DoMove; MIN_IMAGE_WIDTH and MIN_IMAGE_HEIGHT mark the most
        /// zoomed-in window in both coordinate conversions.
        /// </summary>
        private const int MIN_RZOOM = -9999;
        private const int MAX_RZOOM = 9999;
        private const double MIN_RPAN = -360.0;
        private const double MAX_RPAN = 360.0;
        private const double MIN_RTILT = -360.0;
        private const double MAX_RTILT = 360.0;
        private const int MIN_RZ = -100;
        private const int MAX_RZ = 100;
        private const int MIN_RX = -100;
        private const int MAX_RX = 100;
        private const int MIN_RY = -100;
        private const int MAX_RY = 100;

        // stupid global hack for axis (due to coordinates limitations)
        private Reference lastReference; // Top-left by default

        // Cached camera informations per id
        private readonly System.Collections.Generic.Dictionary<string, CameraInformations> cameraInfo = new System.Collections.Generic.Dictionary<string, CameraInformations>();

        /// <summary>
        /// Each constructor only forwards its connection arguments to AbstractSdk; no device
        /// request is made until a method is called.
        /// </summary>
        public AxisP13467Sdk()
            : base()
        {
        }

        public AxisP13467Sdk(string host)
            : base(host)
        {
        }

        public AxisP13467Sdk(string host, int port)
            : base(host, port)
        {
        }

        public AxisP13467Sdk(string host, ICredentials credentials)
            : base(host, credentials)
        {
        }

        public AxisP13467Sdk(string host, int port, ICredentials credentials)
            : base(host, port, credentials)
        {
        }

        public AxisP13467Sdk(string host, IWebProxy proxy)
            : base(host, proxy)
        {
        }

        public AxisP13467Sdk(string host, int port, IWebProxy proxy)
            : base(host, port, proxy)
        {
        }

        public AxisP13467Sdk(string host, ICredentials credentials, IWebProxy proxy)
            : base(host, credentials, proxy)
        {
        }

        public AxisP13467Sdk(string host, int port, ICredentials credentials, IWebProxy proxy)
            : base(host, port, credentials, proxy)
        {
        }

        public override Info GetInfo()
        {
            // Each getter runs in turn, and several of them query the device, so one failed
            // request ends the whole call with that exception.
            return new Info()
            {
                Version = GetVersionInfo(),
                Sensor = GetSensorInfo(),
                Optics = GetOpticsInfo(),
                Ethernet = GetEthernetInfo(),
                Storage = GetStorageInfo(),
                Streams = GetStreamsInfo()
            };
        }

        public override Sys.Info.Version GetVersionInfo()
        {
            // Makes four param.cgi group requests, one per parameter group, and reads each value
            // by its full dotted name.
            var version = new Sys.Info.Version();
            var parameters = GetParameters("root.Properties.Firmware");
            version.Firmware = parameters["root.Properties.Firmware.Version"];
            parameters = GetParameters("root.Properties.API");
            version.Api = parameters["root.Properties.API.HTTP.Version"];
            parameters = GetParameters("root.Brand");
            version.Model = parameters["root.Brand.ProdShortName"];
            version.ProductId = parameters["root.Brand.ProdNbr"];
            // The serial number is filled with the eth0 MAC address, because that is the value
            // read here.
            parameters = GetParameters("root.Network.eth0");
            version.Serial = parameters["root.Network.eth0.MACAddress"];
            return version;
        }

        public override Sensor GetSensorInfo()
        {
            // Fixed values; nothing here is read from the device. Only the floating-window
            // minimums reuse the 160x90 constants that the PTZ conversions also rely on.
            return new Sensor
            {
                Shape = SensorFormFactor.FormFactor4_3,
                Size = new Sys.Info.Size
                {
                    Width = 40.0,
                    Height = 30.0
                },
                Resolution = new Resolution
                {
                    Width = 1920,
                    Height = 1080,
                    FloatingWnd = new FloatingWnd
                    {
                        MinWidth = MIN_IMAGE_WIDTH,
                        MaxWidth = 1920,
                        MinHeight = MIN_IMAGE_HEIGHT,
                        MaxHeight = 1080
                    }
                }
            };
        }

        public override Optics GetOpticsInfo()
        {
            // Fixed optical description, returned without any device request.
            return new Optics
            {
                Diaphragm = 80,
                FocalLength = new FocalLength
                {
                    Min = 40.0,
                    Max = 630.0
                },
                AngleOfView = new AngleOfView
                {
                    Horizontal = new Horizontal
                    {
                        Min = 0.1,
                        Max = 2.0
                    },
                    Vertical = new Vertical
                    {
                        Min = 0.1,
                        Max = 2.0
                    }
                }
            };
        }

        public override Ethernet GetEthernetInfo()
        {
            // Needs one param.cgi request; the secondary MAC is always the empty string.
            return new Ethernet
            {
                PrimaryMacAddress = GetParameters("root.Network.eth0")["root.Network.eth0.MACAddress"],
                SecondaryMacAddress = string.Empty
            };
        }

        public override Storage GetStorageInfo()
        {
            // Fixed value, returned without any device request.
            return new Storage
            {
                Type = StorageType.Ssd,
                Capacity = 250
            };
        }

        public override Sys.Info.Stream[] GetStreamsInfo()
        {
            // Seven fixed streams with ids "0" to "6"; the live and floating entries report
            // Ethernet 1, the recording and thumbnail entries Ethernet 2.
            return new []
            {
                new Sys.Info.Stream
                {
                    Id = "0", Type = StreamType.Floating, Ethernet = 1
                },
                new Sys.Info.Stream
                {
                    Id = "1", Type = StreamType.Live, Ethernet = 1
                },
                new Sys.Info.Stream
                {
                    Id = "2", Type = StreamType.Live, Ethernet = 1
                },
                new Sys.Info.Stream
                {
                    Id = "3", Type = StreamType.Rec, Ethernet = 2
                },
                new Sys.Info.Stream
                {
                    Id = "4", Type = StreamType.Rec, Ethernet = 2
                },
                new Sys.Info.Stream
                {
                    Id = "5", Type = StreamType.Rec, Ethernet = 2
                },
                new Sys.Info.Stream
                {
                    Id = "6", Type = StreamType.Thumbnails, Ethernet = 2
                }
            };
        }

        public override Sys.Network.Network GetNetwork()
        {
            var network = new Sys.Network.Network();
            // One request returns the whole root.Network group, so the address, DNS and RTSP
            // values all come from the same listing; the HTTP port needs a second request for
            // root.System.
            var parameters = GetParameters("root.Network");
            var dhcp = parameters["root.Network.BootProto"];
            // The boot protocol is compared case-insensitively, so "DHCP" and "dhcp" both set Dhcp
            // to true and any other value sets it to false.
            network.Primary.Dhcp = dhcp.ToLowerInvariant() == "dhcp";
            network.Primary.Hostname = parameters["root.Network.HostName"];
            network.Primary.Ip = parameters["root.Network.eth0.IPAddress"];
            network.Primary.Mask = parameters["root.Network.eth0.SubnetMask"];
            network.Primary.Gateway = parameters["root.Network.DefaultRouter"];
            network.Primary.Dns = parameters["root.Network.DNSServer1"];
            // Convert.ToUInt32 throws FormatException on a non-numeric value and OverflowException
            // on a negative one; a null value yields 0.
            network.Primary.RtspPort = Convert.ToUInt32(parameters["root.Network.RTSP.Port"]);
            parameters = GetParameters("root.System");
            network.Primary.HttpPort = Convert.ToUInt32(parameters["root.System.BoaPort"]);
            return network;
        }

        public override bool IsFirmwareUpgradeSupported
        {
            get { return true; }
        }

        public override IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            throw new InvalidOperationException();
        }

        public override bool IsRebootSupported
        {
            get { return true; }
        }

        // This SDK has no parser for the Axis firmware files, so it cannot upgrade them either.
        public override FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings)
        {
            throw new InvalidOperationException();
        }

        // GET /axis-cgi/restart.cgi
        public override void DoReboot()
        {
            // Sent as a plain command, so a text/plain body containing "Error" is raised as a
            // WebException by the shared request helper.
            SendRequestAndWaitForResponse<Response>(Host, CGI_SYSTEM + "restart.cgi", "", Credentials, Port, Proxy, Timeout);
        }

        public override Time GetTime()
        {
            throw new NotImplementedException();
        }

        // GET /axis-cgi/param.cgi?action=update&... : writes the same parameters GetNetwork reads.
        public override void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            string cgiUri = CGI_PARAMETERS + "?action=update";
            string u = cgiUri;
            // Null, empty and whitespace-only strings are skipped, so they leave the current
            // device value unchanged.
            if (!String.IsNullOrWhiteSpace(hostname)) u += String.Format("&root.Network.HostName={0}", hostname);
            // false is written as "none", the value GetNetwork reads back as not DHCP.
            if (dhcp.HasValue) u += String.Format("&root.Network.BootProto={0}", dhcp.Value ? "dhcp" : "none");
            if (!String.IsNullOrWhiteSpace(ip)) u += String.Format("&root.Network.eth0.IPAddress={0}", ip);
            if (!String.IsNullOrWhiteSpace(mask)) u += String.Format("&root.Network.eth0.SubnetMask={0}", mask);
            if (!String.IsNullOrWhiteSpace(gateway)) u += String.Format("&root.Network.DefaultRouter={0}", gateway);
            if (!String.IsNullOrWhiteSpace(dns)) u += String.Format("&root.Network.DNSServer1={0}", dns);
            if (rtspPort.HasValue) u += String.Format("&root.Network.RTSP.Port={0}", rtspPort.Value);
            if (httpPort.HasValue) u += String.Format("&root.System.BoaPort={0}", httpPort.Value);
            // If the string is still the bare action, nothing was added, and the method throws
            // before any request is sent.
            if (u == cgiUri)
            {
                throw new ArgumentException("No parameters specified. No command can be sent to the device.");
            }
            SendRequestAndWaitForResponse<Response>(Host, u, "", Credentials, Port, Proxy, Timeout);
        }

        // GET /axis-cgi/jpg/image.cgi?camera={cam}
        public override System.IO.Stream GetLiveSnapshot(string id)
        {
            // The id is validated before any network traffic.
            EnsureThatIdIsValid(id);
            Uri fullUri = null;
            // This goes through the base overload that returns the raw HttpWebResponse, because
            // the body is an image and not one of the typed responses the private helper parses.
            using (HttpWebResponse httpWebResponse = SendRequestAndWaitForResponse(out fullUri, Host, String.Format("{0}jpg/image.cgi?camera={1}", CGI_STREAMS, id), Credentials, Port, Proxy, Timeout))
            {
                // Unlike the typed helper, only 200 is accepted here; 204 No Content also raises
                // SparkSdkException carrying the status code.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    throw new SparkSdkException(String.Format("Request: '{0}'. Error: {1}", fullUri.AbsoluteUri, httpWebResponse.StatusDescription), (int)httpWebResponse.StatusCode);
                }
                // The validator returns an exception rather than throwing it, so the caller
                // decides to throw; a null result means the content type was accepted.
                Exception exception = HttpWebResponseImageJpegContentTypeValidationFunc(httpWebResponse, fullUri);
                if (exception != null) throw exception;

                // The whole body is copied into memory in 10240-byte reads, so the returned stream
                // outlives the HTTP response that is disposed when this method exits.
                var snapshot = new MemoryStream();
                using (var stream = httpWebResponse.GetResponseStream())
                {
                    byte[] buffer = new byte[HTTP_RESPONSE_STREAM_READ_CHUNK];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        snapshot.Write(buffer, 0, read);
                    }
                }
                // Rewound so the caller reads the image from its first byte; without this, reads
                // would start at the end of the copied data.
                snapshot.Seek(0, SeekOrigin.Begin);
                return snapshot;
            }
        }

        public override System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }

        public override RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }

        public override Streams.ArchiveState.Stream[] GetArchiveState()
        {
            throw new NotImplementedException();
        }

        public override Streams.ArchiveState.Stream GetArchiveState(string id)
        {
            throw new NotImplementedException();
        }

        public override Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            throw new NotImplementedException();
        }

        public override Streams.RecordingControl.Stream GetRecordingControl(string id)
        {
            throw new NotImplementedException();
        }

        public override void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            throw new NotImplementedException();
        }

        public override Streams.Archive.Stream[] GetArchive()
        {
            // GET /axis-cgi/record/list.cgi
            string cgiUri = CGI_ARCHIVE;
            // The full listing is deserialized as XML into ArchiveResponse; a missing Archive
            // element or stream list is treated as a protocol violation rather than as an empty
            // result.
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchive(string id)
        {
            // GET /axis-cgi/record/list.cgi?id={x}
            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}", id);
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        public override Streams.Archive.Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            // With no time bounds this falls back to the unfiltered listing, so the query is never
            // sent as a bare "list.cgi?".
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchive();
            }
            // GET /axis-cgi/record/list.cgi?starttime=

            string cgiUri = "axis-cgi/record/list.cgi?";
            // Builds "starttime=...", "stoptime=..." or both joined by "&"; both times are
            // formatted by RtspIso8601DateTimeConverter.
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime)
        {
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchive(id);
            }
            // GET /axis-cgi/record/list.cgi?id={x}&starttime=

            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}&", id);
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        public override Streams.Archive.Stream[] GetArchiveFirst(uint fn)
        {
            // GET /axis-cgi/record/list.cgi?maxnumberofresults={x}&sortorder=ascending
            string cgiUri = String.Format("axis-cgi/record/list.cgi?maxnumberofresults={0}&sortorder=ascending", fn);
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchiveFirst(string id, uint fn)
        {
            // GET /axis-cgi/record/list.cgi?id={x}&maxnumberofresults={x}&sortorder=ascending
            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}&maxnumberofresults={1}&sortorder=ascending", id, fn);
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        public override Streams.Archive.Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            // With no time bounds this falls back to the count-only variant.
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchiveFirst(fn);
            }
            // GET /axis-cgi/record/list.cgi?starttime=

            string cgiUri = "axis-cgi/record/list.cgi?";
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            // Separates the time filter from the count; at this point one of the times is set, so
            // the "&" is always added, giving for example
            // "list.cgi?starttime=T&maxnumberofresults=5&sortorder=ascending".
            if (startTime.HasValue || stopTime.HasValue)
            {
                cgiUri += "&";
            }
            cgiUri += String.Format("maxnumberofresults={0}&sortorder=ascending", fn);
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchiveFirst(id, fn);
            }
            // GET /axis-cgi/record/list.cgi?id={x}&starttime=

            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}&", id);
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            // The leading "&" here joins the count to whichever time parameter was written last,
            // for example "?id=1&stoptime=T&maxnumberofresults=3&sortorder=ascending".
            cgiUri += String.Format("&maxnumberofresults={0}&sortorder=ascending", fn);
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        public override Streams.Archive.Stream[] GetArchiveLast(uint ln)
        {
            // GET /axis-cgi/record/list.cgi?maxnumberofresults={x}&sortorder=descending
            string cgiUri = String.Format("axis-cgi/record/list.cgi?maxnumberofresults={0}&sortorder=descending", ln);
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchiveLast(string id, uint ln)
        {
            // GET /axis-cgi/record/list.cgi?id={x}&maxnumberofresults={x}&sortorder=descending
            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}&maxnumberofresults={1}&sortorder=descending", id, ln);
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        /// <summary>
        /// Mirrors the ascending variant, differing only in sortorder=descending.
        /// </summary>
        public override Streams.Archive.Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchiveLast(ln);
            }
            // GET /axis-cgi/record/list.cgi?starttime=

            string cgiUri = "axis-cgi/record/list.cgi?";
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            if (startTime.HasValue || stopTime.HasValue)
            {
                cgiUri += "&";
            }
            cgiUri += String.Format("maxnumberofresults={0}&sortorder=descending", ln);
            var archiveResponse = SendRequestAndWaitForResponse<ArchiveResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (archiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (archiveResponse.Archive.Streams == null)
            {
                throw new ProtocolViolationException();
            }
            return archiveResponse.Archive.Streams;
        }

        public override Streams.Archive.Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            if (!startTime.HasValue && !stopTime.HasValue)
            {
                return GetArchiveLast(id, ln);
            }
            // GET /axis-cgi/record/list.cgi?id={x}&starttime=

            string cgiUri = String.Format("axis-cgi/record/list.cgi?id={0}&", id);
            if (startTime.HasValue)
            {
                cgiUri += String.Format("starttime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(startTime));
            }
            if (stopTime.HasValue)
            {
                if (startTime.HasValue)
                {
                    cgiUri += "&";
                }
                cgiUri += String.Format("stoptime={0}", RtspIso8601DateTimeConverter.ConvertToInvariantString(stopTime));
            }
            // As in the ascending id variant, the "&" joins the count to the last time parameter.
            cgiUri += String.Format("&maxnumberofresults={0}&sortorder=descending", ln);
            var singleArchiveResponse = SendRequestAndWaitForResponse<SingleArchiveResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (singleArchiveResponse.Archive == null)
            {
                throw new ProtocolViolationException();
            }
            if (singleArchiveResponse.Archive.Stream == null)
            {
                throw new ProtocolViolationException();
            }
            return singleArchiveResponse.Archive.Stream;
        }

        public override MoveTo GetMoveTo(string id)
        {
            // Reads the live pan/tilt/zoom, then converts it into a top-left referenced pixel
            // window; see ToAbsoluteAtomicCoordinates for the mapping.
            return ToAbsoluteAtomicCoordinates(id, GetPtzPosition(id));
        }

        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference)
        {
            // An instant move with no timing; the full overload below ignores the method and time
            // arguments.
            DoMoveTo(id, w, h, x, y, reference, MoveToMethod.Instant, 0);
        }

        // Inefficiently having to GET + PUT due to the API being atomic
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Need to look into refactoring")]
        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t)
        {
            // At least one of size or position must be given, otherwise there is nothing to move.
            if (!w.HasValue && !h.HasValue && !x.HasValue && !y.HasValue)
            {
                throw new ArgumentNullException("all");
            }
            // The camera only takes whole positions, so the current window is read first and only
            // the supplied fields are overwritten.
            var current = GetMoveTo(id);
            // Use last reference used in DoMoveTo if not defined
            current.Position.Reference = (reference.HasValue) ? reference.Value : lastReference;
            if (w.HasValue)
            {
                current.Size.Width = w.Value;
            }
            if (h.HasValue)
            {
                current.Size.Height = h.Value;
            }
            if (x.HasValue)
            {
                current.Position.X = x.Value;
            }
            if (y.HasValue)
            {
                current.Position.Y = y.Value;
            }
            if (h.HasValue)
            {
                current.Size.Height = h.Value;
            }
            // The conversion also clamps the window to the 160x90 minimum and the full image size,
            // and may change its height to keep the image aspect ratio.
            var position = ToAbsoluteAxisCoordinates(id, current);
            var cameraInformation = GetCameraInformations(id);
            // Rotation and mirror from the cached view-area settings are sent with every PTZ
            // command, so the device interprets pan and tilt in the same orientation used when
            // reading the position.
            string cgiUri = String.Format("axis-cgi/com/ptz.cgi?camera={0}&imagerotation={1}&mirror={2}", id, cameraInformation.ViewArea.Rotation,
                cameraInformation.ViewArea.Mirror ? "yes" : "no");
            // Only the axes that were supplied are sent: zoom when a width or height was given,
            // pan for x and tilt for y, each rounded to a whole number.
            if (w.HasValue || h.HasValue)
            {
                cgiUri += String.Format("&zoom={0}", position.Zoom);
            }
            if (x.HasValue)
            {
                cgiUri += String.Format("&pan={0}", Convert.ToInt32(position.Pan));
            }
            if (y.HasValue)
            {
                cgiUri += String.Format("&tilt={0}", Convert.ToInt32(position.Tilt));
            }
            var response = SendRequestAndWaitForResponse<Response>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            // Stored only after the request returned without throwing, so a failed move keeps the
            // previous reference.
            lastReference = current.Position.Reference;
        }

        public override void DoMove(string id)
        {
            // With no axes at all, the main overload sends a zero continuous move, which stops the
            // camera.
            DoMove(id, null, null, null, null);
        }

        public override void DoMove(string id, int z, MoveMethod? m)
        {
            DoMove(id, z, null, null, m);
        }

        public override void DoMove(string id, int? x, int? y, MoveMethod? m)
        {
            DoMove(id, null, x, y, m);
        }

        // AXIS API allows for stop when doing a move (empty parameters)
        public override void DoMove(string id, int? z, int? x, int? y, MoveMethod? m)
        {
            EnsureThatIdIsValid(id);
            var cameraInformation = GetCameraInformations(id);
            string cgiUri = String.Format("axis-cgi/com/ptz.cgi?camera={0}&imagerotation={1}&mirror={2}", id, cameraInformation.ViewArea.Rotation,
                cameraInformation.ViewArea.Mirror ? "yes" : "no");
            // Relative is the default when no move method is given.
            var method = (m.HasValue ? m.Value : MoveMethod.Relative);
            // The no-axis case takes priority over the method, so a call with only a method still
            // sends the zero continuous move.
            if (!z.HasValue && !x.HasValue && !y.HasValue)
            {
                cgiUri += String.Format("&continuouszoommove={0}", 0);
                cgiUri += String.Format("&continuouspantiltmove={0},{1}", 0, 0);
            }
            else if (method == MoveMethod.Linear)
            {
                if (z.HasValue)
                {
                    cgiUri += String.Format("&continuouszoommove={0}", z.Value);
                }
                if (x.HasValue || y.HasValue)
                {
                    int cgiX = (x.HasValue ? x.Value : 0);
                    // For example, x=5 and y=10 give "continuouspantiltmove=5,-10"; an axis that
                    // is not given is sent as 0.
                    int cgiY = (y.HasValue ? -y.Value : 0); // Flipping upside-down from Spark API
                    cgiUri += String.Format("&continuouspantiltmove={0},{1}", cgiX, cgiY);
                }
            }
            else
            {
                if (z.HasValue)
                {
                    // Maps z onto the rzoom scale by z/200 times 19998; for example, z=50 gives
                    // 0.25*19998 = 4999.5, which Convert.ToInt32 rounds to the even value 5000.
                    int rZoom = Convert.ToInt32((z.Value / 200.0) * (MAX_RZOOM * 2.0)); // -200 ... 200 -> -9999...9999
                    cgiUri += String.Format("&rzoom={0}", rZoom);
                }
                if (x.HasValue)
                {
                    // x/200 times 720 degrees; for example, x=50 gives rpan=180. Invariant culture
                    // keeps the decimal point regardless of locale.
                    double rPan = (x.Value / 200.0) * (MAX_RPAN * 2.0);
                    cgiUri += String.Format(System.Globalization.CultureInfo.InvariantCulture, "&rpan={0}", rPan);
                }
                if (y.HasValue)
                {
                    // y is negated like the linear branch, so y=50 gives rtilt=-180.
                    double rTilt = (-y.Value / 200.0) * (MAX_RTILT * 2.0);
                    cgiUri += String.Format(System.Globalization.CultureInfo.InvariantCulture, "&rtilt={0}", rTilt);
                }
            }

            var response = SendRequestAndWaitForResponse<Response>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
        }

        // Format: List all/all of group (default)
        // Tested with responseformat: rfc and encoding charset=utf-8
        private Parameters GetParameters(string group = null)
        {
            // Without a group the whole parameter tree is listed; with one, the response is
            // limited to that subtree, and keys keep their full "root.*" names.
            string cgiUri = String.Format("axis-cgi/param.cgi?action=list&responseformat=rfc");
            if (!String.IsNullOrWhiteSpace(group))
            {
                cgiUri += String.Format("&group={0}", group);
            }
            // Parsed by KeyValueResponseUtility through the ParametersResponse branch of the
            // helper; a null parameter set is treated as a protocol violation.
            ParametersResponse parameterResponse = SendRequestAndWaitForResponse<ParametersResponse>(Host, cgiUri, "", Credentials, Port, Proxy, Timeout);
            if (parameterResponse.Parameters == null)
            {
                throw new ProtocolViolationException();
            }
            return parameterResponse.Parameters;
        }

        // GET /axis-cgi/imagesize.cgi?camera={cam}
        private VirtualPtz.Size GetImageSize(string id)
        {
            EnsureThatIdIsValid(id);
            // The reported width and height are the full-frame size that both coordinate
            // conversions scale against.
            string cgiUri = String.Format("axis-cgi/imagesize.cgi?camera={0}", id);
            var sizeResponse = SendRequestAndWaitForResponse<SizeResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (sizeResponse.Size == null)
            {
                throw new ProtocolViolationException();
            }
            return sizeResponse.Size;
        }

        // GET /axis-cgi/com/ptz.cgi?query=position,limits&camera={cam}
        private PtzPosition GetPtzPosition(string id)
        {
            EnsureThatIdIsValid(id);
            var cameraInformation = GetCameraInformations(id);
            // One request returns both the current position and the pan, tilt and zoom limits,
            // which the conversions need together.
            string cgiUri = String.Format("axis-cgi/com/ptz.cgi?query=position,limits&camera={0}&imagerotation={1}&mirror={2}", id,
                cameraInformation.ViewArea.Rotation, cameraInformation.ViewArea.Mirror ? "yes" : "no");
            PtzPositionResponse positionResponse = SendRequestAndWaitForResponse<PtzPositionResponse>(Host, cgiUri, id, Credentials, Port, Proxy, Timeout);
            if (positionResponse.Position == null)
            {
                throw new ProtocolViolationException();
            }
            return positionResponse.Position;
        }

        private ViewArea GetViewAreaCfg(string id)
        {
            // The id is mapped through ViewArea.ViewAreaId to the image index used in the
            // parameter names.
            var viewArea = ViewArea.ViewAreaId(id);
            var parameters = GetParameters(string.Format("image.I{0}", viewArea));
            return new ViewArea(viewArea)
            {
                Mirror = parameters[String.Format("root.Image.I{0}.Appearance.MirrorEnabled", viewArea)] == "yes",
                Rotation = Convert.ToInt32(parameters[String.Format("root.Image.I{0}.Appearance.Rotation", viewArea)])
            };
        }

        /// <summary>
        /// Returns the cached entry for the id when present; otherwise makes two requests (image
        /// size and view-area parameters) and stores the result, which then stays until the
        /// instance is discarded.
        /// </summary>
        private CameraInformations GetCameraInformations(string id)
        {
            if (cameraInfo.ContainsKey(id))
            {
                return cameraInfo[id];
            }
            var current = new CameraInformations
            {
                Id = id,
                ImageSize = GetImageSize(id),
                ViewArea = GetViewAreaCfg(id)
            };
            if (!cameraInfo.ContainsKey(id))
            {
                cameraInfo.Add(id, current);
            }
            return current;
        }

        /// <summary>
        /// Shared request helper: it rejects statuses other than 200 and 204 with a
        /// SparkSdkException carrying the status code, then chooses the parser from the requested
        /// response type.
        /// </summary>
        private static T SendRequestAndWaitForResponse<T>(string host, string cgiUri, string id = "", ICredentials credentials = null, int port = DEFAULT_HTTP_PORT,
            IWebProxy proxy = null, int timeout = DEFAULT_HTTP_TIMEOUT) where T : BaseResponse
        {
            Uri fullUri = null;
            using (HttpWebResponse httpWebResponse = SendRequestAndWaitForResponse(out fullUri, host, cgiUri, credentials, port, proxy, timeout))
            {
                if (httpWebResponse.StatusCode != HttpStatusCode.OK && httpWebResponse.StatusCode != HttpStatusCode.NoContent)
                {
                    var requestUri = fullUri.AbsoluteUri;
                    throw new SparkSdkException(String.Format("Request: '{0}'. Error: {1}", requestUri, httpWebResponse.StatusDescription),
                        (int)httpWebResponse.StatusCode);
                }
                // The type checks are exact, so each response type listed here gets its dedicated
                // parser and any other type falls through to XML deserialization.
                if (typeof(T) == typeof(PtzPositionResponse))
                {
                    return ParseGetPtzPosition(httpWebResponse, id) as T;
                }
                if (typeof(T) == typeof(SizeResponse))
                {
                    return ParseSize(httpWebResponse, id) as T;
                }
                if (typeof(T) == typeof(ParametersResponse))
                {
                    return KeyValueResponseUtility.ParseParameters(httpWebResponse) as T;
                }
                // Plain commands return no data; the body is read only when the content type is
                // exactly "text/plain", and the word "Error" anywhere in it raises a WebException
                // that keeps the response.
                if (typeof(T) == typeof(Response))
                {
                    if (httpWebResponse.ContentType == "text/plain")
                    {
                        using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                        {
                            string responseBody = streamReader.ReadToEnd();
                            if (responseBody.Contains("Error"))
                            {
                                throw new WebException(responseBody, null, WebExceptionStatus.UnknownError, httpWebResponse);
                            }
                        }
                    }
                    // Any other body, including a 204 with none, is reported as this fixed success
                    // response.
                    return new Response
                    {
                        Code = 200000,
                        Message = "OK"
                    } as T;
                }
                // Any other answer (the archive listings) is the XML document the response type declares.
                using (var stream = httpWebResponse.GetResponseStream())
                {
                    // XmlSerializer throws InvalidOperationException if the body is not a document
                    // of type T.
                    return new XmlSerializer(typeof(T)).Deserialize(stream) as T;
                }
            }
        }

        // Parse the response from a /com/ptz.cgi?query=position,limits request
        private static PtzPositionResponse ParseGetPtzPosition(HttpWebResponse httpWebResponse, string id)
        {
            // The body is plain "key=value" lines; the keys are matched with the exact casing used
            // below, lower-case for the position and mixed case for the limits.
            using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                var kvps = KeyValueResponseUtility.ParseKeyValue(streamReader.ReadToEnd());
                return new PtzPositionResponse
                {
                    Code = 200000,
                    Position = new PtzPosition
                    {
                        Pan = Convert.ToDouble(kvps["pan"], System.Globalization.CultureInfo.InvariantCulture),
                        MinPan = Convert.ToDouble(kvps["MinPan"], System.Globalization.CultureInfo.InvariantCulture),
                        MaxPan = Convert.ToDouble(kvps["MaxPan"], System.Globalization.CultureInfo.InvariantCulture),
                        Tilt = Convert.ToDouble(kvps["tilt"], System.Globalization.CultureInfo.InvariantCulture),
                        MinTilt = Convert.ToDouble(kvps["MinTilt"], System.Globalization.CultureInfo.InvariantCulture),
                        MaxTilt = Convert.ToDouble(kvps["MaxTilt"], System.Globalization.CultureInfo.InvariantCulture),
                        Zoom = Convert.ToInt32(kvps["zoom"], System.Globalization.CultureInfo.InvariantCulture),
                        MinZoom = Convert.ToInt32(kvps["MinZoom"], System.Globalization.CultureInfo.InvariantCulture),
                        MaxZoom = Convert.ToInt32(kvps["MaxZoom"], System.Globalization.CultureInfo.InvariantCulture)
                    }
                };
            }
        }

        private static SizeResponse ParseSize(HttpWebResponse httpWebResponse, string id)
        {
            using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                // Reads the "image width" and "image height" keys, spaces included.
                var kvps = KeyValueResponseUtility.ParseKeyValue(streamReader.ReadToEnd());
                return new SizeResponse
                {
                    Code = 200000,
                    Size =
                    {
                        Width = Convert.ToInt32(kvps["image width"]),
                        Height = Convert.ToInt32(kvps["image height"])
                    }
                };
            }
        }

        // Returned based on current PTZ settings
        // Min width/height is 160/90 = Max zoom
        // Max width/height is full frame = Min zoom (ImageSize[x]) 
        // i.e. bounded by MIN_IMAGE_WIDTH (160), MIN_IMAGE_HEIGHT (90) and by
        // /Properties/Image/Size/Max/Width (1920 by default)
        // /Properties/Image/Size/Max/Height (1080 by default)
        // However the above variables cannot be dynamically set (/Image/Size 
        // only exposes read-only parameters).
        private MoveTo ToAbsoluteAtomicCoordinates(string id, PtzPosition position, Reference reference = Reference.TopLeft)
        {
            var imageSize = GetCameraInformations(id).ImageSize;
            // Zoom is mapped linearly from the full width at MinZoom down to 160 at MaxZoom. For a
            // 1920x1080 image with zoom 1..9999, zoom 5000 gives 4999/9998 = 0.5, so
            // 0.5*(160-1920)+1920 = 1040.
            var width = Convert.ToInt32((((position.Zoom - position.MinZoom) / Convert.ToDouble(position.MaxZoom - position.MinZoom)) * (MIN_IMAGE_WIDTH - imageSize.Width)) + imageSize.Width);
            // Height follows the image aspect ratio: 1040/1920*1080 = 585.
            var height = Convert.ToInt32((width / Convert.ToDouble(imageSize.Width)) * imageSize.Height);
            // Pan and tilt are spread linearly across the frame around its centre, with tilt
            // inverted because pixel y grows downward. With pan -180..180, pan 90 gives 960 +
            // 1920/360*90 = 1440, and tilt 0 gives 540.
            var x = (imageSize.Width / 2) + Convert.ToInt32((imageSize.Width / (position.MaxPan - position.MinPan)) * position.Pan);
            var y = (imageSize.Height / 2) - Convert.ToInt32((imageSize.Height / (position.MaxTilt - position.MinTilt)) * position.Tilt);
            // Shifts the centre to the window's top-left corner; in the example x becomes 1440-520
            // = 920 and y about 540-292 = 248.
            if (reference == Reference.TopLeft)
            {
                x -= (width / 2);
                y -= (height / 2);
            }
            // Nested initializers fill the Size and Position objects that MoveTo already holds.
            return new MoveTo
            {
                Id = id,
                Size = { Width = width, Height = height },
                Position = { X = x, Y = y, Reference = reference }
            };
        }

        /// <summary>
        /// Inverse of ToAbsoluteAtomicCoordinates. It fetches the live limits, fills Zoom, Pan and
        /// Tilt into that fresh position and returns it; the clamping below also changes the size
        /// on the passed MoveTo.
        /// </summary>
        private PtzPosition ToAbsoluteAxisCoordinates(string id, MoveTo position)
        {
            var imageSize = GetCameraInformations(id).ImageSize;
            PtzPosition current = GetPtzPosition(id);
            // A window below 160 wide or 90 high becomes exactly 160x90; one wider than the image
            // becomes the full image size.
            if (position.Size.Width < MIN_IMAGE_WIDTH || position.Size.Height < MIN_IMAGE_HEIGHT)
            {
                position.Size.Width = MIN_IMAGE_WIDTH;
                position.Size.Height = MIN_IMAGE_HEIGHT;
            }
            else if (position.Size.Width > imageSize.Width)
            {
                position.Size.Width = imageSize.Width;
                position.Size.Height = imageSize.Height;
            }
            if ((double)imageSize.Width / imageSize.Height != (double)position.Size.Width / position.Size.Height) // Strange floating point comparison...
            {
                // Height is recomputed from the width to keep the image ratio; for width 1040 on
                // 1920x1080 this gives 1080*1040/1920 = 585.
                position.Size.Height = (imageSize.Height) * position.Size.Width / imageSize.Width;
            }
            // Reverses the width mapping: (1040-1920)/(160-1920) = 0.5, times 9998, plus MinZoom
            // 1, gives zoom 5000.
            var zoom = (int)((position.Size.Width - imageSize.Width) / (double)(MIN_IMAGE_WIDTH - imageSize.Width) * (current.MaxZoom - current.MinZoom) + current.MinZoom);
            double x = position.Position.X - imageSize.Width / 2;
            double y = imageSize.Height / 2 - position.Position.Y;
            // A top-left position is moved to the window centre first. In the example, X=920 gives
            // 920-960+520 = 480 and Y=248 gives about 540-248-292 = 0.
            if (position.Position.Reference == Reference.TopLeft)
            {
                x += position.Size.Width / 2;
                y -= position.Size.Height / 2;
            }
            // Pixel offsets from the frame centre are scaled to the pan and tilt ranges:
            // 480*360/1920 = 90 degrees of pan, matching the forward example.
            double panRatio = x * (current.MaxPan - current.MinPan) / imageSize.Width;
            double tiltRatio = y * (current.MaxTilt - current.MinTilt) / imageSize.Height;
            current.Zoom = zoom;
            current.Pan = panRatio;
            current.Tilt = tiltRatio;
            return current;
        }
    }
}
