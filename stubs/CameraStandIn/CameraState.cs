// Camera stand-in: the state one simulated camera keeps (identity, network, clock, recordings, PTZ, firmware, reboot).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.VirtualPtz;
using ArchiveStream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using InfoStream = Spark.Sdk.Cameras.Sys.Info.Stream;
using Size = Spark.Sdk.Cameras.VirtualPtz.Size;
using Version = Spark.Sdk.Cameras.Sys.Info.Version;

namespace CameraStandIn
{
    public class CameraState
    {
        public const int SensorWidth = 1920;
        public const int SensorHeight = 1080;

        public CameraState()
        {
            Brand = "StandIn";
            Model = "Stand-in camera";
            ProductId = "SR-C-U56600-S";
            Serial = "SN-0001";
            Api = "1.0";
            MacAddress = "00-11-22-33-44-55";
            MacAddress2 = "00-11-22-33-44-56";
            FirmwareVersion = "01.00.00";
            FirmwareDate = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeZone = "UTC";
            RebootDuration = TimeSpan.FromSeconds(1);
            RebootCheck = "none";
            ResetNetworkToDefaults();
            foreach (var stream in Streams) Recordings[stream.Id] = new List<Recording>();
            Pan = 0; Tilt = 0; Zoom = 1;
        }

        // Identity and firmware
        public string Brand { get; set; }
        public string Model { get; set; }
        public string ProductId { get; set; }
        public string Serial { get; set; }
        public string Api { get; set; }
        public string MacAddress { get; set; }
        public string MacAddress2 { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime FirmwareDate { get; set; }

        /// <summary>Firmware uploaded and waiting for the next reboot; null when none.</summary>
        public FirmwareInfo PendingFirmware { get; set; }
        public bool PendingFirmwareInvalid { get; set; }
        public bool ResetNetworkAtReboot { get; set; }
        public int FirmwareProgressStep { get; set; }

        // Clock
        public TimeSpan ClockOffset { get; set; }
        public string TimeZone { get; set; }
        public DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }

        // Network (what the camera answers; the server listens on its own port whatever HttpPort says unless it is moved)
        public Network Network { get; private set; }

        // Reboot
        public TimeSpan RebootDuration { get; set; }
        public string RebootCheck { get; set; }
        public int Reboots { get; private set; }

        // Streams, recordings, recording control and virtual PTZ
        public readonly InfoStream[] Streams =
        {
            new InfoStream { Id = "0", Type = StreamType.Floating, Ethernet = 1 },
            new InfoStream { Id = "1", Type = StreamType.Live, Ethernet = 1 },
            new InfoStream { Id = "2", Type = StreamType.Live, Ethernet = 1 },
            new InfoStream { Id = "3", Type = StreamType.Rec, Ethernet = 2 },
            new InfoStream { Id = "4", Type = StreamType.Rec, Ethernet = 2 },
            new InfoStream { Id = "5", Type = StreamType.Rec, Ethernet = 2 },
            new InfoStream { Id = "6", Type = StreamType.Thumbnails, Ethernet = 2 },
        };
        public readonly Dictionary<string, List<Recording>> Recordings = new Dictionary<string, List<Recording>>();
        public readonly Dictionary<string, MoveTo> Windows = new Dictionary<string, MoveTo>();
        public double Pan { get; set; }
        public double Tilt { get; set; }
        public int Zoom { get; set; }

        public bool HasStream(string id)
        {
            return id != null && Streams.Any(s => s.Id == id);
        }

        public void ResetNetworkToDefaults()
        {
            Network = new Network();
            Network.Primary.Hostname = "standin";
            Network.Primary.Dhcp = false;
            Network.Primary.Ip = "10.0.0.20";
            Network.Primary.Mask = "255.255.255.0";
            Network.Primary.Gateway = "10.0.0.1";
            Network.Primary.Dns = "10.0.0.1";
            Network.Primary.HttpPort = 80;
            Network.Primary.RtspPort = 554;
            Network.Secondary.Hostname = "standin2";
            Network.Secondary.Ip = "10.0.1.20";
            Network.Secondary.Mask = "255.255.255.0";
            Network.Secondary.Gateway = "10.0.1.1";
            Network.Secondary.Dns = "10.0.1.1";
            Network.Secondary.HttpPort = 80;
            Network.Secondary.RtspPort = 554;
        }

        public Version Version()
        {
            return new Version { Api = Api, Firmware = FirmwareVersion, Model = Model, ProductId = ProductId, Serial = Serial, Brand = Brand, Date = FirmwareDate };
        }

        public Ethernet Ethernet()
        {
            var e = new Ethernet { PrimaryMacAddress = MacAddress, SecondaryMacAddress = MacAddress2 };
            e.PrimaryNetworkAdapterStatus = new NetworkAdapterStatus { Ip = Network.Primary.Ip, Mask = Network.Primary.Mask, Gateway = Network.Primary.Gateway, Dns = Network.Primary.Dns };
            e.SecondaryNetworkAdapterStatus = new NetworkAdapterStatus { Ip = Network.Secondary.Ip, Mask = Network.Secondary.Mask, Gateway = Network.Secondary.Gateway, Dns = Network.Secondary.Dns };
            return e;
        }

        public Info Info()
        {
            return new Info
            {
                Version = Version(),
                Sensor = new Sensor { Shape = SensorFormFactor.FormFactor16_9, Size = new Spark.Sdk.Cameras.Sys.Info.Size { Width = 6.4, Height = 3.6 }, Resolution = new Resolution { Width = SensorWidth, Height = SensorHeight, FloatingWnd = new FloatingWnd { MinWidth = 160, MinHeight = 90, MaxWidth = SensorWidth, MaxHeight = SensorHeight } } },
                Optics = new Optics { Diaphragm = 2.8, FocalLength = new FocalLength { Min = 4, Max = 4 }, AngleOfView = new AngleOfView { Horizontal = new Horizontal { Min = 90, Max = 90 }, Vertical = new Vertical { Min = 55, Max = 55 } } },
                Ethernet = Ethernet(),
                Storage = new Storage { Type = StorageType.Ssd, Capacity = 64 },
                Streams = Streams
            };
        }

        // Recordings

        public Recording AddRecording(string streamId, DateTime start, DateTime? stop)
        {
            var list = Recordings[streamId];
            var recording = new Recording
            {
                Id = string.Format("{0}-{1}", streamId, list.Count + 1),
                Name = string.Format("rec{0}", list.Count + 1),
                Quality = 80, Fps = 25, Video = Spark.Sdk.Cameras.Streams.VideoEncoder.H264,
                StartTime = start, StopTime = stop
            };
            recording.Resolution.Width = SensorWidth;
            recording.Resolution.Height = SensorHeight;
            list.Add(recording);
            return recording;
        }

        public bool IsRecording(string streamId)
        {
            return Recordings[streamId].Any(r => !r.StopTime.HasValue);
        }

        public void StartRecording(string streamId)
        {
            if (!IsRecording(streamId)) AddRecording(streamId, Now, null);
        }

        public void StopRecording(string streamId)
        {
            foreach (var r in Recordings[streamId].Where(r => !r.StopTime.HasValue)) r.StopTime = Now;
        }

        /// <summary>The stream's recordings that overlap [start, stop], oldest first.</summary>
        public ArchiveStream Archive(string streamId, DateTime? start, DateTime? stop)
        {
            var now = Now;
            return new ArchiveStream
            {
                Id = streamId,
                Recordings = Recordings[streamId]
                    .Where(r => (!stop.HasValue || r.StartTime <= stop.Value) && (!start.HasValue || (r.StopTime ?? now) >= start.Value))
                    .OrderBy(r => r.StartTime).ToArray()
            };
        }

        public IEnumerable<string> RecordedStreamIds
        {
            get { return Streams.Where(s => s.Type == StreamType.Rec || s.Type == StreamType.Thumbnails).Select(s => s.Id); }
        }

        // Virtual PTZ

        public MoveTo Window(string id)
        {
            MoveTo window;
            if (!Windows.TryGetValue(id, out window))
            {
                window = new MoveTo { Id = id, Size = new Size { Width = SensorWidth, Height = SensorHeight }, Position = new Position { X = 0, Y = 0, Reference = Reference.TopLeft } };
                Windows[id] = window;
            }
            return window;
        }

        // Firmware: the camera reads the uploaded file as the family's parser reads it.

        public FirmwareInfo ReadFirmwareFile(byte[] content, bool legacy)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, content);
                using (IFirmwareUpgradeFileParser parser = legacy ? (IFirmwareUpgradeFileParser)new LegacyV1FirmwareUpgradeFileParser() : new AtomicFirmwareUpgradeFileParser())
                {
                    parser.Open(path);
                    return parser.Parse();
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>What happens while the camera restarts: an uploaded firmware becomes the running one.</summary>
        public void Restart()
        {
            if (PendingFirmware != null)
            {
                FirmwareVersion = PendingFirmware.FirmwareVersion;
                FirmwareDate = PendingFirmware.FirmwareDate;
                PendingFirmware = null;
                if (ResetNetworkAtReboot) ResetNetworkToDefaults();
            }
            ResetNetworkAtReboot = false;
            PendingFirmwareInvalid = false;
            FirmwareProgressStep = 0;
            RebootCheck = "completed";
            Reboots++;
        }

        // Snapshots: a JPEG drawn for the stream and the time asked.

        public byte[] Snapshot(string id, int width, int height, DateTime time)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var memory = new MemoryStream())
            {
                int seed = (id ?? string.Empty).GetHashCode();
                graphics.Clear(Color.FromArgb(255, seed & 0xff, (seed >> 8) & 0xff, (seed >> 16) & 0xff));
                int bar = (int)(time.TimeOfDay.TotalSeconds % 60 / 60 * width);
                graphics.FillRectangle(Brushes.White, bar, 0, Math.Max(1, width / 60), height);
                bitmap.Save(memory, ImageFormat.Jpeg);
                return memory.ToArray();
            }
        }
    }
}
