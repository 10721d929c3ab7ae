// Camera stand-in: the Atomic CGI API (bin/system, bin/stream, bin/ptz), answered as XML <response> documents of the SDK's own model.
using System;
using System.Globalization;
using System.Linq;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;
using Spark.Sdk.Cameras.Sys.Network;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Sdk.Cameras.VirtualPtz;
using Spark.Sdk;
using ArchiveStream = Spark.Sdk.Cameras.Streams.Archive.Stream;

namespace CameraStandIn
{
    internal class AtomicApi
    {
        private readonly CameraServer server;

        public AtomicApi(CameraServer server)
        {
            this.server = server;
        }

        private CameraState State { get { return server.State; } }

        public static HttpReply Error(SparkSdkErrorCode code, string message, int status)
        {
            return HttpReply.Xml(new Response { Code = (int)code, Message = message }, status);
        }

        private static HttpReply Ok()
        {
            return HttpReply.Xml(new Response { Code = 200000, Message = "OK" });
        }

        private static T Ok<T>(T response) where T : BaseResponse
        {
            response.Code = 200000;
            response.Message = "OK";
            return response;
        }

        public static DateTime? ParseTime(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            string format = s.Contains(".") ? "yyyyMMdd'T'HHmmss.FFFFFFF'Z'" : "yyyyMMdd'T'HHmmss'Z'";
            return DateTime.ParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public HttpReply Answer(HttpRequest r)
        {
            string id = r["id"];
            if (id != null && !State.HasStream(id)) return Error(SparkSdkErrorCode.InvalidStream, "Invalid stream " + id, 404);

            switch (r.Path)
            {
                case "bin/system/info.cgi":
                    switch (r["data"])
                    {
                        case null: return HttpReply.Xml(Ok(new InfoResponse { Info = State.Info() }));
                        case "version": return HttpReply.Xml(Ok(new VersionResponse { Version = State.Version() }));
                        case "sensor": return HttpReply.Xml(Ok(new SensorResponse { Sensor = State.Info().Sensor }));
                        case "optics": return HttpReply.Xml(Ok(new OpticsResponse { Optics = State.Info().Optics }));
                        case "eth": return HttpReply.Xml(Ok(new EthernetResponse { Ethernet = State.Ethernet() }));
                        case "storage": return HttpReply.Xml(Ok(new StorageResponse { Storage = State.Info().Storage }));
                        case "streams": return HttpReply.Xml(Ok(new StreamsResponse { Streams = State.Streams }));
                        default: return Error(SparkSdkErrorCode.InvalidParameter, "Invalid data " + r["data"], 400);
                    }

                case "bin/system/time.cgi":
                    return HttpReply.Xml(Ok(new TimeResponse { Time = new Time { Utc = State.Now, TimeZone = State.TimeZone } }));

                case "bin/system/net.cgi":
                    return r.Query.Count == 0 ? HttpReply.Xml(Ok(new NetworkResponse { Network = State.Network })) : SetNetwork(r);

                case "bin/system/fwupdate.cgi":
                    return FirmwareUpdate(r);

                case "bin/system/shutdown.cgi":
                    if (r["restart"] != "1") return Error(SparkSdkErrorCode.InvalidParameter, "restart=1 expected", 400);
                    var reply = Ok();
                    reply.After = server.Reboot;
                    return reply;

                case "bin/stream/archive.cgi":
                    {
                        DateTime? start = ParseTime(r["starttime"]), stop = ParseTime(r["stoptime"]);
                        if (id != null) return HttpReply.Xml(Ok(new SingleArchiveResponse { Archive = new SingleArchive { Stream = State.Archive(id, start, stop) } }));
                        return HttpReply.Xml(Ok(new ArchiveResponse { Archive = new Archive { Streams = State.RecordedStreamIds.Select(s => State.Archive(s, start, stop)).ToArray() } }));
                    }

                case "bin/stream/archivestate.cgi":
                    if (id != null) return HttpReply.Xml(Ok(new SingleArchiveStateResponse { SingleArchiveState = new SingleArchiveState { Stream = ArchiveStateOf(id) } }));
                    return HttpReply.Xml(Ok(new ArchiveStateResponse { ArchiveState = new ArchiveState { Streams = State.RecordedStreamIds.Select(ArchiveStateOf).ToArray() } }));

                case "bin/stream/snapshot.cgi":
                    if (id == null) return Error(SparkSdkErrorCode.InvalidParameter, "id expected", 400);
                    return HttpReply.Jpeg(State.Snapshot(id, 320, 180, State.Now));

                case "bin/stream/recsnapshot.cgi":
                case "bin/stream/recsnapshotdata.cgi":
                    return RecordingSnapshot(r, id);

                case "bin/stream/recctrl.cgi":
                    return RecordingControl(r, id);

                case "bin/ptz/moveto.cgi":
                    return MoveTo(r, id);

                case "bin/ptz/move.cgi":
                    return Move(r, id);
            }
            return Error(SparkSdkErrorCode.FunctionNotImplemented, "Function not implemented: " + r.Path, 404);
        }

        private HttpReply SetNetwork(HttpRequest r)
        {
            Network n = State.Network;
            foreach (var q in r.Query)
            {
                bool secondary = q.Key.EndsWith("2");
                NetworkAdapterConfiguration a = secondary ? (NetworkAdapterConfiguration)n.Secondary : n.Primary;
                switch (q.Key.TrimEnd('2'))
                {
                    case "hostname": a.Hostname = q.Value; break;
                    case "dhcp": a.Dhcp = q.Value == "1"; break;
                    case "ip": a.Ip = q.Value; break;
                    case "mask": a.Mask = q.Value; break;
                    case "dns": a.Dns = q.Value; break;
                    case "gateway": a.Gateway = q.Value; break;
                    case "httpport": a.HttpPort = uint.Parse(q.Value); break;
                    case "rtspport": a.RtspPort = uint.Parse(q.Value); break;
                    case "maxkbps": case "sparkport": case "sparkrange": break;
                    default: return Error(SparkSdkErrorCode.InvalidParameter, "Unknown parameter " + q.Key, 400);
                }
            }
            var reply = Ok();
            int port = (int)n.Primary.HttpPort;
            reply.After = () => server.MoveTo(port);
            return reply;
        }

        private HttpReply FirmwareUpdate(HttpRequest r)
        {
            if (r.Method != "POST") return Error(SparkSdkErrorCode.MalformedRequest, "POST expected", 400);
            FirmwareInfo info;
            try
            {
                info = State.ReadFirmwareFile(CameraServer.FirstFilePart(r.Body), false);
            }
            catch (FirmwareUpgradeFileFormatException e)
            {
                return Error(SparkSdkErrorCode.InvalidParameter, e.Message, 400);
            }
            State.PendingFirmware = info;
            State.ResetNetworkAtReboot = r["resetnet"] == "1";
            var upload = new FirmwareUpload();
            upload.Version.Firmware = info.FirmwareVersion;
            upload.Version.Date = info.FirmwareDate;
            var reply = HttpReply.Xml(Ok(new FirmwareUploadResponse { FirmwareUpload = upload }));
            reply.After = server.Reboot;
            return reply;
        }

        private Spark.Sdk.Cameras.Streams.ArchiveState.Stream ArchiveStateOf(string id)
        {
            var recordings = State.Recordings[id].OrderBy(x => x.StartTime).ToList();
            return new Spark.Sdk.Cameras.Streams.ArchiveState.Stream
            {
                Id = id,
                Recordings = recordings.Count,
                StartTime = recordings.Count > 0 ? recordings.First().StartTime : (DateTime?)null,
                StopTime = recordings.Count > 0 ? recordings.Last().StopTime : null
            };
        }

        private HttpReply RecordingSnapshot(HttpRequest r, string id)
        {
            if (id == null) return Error(SparkSdkErrorCode.InvalidParameter, "id expected", 400);
            DateTime? time = ParseTime(r["time"]);
            Recording recording = State.Recordings[id].FirstOrDefault(x => x.Id == r["recid"]);
            if (recording == null || !time.HasValue || time.Value < recording.StartTime || time.Value > (recording.StopTime ?? State.Now))
                return Error(SparkSdkErrorCode.InvalidRecording, "No recorded frame at that time", 404);

            if (r.Path.EndsWith("recsnapshot.cgi")) return HttpReply.Jpeg(State.Snapshot(id, 320, 180, time.Value));

            var data = new RecordingSnapshotData();
            data.Stream.Id = id;
            data.Stream.Recording.Id = recording.Id;
            data.Stream.Recording.Frame.Time = time;
            data.Stream.Recording.Frame.Width = recording.Resolution.Width;
            data.Stream.Recording.Frame.Height = recording.Resolution.Height;
            return HttpReply.Xml(Ok(new RecordingSnapshotDataResponse { RecordingSnapshot = data }));
        }

        private HttpReply RecordingControl(HttpRequest r, string id)
        {
            if (r.Has("cmd"))
            {
                if (id == null || r["ctx"] != "Recording") return Error(SparkSdkErrorCode.InvalidParameter, "id and ctx=Recording expected", 400);
                bool start = r["cmd"] == "start";
                if (!start && r["cmd"] != "stop") return Error(SparkSdkErrorCode.InvalidParameter, "cmd must be start or stop", 400);
                double delay = double.Parse(r["delay"] ?? "0", CultureInfo.InvariantCulture);
                Action apply = () => { lock (State) { if (start) State.StartRecording(id); else State.StopRecording(id); } };
                if (delay <= 0) apply();
                else new System.Threading.Timer(_ => apply(), null, TimeSpan.FromSeconds(delay), System.Threading.Timeout.InfiniteTimeSpan);
                return Ok();
            }
            Func<string, Spark.Sdk.Cameras.Streams.RecordingControl.Stream> of = s => new Spark.Sdk.Cameras.Streams.RecordingControl.Stream { Id = s, Recording = State.IsRecording(s) };
            if (id != null) return HttpReply.Xml(Ok(new SingleRecctrlResponse { Recctrl = new SingleRecctrl { Stream = of(id) } }));
            return HttpReply.Xml(Ok(new RecctrlResponse { Recctrl = new Recctrl { Streams = State.RecordedStreamIds.Select(of).ToArray() } }));
        }

        private HttpReply MoveTo(HttpRequest r, string id)
        {
            if (id == null) return Error(SparkSdkErrorCode.InvalidParameter, "id expected", 400);
            MoveTo window = State.Window(id);
            if (!r.Has("w") && !r.Has("h") && !r.Has("x") && !r.Has("y"))
                return HttpReply.Xml(Ok(new MoveToResponse { MoveTo = window }));

            if (r.Has("w")) window.Size.Width = Math.Max(160, Math.Min(CameraState.SensorWidth, int.Parse(r["w"])));
            if (r.Has("h")) window.Size.Height = Math.Max(90, Math.Min(CameraState.SensorHeight, int.Parse(r["h"])));
            if (r.Has("ref")) window.Position.Reference = r["ref"] == "center" ? Reference.Center : Reference.TopLeft;
            if (r.Has("x")) window.Position.X = int.Parse(r["x"]);
            if (r.Has("y")) window.Position.Y = int.Parse(r["y"]);
            return Ok();
        }

        private HttpReply Move(HttpRequest r, string id)
        {
            if (id == null) return Error(SparkSdkErrorCode.InvalidParameter, "id expected", 400);
            MoveTo window = State.Window(id);
            if (r.Has("z"))
            {
                // z > 0 zooms in: the window shrinks by z percent of its size, keeping the sensor's aspect.
                int width = window.Size.Width - window.Size.Width * int.Parse(r["z"]) / 100;
                window.Size.Width = Math.Max(160, Math.Min(CameraState.SensorWidth, width));
                window.Size.Height = window.Size.Width * CameraState.SensorHeight / CameraState.SensorWidth;
            }
            if (r.Has("x")) window.Position.X += int.Parse(r["x"]);
            if (r.Has("y")) window.Position.Y += int.Parse(r["y"]);
            return Ok();
        }
    }
}
