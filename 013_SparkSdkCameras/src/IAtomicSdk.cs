/*
 * Declares the operations a camera SDK offers. These are connection settings, device and storage
 * info, network settings, firmware upgrade and reboot guarded by support flags, archive listing
 * with optional stream id and time range, archive state, live and recorded snapshots, recording
 * control, and virtual PTZ moves. Overloads that take a stream id return a single stream object,
 * while those without one return an array.
 */
using System;
using System.Net;


using Spark.Sdk.Cameras.Legacy;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Sdk;
using Cameras = Spark.Sdk.Cameras;

namespace Spark.Sdk.Cameras
{
    public interface IAtomicSdk
    {
        string Host { get; set; }
        int Port { get; set; }
        int Timeout { get; set; }
        IWebProxy Proxy { get; set; }
        ICredentials Credentials { get; set; }
        
        Sys.Info.Info GetInfo();
        Sys.Info.Version GetVersionInfo();
        Sensor GetSensorInfo();
        Optics GetOpticsInfo();
        Ethernet GetEthernetInfo();
        Storage GetStorageInfo();
        Sys.Info.Stream[] GetStreamsInfo();

        Sys.Network.Network GetNetwork();
        /// <summary>
        /// Parameters come in pairs such as ip and ip2, and every non-string value is nullable,
        /// letting a caller leave individual settings out.
        /// </summary>
        void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange);

        /// <summary>
        /// Callers can check the support flag before calling the matching method; in the shown
        /// implementation both flags are virtual and return true.
        /// </summary>
        bool IsFirmwareUpgradeSupported { get; }
        IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser();
        FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings) where T : FirmwareUpgradeSettings;

        bool IsRebootSupported { get; }
        void DoReboot();

        Streams.Archive.Stream[] GetArchive();
        Streams.Archive.Stream GetArchive(string id);
        Streams.Archive.Stream[] GetArchive(DateTime? startTime, DateTime? stopTime);
        Streams.Archive.Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime);
        /// <summary>
        /// GetArchiveFirst and GetArchiveLast take the same id and time filters as GetArchive, plus
        /// a uint fn or ln argument.
        /// </summary>
        Streams.Archive.Stream[] GetArchiveFirst(uint fn);
        Streams.Archive.Stream GetArchiveFirst(string id, uint fn);
        Streams.Archive.Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn);
        Streams.Archive.Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn);
        Streams.Archive.Stream[] GetArchiveLast(uint ln);
        Streams.Archive.Stream GetArchiveLast(string id, uint ln);
        Streams.Archive.Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln);
        Streams.Archive.Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln);

        /// <summary>
        /// Archive state and recording control use their own Stream types from separate namespaces,
        /// distinct from Streams.Archive.Stream and System.IO.Stream.
        /// </summary>
        Streams.ArchiveState.Stream[] GetArchiveState();
        Streams.ArchiveState.Stream GetArchiveState(string id);

        Sys.Time.Time GetTime();

        System.IO.Stream GetLiveSnapshot(string id);
        System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time);
        RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time);

        Streams.RecordingControl.Stream[] GetRecordingControl();
        Streams.RecordingControl.Stream GetRecordingControl(string id);
        void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay);

        VirtualPtz.MoveTo GetMoveTo(string id);
        void DoMoveTo(string id, int? w, int? h, int? x, int? y, Cameras.VirtualPtz.Reference? reference);
        void DoMoveTo(string id, int? w, int? h, int? x, int? y, Cameras.VirtualPtz.Reference? reference, Cameras.VirtualPtz.MoveToMethod? m, int? t);
        void DoMove(string id);
        void DoMove(string id, int z, Cameras.VirtualPtz.MoveMethod? m);
        void DoMove(string id, int? x, int? y, Cameras.VirtualPtz.MoveMethod? m);
        void DoMove(string id, int? z, int? x, int? y, Cameras.VirtualPtz.MoveMethod? m);
    }
}
