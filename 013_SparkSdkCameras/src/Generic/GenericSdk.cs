/*
 * Builds fixed sample camera details in memory instead of asking a device. GetInfo calls each of
 * the other information methods once and packs their results into one Info object. None of these
 * methods read the host, port, credentials or proxy given to the constructors, which only pass
 * them on to AbstractSdk. No state is kept between calls, so every call builds new objects.
 */
using System;
using System.Net;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.VirtualPtz;
using ArchiveStream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using Size = Spark.Sdk.Cameras.Sys.Info.Size;
using Stream = Spark.Sdk.Cameras.Sys.Info.Stream;
using Version = Spark.Sdk.Cameras.Sys.Info.Version;


namespace Spark.Sdk.Cameras.Generic
{
    public sealed class GenericSdk : AbstractSdk
    {        
        /// <summary>
        /// Each constructor hands its arguments unchanged to the matching AbstractSdk constructor
        /// and adds no setup of its own, so any connection defaults come from the base class.
        /// </summary>
        public GenericSdk()
        {
        }

        public GenericSdk(string host)
            : base(host)
        {
        }

        public GenericSdk(string host, int port)
            :base(host, port)
        {
        }

        public GenericSdk(string host, ICredentials credentials)
            : base(host, credentials)
        {
        }

        public GenericSdk(string host, int port, ICredentials credentials)
            : base(host, port, credentials)
        {
        }

        public GenericSdk(string host, IWebProxy proxy)
            : base(host, proxy)
        {
        }

        public GenericSdk(string host, int port, IWebProxy proxy)
            : base(host, port, proxy)
        {
        }

        public GenericSdk(string host, ICredentials credentials, IWebProxy proxy)
            : base(host, credentials, proxy)
        {
        }

        public GenericSdk(string host, int port, ICredentials credentials, IWebProxy proxy)
            : base(host, port, credentials, proxy)
        {
        }

        #region Information

        public override Info GetInfo()
        {
            // The parts come from the same methods callers can use one by one, so the combined
            // result matches those single calls. The exception is the serial number, which
            // GetVersionInfo makes anew on every call.
            Info info = new Info
            {
                Version = GetVersionInfo(),
                Sensor = GetSensorInfo(),
                Optics = GetOpticsInfo(),
                Ethernet = GetEthernetInfo(),
                Storage = GetStorageInfo(),
                Streams = GetStreamsInfo()
            };

            return info;
        }
        public override Version GetVersionInfo()
        {
            // Serial is a new Guid string each time, so two calls never report the same serial,
            // and Version objects from separate calls differ even though every other field is
            // constant.
            Version version = new Version
            {
                Api = "Generic 1.0",
                Firmware = "Generic 1.0",
                Model = "Generic Camera",
                ProductId = "Generic Product Id",
                Serial = Guid.NewGuid().ToString()
            };

            return version;
        }

        public override Sensor GetSensorInfo()
        {
            // The size of 40.0 by 30.0 and the resolution of 4000 by 3000 both have the 4:3 ratio
            // named by the form factor. Dividing gives 0.01 size units per pixel on each axis. The
            // floating window may range from 96 by 80 up to the full 4000 by 3000 resolution.
            Sensor sensor = new Sensor
            {
                Shape = SensorFormFactor.FormFactor4_3,
                Size = new Size
                {
                    Width = 40.0,
                    Height = 30.0
                },
                Resolution = new Resolution
                {
                    Width = 4000,
                    Height = 3000,
                    FloatingWnd = new FloatingWnd
                    {
                        MinWidth = 96,
                        MaxWidth = 4000,
                        MinHeight = 80,
                        MaxHeight = 3000
                    }
                }
            };
            return sensor;
        }

        public override Optics GetOpticsInfo()
        {
            // The focal length range of 40.0 to 630.0 spans a factor of 15.75, and both angle of
            // view axes share the same 0.1 to 2 range.
            Optics optics = new Optics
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
                        Max = 2
                    },
                    Vertical = new Vertical
                    {
                        Min = 0.1,
                        Max = 2
                    }
                }
            };
            
            return optics;
        }

        public override Ethernet GetEthernetInfo()
        {
            // The addresses are fixed literals, so every instance reports the same pair.
            Ethernet ethernet = new Ethernet
            {
                PrimaryMacAddress = "00-08-74-4C-7F-1D",
                SecondaryMacAddress = "00-08-74-4C-7F-1E"
            };
            return ethernet;
        }

        public override Storage GetStorageInfo()
        {
            Storage storage = new Storage
            {
                Type = StorageType.Ssd, Capacity = 250
            };

            return storage;
        }
        public override Stream[] GetStreamsInfo()
        {
			// The seven streams have Id strings equal to their array index, so streams[i].Id is
			// i.ToString(). The floating stream and the two live streams carry Ethernet 1. The
			// three recording streams and the thumbnail stream carry Ethernet 2. A new array is
			// built on each call, so a caller that changes it does not affect later results.
			Stream[] streams = new[]
			{
			    new Stream
				{
					Id = "0", Type = StreamType.Floating, Ethernet = 1
				},
				new Stream
				{
					Id = "1", Type = StreamType.Live, Ethernet = 1
				},
				new Stream
				{
					Id = "2", Type = StreamType.Live, Ethernet = 1
				},
				new Stream
				{
					Id = "3", Type = StreamType.Rec, Ethernet = 2
				},
				new Stream
				{
					Id = "4", Type = StreamType.Rec, Ethernet = 2
				},
				new Stream
				{
					Id = "5", Type = StreamType.Rec, Ethernet = 2
				},
				new Stream
				{
					Id = "6", Type = StreamType.Thumbnails, Ethernet = 2
				}
			};

            return streams;
        }

        #endregion

        #region Maintenance

        public override bool IsFirmwareUpgradeSupported { get { return false; } }

        public override IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            throw new NotSupportedException();
        }

        public override FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings)
        {
            throw new NotSupportedException();
        }

        public override bool IsRebootSupported { get { return true; } }

        public override void DoReboot()
        {
            // The sample camera lives in memory: there is nothing to restart.
        }

        #endregion

        #region Clock and network

        public override Time GetTime()
        {
            // The sample camera's clock is this machine's clock.
            return new Time { Utc = DateTime.UtcNow, TimeZone = "UTC" };
        }

        public override Network GetNetwork()
        {
            throw new NotSupportedException();
        }

        public override void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Recordings, snapshots and virtual PTZ (not offered by the sample camera)

        public override ArchiveStream[] GetArchive() { throw new NotSupportedException(); }
        public override ArchiveStream GetArchive(string id) { throw new NotSupportedException(); }
        public override ArchiveStream[] GetArchive(DateTime? startTime, DateTime? stopTime) { throw new NotSupportedException(); }
        public override ArchiveStream GetArchive(string id, DateTime? startTime, DateTime? stopTime) { throw new NotSupportedException(); }
        public override ArchiveStream[] GetArchiveFirst(uint fn) { throw new NotSupportedException(); }
        public override ArchiveStream GetArchiveFirst(string id, uint fn) { throw new NotSupportedException(); }
        public override ArchiveStream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn) { throw new NotSupportedException(); }
        public override ArchiveStream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn) { throw new NotSupportedException(); }
        public override ArchiveStream[] GetArchiveLast(uint ln) { throw new NotSupportedException(); }
        public override ArchiveStream GetArchiveLast(string id, uint ln) { throw new NotSupportedException(); }
        public override ArchiveStream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln) { throw new NotSupportedException(); }
        public override ArchiveStream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln) { throw new NotSupportedException(); }

        public override Streams.ArchiveState.Stream[] GetArchiveState() { throw new NotSupportedException(); }
        public override Streams.ArchiveState.Stream GetArchiveState(string id) { throw new NotSupportedException(); }

        public override System.IO.Stream GetLiveSnapshot(string id) { throw new NotSupportedException(); }
        public override System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time) { throw new NotSupportedException(); }
        public override RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time) { throw new NotSupportedException(); }

        public override Streams.RecordingControl.Stream[] GetRecordingControl() { throw new NotSupportedException(); }
        public override Streams.RecordingControl.Stream GetRecordingControl(string id) { throw new NotSupportedException(); }
        public override void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay) { throw new NotSupportedException(); }

        public override MoveTo GetMoveTo(string id) { throw new NotSupportedException(); }
        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference) { throw new NotSupportedException(); }
        public override void DoMoveTo(string id, int? w, int? h, int? x, int? y, Reference? reference, MoveToMethod? m, int? t) { throw new NotSupportedException(); }
        public override void DoMove(string id) { throw new NotSupportedException(); }
        public override void DoMove(string id, int z, MoveMethod? m) { throw new NotSupportedException(); }
        public override void DoMove(string id, int? x, int? y, MoveMethod? m) { throw new NotSupportedException(); }
        public override void DoMove(string id, int? z, int? x, int? y, MoveMethod? m) { throw new NotSupportedException(); }

        #endregion
    }
}
