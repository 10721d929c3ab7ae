/*
 * Presents one IAtomicSdk by routing each call to one of two inner SDKs. An AtomicSdk built from
 * the host settings answers device info, time, network, firmware, reboot and virtual PTZ calls. An
 * ImageFilesSequenceSdk built from a folder path answers archive queries and snapshots. Both are
 * created in the constructor and cannot be replaced afterwards, because the fields are readonly.
 * Archive state and recording control are backed by neither side and throw NotSupportedException.
 */
using System;
using System.Net;
using System.IO;

using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.ImageFilesSequence;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Cameras = Spark.Sdk.Cameras;

namespace Spark.Sdk.Cameras.AtomicImageFilesSequence
{
    public class AtomicImageFilesSequenceSdk : IAtomicSdk
    {
        /// <summary>
        /// Builds both inner SDKs with their parameterless constructors, so host and folder
        /// settings can be supplied later through the properties.
        /// </summary>
        public AtomicImageFilesSequenceSdk()
        {
            this.atomicSdk = new AtomicSdk();
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk();
        }
        /// <summary>
        /// The remaining constructors differ only in which host-side arguments (port, credentials,
        /// proxy) they pass on to AtomicSdk; folderPath always goes to the single-argument
        /// ImageFilesSequenceSdk constructor.
        /// </summary>
        public AtomicImageFilesSequenceSdk(string host, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, int port, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, port);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, ICredentials credentials, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, credentials);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, int port, ICredentials credentials, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, port, credentials);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, IWebProxy proxy, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, proxy);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, int port, IWebProxy proxy, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, port, proxy);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, ICredentials credentials, IWebProxy proxy, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, credentials, proxy);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }
        public AtomicImageFilesSequenceSdk(string host, int port, ICredentials credentials, IWebProxy proxy, string folderPath)
        {
            this.atomicSdk = new AtomicSdk(host, port, credentials, proxy);
            this.imageFileSequenceSdk = new ImageFilesSequenceSdk(folderPath);
        }

        /// <summary>
        /// These properties hold no state of their own: they read and write the host-side SDK.
        /// Changing Timeout or Credentials here leaves the folder-side SDK's values as they were.
        /// </summary>
        public string Host { get { return this.atomicSdk.Host; } set { this.atomicSdk.Host = value; } }
        public int Port { get { return this.atomicSdk.Port; } set { this.atomicSdk.Port = value; } }
        public int Timeout { get { return this.atomicSdk.Timeout; } set { this.atomicSdk.Timeout = value; } }
        public IWebProxy Proxy { get { return this.atomicSdk.Proxy; } set { this.atomicSdk.Proxy = value; } }
        public ICredentials Credentials { get { return this.atomicSdk.Credentials; } set { this.atomicSdk.Credentials = value; } }
        /// <summary>
        /// There is no field for the folder path; it lives in the Host property of the folder-side
        /// SDK, which is a different object from the one behind the Host property above.
        /// </summary>
        public string FolderPath { get { return this.imageFileSequenceSdk.Host; } set { this.imageFileSequenceSdk.Host = value; } }

        /// <summary>
        /// Device descriptions come from the host-side SDK, not from the image folder.
        /// </summary>
        public Sys.Info.Info GetInfo()
        {
            return this.atomicSdk.GetInfo();
        }
        public Sys.Info.Version GetVersionInfo()
        {
            return this.atomicSdk.GetVersionInfo();
        }
        public Sensor GetSensorInfo()
        {
            return this.atomicSdk.GetSensorInfo();
        }
        public Optics GetOpticsInfo()
        {
            return this.atomicSdk.GetOpticsInfo();
        }
        public Ethernet GetEthernetInfo()
        {
            return this.atomicSdk.GetEthernetInfo();
        }
        public Storage GetStorageInfo()
        {
            return this.atomicSdk.GetStorageInfo();
        }
        public Sys.Info.Stream[] GetStreamsInfo()
        {
            return this.atomicSdk.GetStreamsInfo();
        }

        /// <summary>
        /// Time is read from the host-side SDK, not from the folder-side SDK that answers the
        /// archive queries taking DateTime filters.
        /// </summary>
        public Sys.Time.Time GetTime()
        {
            return this.atomicSdk.GetTime();
        }

        public Sys.Network.Network GetNetwork()
        {
            return this.atomicSdk.GetNetwork();
        }
        /// <summary>
        /// Forwards all twenty arguments in the same order. Ten of them are strings, so swapping
        /// two in a caller still compiles and passes the wrong value.
        /// </summary>
        public void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            this.atomicSdk.SetNetwork(hostname, hostname2, dhcp, dhcp2, ip, ip2, mask, mask2, dns, dns2, gateway, gateway2, httpPort, httpPort2, rtspPort, rtspPort2, maxKbps, maxKbps2, sparkProtocolTcpPort, sparkProtocolTcpPortRange);
        }

        /// <summary>
        /// This flag and IsRebootSupported are virtual and return true here, so a subclass can turn
        /// a feature off; the work itself is delegated to the host-side SDK.
        /// </summary>
        public virtual bool IsFirmwareUpgradeSupported => true;
        public virtual IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            return atomicSdk.CreateFirmwareUpgradeFileParser();
        }
        public virtual FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings) where T : FirmwareUpgradeSettings
        {
            return atomicSdk.DoFirmwareUpgrade<T>(filename, settings);
        }

        public virtual bool IsRebootSupported => true;
        public virtual void DoReboot()
        {
            this.atomicSdk.DoReboot();
        }

        /// <summary>
        /// All twelve archive overloads go to the folder-side SDK with their arguments unchanged
        /// and return whatever it returns.
        /// </summary>
        public Streams.Archive.Stream[] GetArchive()
        {
            return this.imageFileSequenceSdk.GetArchive();
        }
        public Streams.Archive.Stream GetArchive(string id)
        {
            return this.imageFileSequenceSdk.GetArchive(id);
        }
        public Streams.Archive.Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return this.imageFileSequenceSdk.GetArchive(startTime, stopTime);
        }

        public Streams.Archive.Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime)
        {
            return this.imageFileSequenceSdk.GetArchive(id, startTime, stopTime);
        }

        public Streams.Archive.Stream[] GetArchiveFirst(uint fn)
        {
            return this.imageFileSequenceSdk.GetArchiveFirst(fn);
        }

        public Streams.Archive.Stream GetArchiveFirst(string id, uint fn)
        {
            return this.imageFileSequenceSdk.GetArchiveFirst(id, fn);
        }

        public Streams.Archive.Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return this.imageFileSequenceSdk.GetArchiveFirst(startTime, stopTime, fn);
        }

        public Streams.Archive.Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return this.imageFileSequenceSdk.GetArchiveFirst(id, startTime, stopTime, fn);
        }

        public Streams.Archive.Stream[] GetArchiveLast(uint ln)
        {
            return this.imageFileSequenceSdk.GetArchiveLast(ln);
        }

        public Streams.Archive.Stream GetArchiveLast(string id, uint ln)
        {
            return this.imageFileSequenceSdk.GetArchiveLast(id, ln);
        }

        public Streams.Archive.Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return this.imageFileSequenceSdk.GetArchiveLast(startTime, stopTime, ln);
        }

        public Streams.Archive.Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return this.imageFileSequenceSdk.GetArchiveLast(id, startTime, stopTime, ln);
        }

        /// <summary>
        /// Neither inner SDK is consulted; both archive state overloads throw
        /// NotSupportedException.
        /// </summary>
        public Streams.ArchiveState.Stream[] GetArchiveState()
        {
            throw new NotSupportedException();
        }

        public Streams.ArchiveState.Stream GetArchiveState(string id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Live and recording snapshots are both taken from the folder-side SDK rather than from
        /// the host-side one.
        /// </summary>
        public System.IO.Stream GetLiveSnapshot(string id)
        {
            return this.imageFileSequenceSdk.GetLiveSnapshot(id);
        }

        public System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time)
        {
            return this.imageFileSequenceSdk.GetRecordingSnapshot(id, recId, time);
        }
        public RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time)
        {
            return this.imageFileSequenceSdk.GetRecordingSnapshotData(id, recId, time);
        }

        /// <summary>
        /// Like archive state, recording control throws NotSupportedException from every overload,
        /// including DoRecordingControl whatever its delay.
        /// </summary>
        public Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            throw new NotSupportedException();
        }

        public Streams.RecordingControl.Stream GetRecordingControl(string id)
        {
            throw new NotSupportedException();
        }

        public void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Virtual PTZ reads and moves are passed to the host-side SDK with every argument
        /// unchanged, including nullable values left null.
        /// </summary>
        public VirtualPtz.MoveTo GetMoveTo(string id)
        {
            return this.atomicSdk.GetMoveTo(id);
        }

        public void DoMoveTo(string id, int? w, int? h, int? x, int? y, Cameras.VirtualPtz.Reference? reference)
        {
            this.atomicSdk.DoMoveTo(id, w, h, x, y, reference);
        }

        /// <summary>
        /// This overload adds m and t. The shorter overload above calls a separate AtomicSdk
        /// overload instead of passing null for them.
        /// </summary>
        public void DoMoveTo(string id, int? w, int? h, int? x, int? y, Cameras.VirtualPtz.Reference? reference, VirtualPtz.MoveToMethod? m, int? t)
        {
            this.atomicSdk.DoMoveTo(id, w, h, x, y, reference, m, t);
        }

        public void DoMove(string id)
        {
            this.atomicSdk.DoMove(id);
        }

        public void DoMove(string id, int z, VirtualPtz.MoveMethod? m)
        {
            this.atomicSdk.DoMove(id, z, m);
        }

        public void DoMove(string id, int? x, int? y, VirtualPtz.MoveMethod? m)
        {
            this.atomicSdk.DoMove(id, x, y, m);
        }

        public void DoMove(string id, int? z, int? x, int? y, VirtualPtz.MoveMethod? m)
        {
            this.atomicSdk.DoMove(id, z, x, y, m);
        }

        /// <summary>
        /// Both fields are typed as the interface, so only IAtomicSdk members are reachable through
        /// them; each is assigned exactly once, in whichever constructor runs.
        /// </summary>
        private readonly IAtomicSdk atomicSdk;
        private readonly IAtomicSdk imageFileSequenceSdk;
    }
}
