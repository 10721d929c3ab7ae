/*
 * Serves a camera-style archive from a local folder tree. Host is treated as a root directory, and
 * each archive stream id maps to a resolution subfolder under it. Each immediate child directory
 * of that subfolder that holds an index file becomes one recording. The constructors fill the
 * folder names, the stream-id-to-folder map and the codec map through overridable hooks, so
 * subclasses choose folder names and supply the index file name, version info and index parser.
 * The GetArchive overloads funnel into InternalGetArchive, which validates the id, scans through
 * ScanFolder, then applies time-window filters and first-N or last-N trimming. Device info returns
 * fixed values, while time, network, snapshot, recording-control and PTZ calls throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Sys.Info;

using Info = Spark.Sdk.Cameras.Sys.Info.Info;
using Version = Spark.Sdk.Cameras.Sys.Info.Version;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Time;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using Spark.Sdk.Cameras.VirtualPtz;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras;

namespace Spark.Sdk.Cameras.ImageFilesSequence
{
    /// <summary>
    /// Subclasses must implement IndexFilename, GetVersionInfo and ExtractRecordingFromIndexFile.
    /// The parser may throw on bad input, because ScanFolder drops any recording whose parse fails.
    /// </summary>
    public abstract class AbstractIndexFileSdk : IIndexFileSdk, IAtomicSdk
    {

        #region Constructors
        /// <summary>
        /// With an empty Host the folder check in ScanFolder fails, so single-id archive requests
        /// return streams carrying only their Id until Host is set to an existing folder.
        /// </summary>
        public AbstractIndexFileSdk()
        {
            Host = String.Empty;
            Port = 0;
            Timeout = 0;
            Credentials = null;
            Proxy = null;

            // These overridable hooks run from the constructor, so a subclass override executes
            // before the subclass constructor body and can rely only on static or
            // already-initialized state.
            FillAllStaticConstants();
        }

        /// <summary>
        /// Host is used as a local directory path, not a network address: ScanFolder passes it to
        /// Directory.Exists and Path.Combine.
        /// </summary>
        public AbstractIndexFileSdk(string host)
        {
            Host = host;
            Port = 0;
            Timeout = 0;
            Credentials = null;
            Proxy = null;

            FillAllStaticConstants();
        }
        #endregion

        #region Index File Parsing
        /// <summary>
        /// Name of the file looked up in each recording directory; a directory without it is not
        /// treated as a recording.
        /// </summary>
        public abstract string IndexFilename { get; protected set; }
        public abstract Spark.Sdk.Cameras.Sys.Info.Version GetVersionInfo();
        /// <summary>
        /// Parses one index file into a Recording. ScanFolder catches any exception thrown here and
        /// skips that directory.
        /// </summary>
        protected abstract Recording ExtractRecordingFromIndexFile(string indexFilename);
        #endregion

        #region IImageFilesSequenceSdk Members

        public virtual string HighResolutionPath { get; protected set; }
        public virtual string LowResolutionPath { get; protected set; }
        public virtual string ThumbnailsPath { get; protected set; }

        /// <summary>
        /// Keys are the archive stream ids accepted by EnsureThatIdIsValid; values are subfolder
        /// names under Host.
        /// </summary>
        public virtual Dictionary<string, string> StreamIdResolutionPathMap { get; protected set; }
        /// <summary>
        /// Keys are four-character codec codes as produced by subclass parsers; a code missing here
        /// makes the parser reject the recording.
        /// </summary>
        public virtual Dictionary<string, VideoEncoder> VideoCodecsMap { get; protected set; }
        #endregion

        #region ICameraSdk Members

        public string Host { get; set; }
        public int Port { get; set; }
        public int Timeout { get; set; }
        
        public IWebProxy Proxy { get; set; }
        public ICredentials Credentials { get; set; }

        /// <summary>
        /// Builds Info from the six individual getters, so overriding any one getter also changes
        /// this result; the version part comes from the subclass.
        /// </summary>
        public virtual Spark.Sdk.Cameras.Sys.Info.Info GetInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Info()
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
        /// Fixed sensor description; the floating window bounds run from 96x80 up to the full
        /// 4000x3000 resolution.
        /// </summary>
        public virtual Spark.Sdk.Cameras.Sys.Info.Sensor GetSensorInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Sensor()
            {
                Shape = SensorFormFactor.FormFactor4_3,
                Size = new Spark.Sdk.Cameras.Sys.Info.Size()
                {
                    Width = 40.0,
                    Height = 30.0
                },
                Resolution = new Spark.Sdk.Cameras.Sys.Info.Resolution()
                {
                    Width = 4000,
                    Height = 3000,
                    FloatingWnd = new Spark.Sdk.Cameras.Sys.Info.FloatingWnd()
                    {
                        MinWidth = 96,
                        MaxWidth = 4000,
                        MinHeight = 80,
                        MaxHeight = 3000
                    }
                }
            };
        }
        public virtual Spark.Sdk.Cameras.Sys.Info.Optics GetOpticsInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Optics()
            {
                Diaphragm = 80,
                FocalLength = new Spark.Sdk.Cameras.Sys.Info.FocalLength()
                {
                    Min = 40.0,
                    Max = 630.0
                },
                AngleOfView = new Spark.Sdk.Cameras.Sys.Info.AngleOfView()
                {
                    Horizontal = new Spark.Sdk.Cameras.Sys.Info.Horizontal()
                    {
                        Min = 0.1,
                        Max = 2.0
                    },
                    Vertical = new Spark.Sdk.Cameras.Sys.Info.Vertical()
                    {
                        Min = 0.1,
                        Max = 2.0
                    }
                }
            };
        }
        public virtual Spark.Sdk.Cameras.Sys.Info.Ethernet GetEthernetInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Ethernet()
            {
                PrimaryMacAddress = "00-08-74-4C-7F-1D",
                SecondaryMacAddress = "00-08-74-4C-7F-1E"
            };
        }
        public virtual Spark.Sdk.Cameras.Sys.Info.Storage GetStorageInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Storage()
            {
                Type = Spark.Sdk.Cameras.Sys.Info.StorageType.Ssd,
                Capacity = 250
            };
        }
        /// <summary>
        /// Streams 1 to 3 are live and are not in StreamIdResolutionPathMap, so archive calls with
        /// those ids fail validation. By default only 4, 5 and 6 have folders.
        /// </summary>
        public virtual Spark.Sdk.Cameras.Sys.Info.Stream[] GetStreamsInfo()
        {
            return new Spark.Sdk.Cameras.Sys.Info.Stream[]
            {
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "1",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Live,
                    Ethernet = 1
                },
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "2",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Live,
                    Ethernet = 1
                },
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "3",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Live,
                    Ethernet = 2
                },
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "4",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Rec,
                    Ethernet = 2
                },
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "5",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Rec,
                    Ethernet = 2
                },
                new Spark.Sdk.Cameras.Sys.Info.Stream()
                {
                    Id = "6",
                    Type = Spark.Sdk.Cameras.Sys.Info.StreamType.Thumbnails,
                    Ethernet = 2
                }
            };
        }

        /// <summary>
        /// Time and network calls throw NotImplementedException here; being virtual, they can be
        /// overridden.
        /// </summary>
        public virtual Spark.Sdk.Cameras.Sys.Time.Time GetTime()
        {
            throw new NotImplementedException();
        }

        public virtual Spark.Sdk.Cameras.Sys.Network.Network GetNetwork()
        {
            throw new NotImplementedException();
        }

        public virtual void SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Firmware upgrade and reboot report themselves as unsupported and throw
        /// NotSupportedException if called anyway.
        /// </summary>
        public virtual bool IsFirmwareUpgradeSupported { get { return false; } }
        public virtual IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser() { throw new NotSupportedException(); }
        public virtual FirmwareUpload DoFirmwareUpgrade<T>(string filename, T settings) where T : FirmwareUpgradeSettings { throw new NotSupportedException(); }

        public virtual bool IsRebootSupported { get { return false; } }
        public virtual void DoReboot() { throw new NotSupportedException(); }
        #endregion

        #region IImageFilesSequenceSdk Methods
        #region Archive
        /// <summary>
        /// Every overload below delegates to InternalGetArchive. Overloads without an id cover all
        /// mapped streams, null times mean no bound, fn keeps the first N recordings and ln keeps
        /// the last N.
        /// </summary>
        public virtual Stream[] GetArchive()
        {
            return InternalGetArchive(null, null, null, null);
        }
        /// <summary>
        /// Returns the full scan for one id with no time filter or trimming.
        /// </summary>
        public virtual Stream GetArchive(string id)
        {
            return InternalGetArchive(id);
        }
        public virtual Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return InternalGetArchive(startTime, stopTime, null, null);
        }
        public virtual Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime)
        {
            return InternalGetArchive(id, startTime, stopTime, null, null);
		}
		public virtual Stream[] GetArchiveFirst(uint fn)
        {
            return InternalGetArchive(null, null, fn, null);
        }
        public virtual Stream GetArchiveFirst(string id, uint fn)
        {
            return InternalGetArchive(id, null, null, fn, null);
        }
        public virtual Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return InternalGetArchive(startTime, stopTime, fn, null);
        }
        public virtual Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return InternalGetArchive(id, startTime, stopTime, fn, null);
        }
        public virtual Stream[] GetArchiveLast(uint ln)
        {
            return InternalGetArchive(null, null, null, ln);
        }
        public virtual Stream GetArchiveLast(string id, uint ln)
        {
            return InternalGetArchive(id, null, null, null, ln);
        }
        public virtual Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return InternalGetArchive(startTime, stopTime, null, ln);
		}
		public virtual Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln)
		{
			return InternalGetArchive(id, startTime, stopTime, null, ln);
        }
        #endregion

        #region Internal Archive
        /// <summary>
        /// Queries every mapped stream id in parallel with the same filters. Any exception for one
        /// stream, including both fn and ln being set, drops that stream, so the result can be
        /// shorter than the map or empty instead of throwing.
        /// </summary>
        protected virtual Stream[] InternalGetArchive(DateTime? startTime, DateTime? stopTime, uint? fn, uint? ln)
        {
            List<Stream> streams = new List<Stream>();

            Parallel.ForEach(StreamIdResolutionPathMap.Keys, (streamIdKey) =>
            {
                try
                {
                    Stream stream = InternalGetArchive(streamIdKey, startTime, stopTime, fn, ln);
                    // List<T> is not thread-safe, so Add calls from the parallel loop are
                    // serialized on the list itself.
                    lock (streams)
                    {
                        streams.Add(stream);
                    }
                }
                catch (Exception)
                {
                }
            });

            // Parallel completion order is arbitrary; sorting by Id makes the output order
            // repeatable, for example 4, 5, 6.
            return streams.OrderBy(s => s.Id).ToArray();           
        }

        /// <summary>
        /// Validation errors propagate to the caller. Any scan failure, such as a missing Host or
        /// resolution folder, yields a stream carrying just its Id.
        /// </summary>
        protected virtual Stream InternalGetArchive(string id)
        {
			EnsureThatIdIsValid(id);

            try
            {
                // Host is the root folder and the mapped value names the resolution subfolder
                // beneath it.
                return ScanFolder(Host, StreamIdResolutionPathMap[id], id);
            }
            catch (Exception)
            {
                return new Stream()
                {
                    Id = id
                };
            }
        }

        protected virtual Stream InternalGetArchive(string id, DateTime? startTime, DateTime? stopTime, uint? fn, uint? ln)
        {
			EnsureThatIdIsValid(id);

            // First-N and last-N cannot be combined; asking for both throws before any folder is
            // scanned.
            if (fn.HasValue && ln.HasValue) { throw new ArgumentException(); }

            Stream stream = new Stream() { Id = id };

            // Keeps recordings that overlap the window: those starting inside [startTime,
            // stopTime] inclusive, and earlier ones that are still open or stop after startTime.
            // For a 10:00 to 12:00 window, 09:00-10:30 is kept, 09:00-09:30 is dropped,
            // 11:00-13:00 is kept and one starting at 12:30 is dropped.
            if (startTime.HasValue && stopTime.HasValue)
            {
                stream.Recordings = InternalGetArchive(id).Recordings.Where(rec => (rec.StartTime >= startTime.Value && rec.StartTime <= stopTime.Value) ||
                                                                                   (rec.StartTime < startTime.Value && (!rec.StopTime.HasValue || (rec.StopTime.HasValue && rec.StopTime > startTime.Value)))).ToArray();
            }
            else if (startTime.HasValue && !stopTime.HasValue)
            {
                // With only a lower bound, this keeps recordings starting at or after startTime
                // plus earlier ones still running at startTime.
                stream.Recordings = InternalGetArchive(id).Recordings.Where(rec => (rec.StartTime >= startTime.Value) ||
                                                                                   (rec.StartTime < startTime.Value && (!rec.StopTime.HasValue || (rec.StopTime.HasValue && rec.StopTime > startTime.Value)))).ToArray();
            }
            else if (!startTime.HasValue && stopTime.HasValue)
            {
                // With only an upper bound, this keeps every recording that starts at or before
                // stopTime, whenever it stops.
                stream.Recordings = InternalGetArchive(id).Recordings.Where(rec => (rec.StartTime <= stopTime.Value)).ToArray();
            }
            else
            {
                // With no time bounds, the unfiltered scan replaces the stream built above.
                stream = InternalGetArchive(id);
            }

            // Take relies on the scan's ascending StartTime order, so fn keeps the earliest N; an
            // N larger than the count returns them all.
            if (fn.HasValue)
            {
                stream.Recordings = stream.Recordings.Take((int)fn).ToArray();
            }
            else if (ln.HasValue)
            {
                // Picks the N latest by StartTime, then restores ascending order. For example,
                // five recordings with ln = 2 return the fourth and fifth, oldest first.
                stream.Recordings = stream.Recordings.OrderByDescending(rec => rec.StartTime).Take((int)ln).OrderBy(rec => rec.StartTime).ToArray();
            }

            return stream;
        }

        #region Helpers
        /// <summary>
        /// Null or whitespace ids throw ArgumentNullException; well-formed ids absent from the map
        /// throw SparkSdkException with code 404003.
        /// </summary>
        protected virtual void EnsureThatIdIsValid(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentNullException("id");

            if (!StreamIdResolutionPathMap.ContainsKey(id))
                throw new SparkSdkException(404003);
        }

        /// <summary>
        /// Examines only the immediate subdirectories of Host/resolutionFolder, and each one
        /// becomes at most one recording; deeper folders are not searched.
        /// </summary>
        protected virtual Stream ScanFolder(string folderPath, string resolutionFolder, string streamId)
        {
            // Both missing-folder errors include the current working directory in the message,
            // which shows how a relative folderPath was resolved.
            if (!Directory.Exists(folderPath))
                throw new DirectoryNotFoundException(string.Format("Current Directory {0}. Directory searched [folderPath] {1}", Environment.CurrentDirectory, folderPath));

            string scanFolder = Path.Combine(folderPath, resolutionFolder);
            if (!Directory.Exists(scanFolder))
                throw new DirectoryNotFoundException(string.Format("Current Directory {0}. Directory searched [scanFolder] {1}. Folderpath:{2}. ResolutionFolder:{3}", Environment.CurrentDirectory, scanFolder, folderPath, resolutionFolder));

            List<Recording> recordingsList = new List<Recording>();
            // Subdirectories are parsed in parallel, and the lock protects the shared list. The
            // final sort by StartTime gives the ascending order that fn/ln trimming depends on.
            Parallel.ForEach(Directory.GetDirectories(scanFolder), (directory) =>
            {
                string indexFileFilename = Path.Combine(directory, IndexFilename);

                // Directories without the index file are skipped, and a parse failure skips only
                // that one directory.
                if (File.Exists(indexFileFilename))
                {
                    try
                    {
                        Recording rec = ExtractRecordingFromIndexFile(indexFileFilename);

                        lock (recordingsList)
                        {
                            recordingsList.Add(rec);
                        }
                    }
                    catch (Exception) { }
                }
            });

            return new Stream()
            {
                Id = streamId,
                Recordings = recordingsList.OrderBy(rec => rec.StartTime).ToArray()
            };
        }

        /// <summary>
        /// Sums file sizes under the directory recursively and in parallel, using Interlocked.Add
        /// because several threads update size at once.
        /// </summary>
        protected static long GetTotalSize(DirectoryInfo directoryInfo)
        {
            try
            {
                long size = 0;

                Parallel.ForEach(directoryInfo.EnumerateFiles(), (fileInfo) =>
                {
                    try
                    {
                        // A file whose length cannot be read is left out of the total without
                        // failing the sum.
                        Interlocked.Add(ref size, fileInfo.Length);
                    }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                });

                // Reparse points such as symbolic links and junctions are not descended, so linked
                // folders are not followed.
                Parallel.ForEach(directoryInfo.EnumerateDirectories(), (dirInfo) =>
                {
                    // caso haja sub-directórios
                    if ((dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                    {
                        // Each recursive call catches its own errors and returns 0, so an
                        // unreadable subfolder adds nothing.
                        Interlocked.Add(ref size, GetTotalSize(dirInfo));
                    }
                });

                return size;
            }
            catch (Exception)
            {
                // Any other failure, such as the top directory being unenumerable, reports the
                // whole size as 0.
                return 0;
            }
        }
        #endregion
        #endregion

        #region Live Snapshots
        /// <summary>
        /// Live and recording snapshots, archive state, recording control and PTZ movement all
        /// throw NotImplementedException in this class.
        /// </summary>
        public System.IO.Stream GetLiveSnapshot(string id)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Recording Snapshots
        public System.IO.Stream GetRecordingSnapshot(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }

        public RecordingSnapshotData GetRecordingSnapshotData(string id, string recId, DateTime time)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Archive State
        public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState()
        {
            throw new NotImplementedException();
        }

        public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(string id)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Recording Control
        public Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            throw new NotImplementedException();
        }

        public Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(string id)
        {
            throw new NotImplementedException();
        }

        public Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(string id, RecordingContext recordingContext)
        {
            throw new NotImplementedException();
        }

        public Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl(RecordingContext recordingContext)
        {
            throw new NotImplementedException();
        }

        public void DoRecordingControl(string id, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region MoveTo Extended Capabilities
        public MoveTo GetMoveTo(string id)
        {
            throw new NotImplementedException();
        }

        public void DoMoveTo(string id, int? w, int? h, int? x, int? y, Spark.Sdk.Cameras.VirtualPtz.Reference? reference)
        {
            throw new NotImplementedException();
        }

        public void DoMoveTo(string id, int? w, int? h, int? x, int? y, Spark.Sdk.Cameras.VirtualPtz.Reference? reference, MoveToMethod? m, int? t)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Move Extended Capabilities
        public void DoMove(string id)
        {
            throw new NotImplementedException();
        }

        public void DoMove(string id, int z, MoveMethod? m)
        {
            throw new NotImplementedException();
        }

        public void DoMove(string id, int? x, int? y, MoveMethod? m)
        {
            throw new NotImplementedException();
        }

        public void DoMove(string id, int? z, int? x, int? y, MoveMethod? m)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion

        #region Internal Methods

        /// <summary>
        /// Order matters: FillStreamIdResolutionPathMap reads the path properties set by
        /// FillResolutionPaths, so swapping these calls would map the ids to null folder names.
        /// </summary>
        protected virtual void FillAllStaticConstants()
        {
            FillResolutionPaths();

            FillStreamIdResolutionPathMap();

            FillVideoCodecsMap();
        }

        #region Folder names constants

        protected virtual void FillResolutionPaths()
        {
            HighResolutionPath = "HighRes";
            LowResolutionPath = "LowRes";
            ThumbnailsPath = "Thumbnails";
        }

        #endregion

        #region Streams Id's Resolution Path Map
        /// <summary>
        /// Values are copied from the path properties at this moment; later changes to those
        /// properties do not update the map.
        /// </summary>
        protected virtual void FillStreamIdResolutionPathMap()
        {
            StreamIdResolutionPathMap = new Dictionary<string, string>()
            { 
                { "4", HighResolutionPath },
                { "5", LowResolutionPath },
                { "6", ThumbnailsPath }
            };
        }
        #endregion

        #region Streams Video Codecs Map
        /// <summary>
        /// The default string comparer is ordinal and case-sensitive, so a parser must produce
        /// exactly these codes.
        /// </summary>
        protected virtual void FillVideoCodecsMap()
        {
            VideoCodecsMap = new Dictionary<string, VideoEncoder>()
            {
                { "MJPG", VideoEncoder.Mjpeg },
                { "H264", VideoEncoder.H264 }
            };
        }

        #endregion

        #endregion
    }
}
