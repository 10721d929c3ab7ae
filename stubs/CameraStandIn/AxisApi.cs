// Camera stand-in: the Axis CGI API (axis-cgi/param.cgi, imagesize.cgi, com/ptz.cgi, record/list.cgi, restart.cgi, jpg/image.cgi).
using System;
using System.Globalization;
using System.Linq;
using Spark.Sdk.Cameras.Streams.Archive;

namespace CameraStandIn
{
    internal class AxisApi
    {
        private readonly CameraServer server;
        private readonly ParameterSet parameters;

        public AxisApi(CameraServer server)
        {
            this.server = server;
            CameraState s = server.State;
            parameters = new ParameterSet()
                .Add("root.Properties.Firmware.Version", () => s.FirmwareVersion)
                .Add("root.Properties.API.HTTP.Version", () => s.Api)
                .Add("root.Brand.Brand", () => s.Brand)
                .Add("root.Brand.ProdShortName", () => s.Model)
                .Add("root.Brand.ProdNbr", () => s.ProductId)
                .Add("root.Network.BootProto", () => s.Network.Primary.Dhcp ? "dhcp" : "none", v => s.Network.Primary.Dhcp = v == "dhcp")
                .Add("root.Network.HostName", () => s.Network.Primary.Hostname, v => s.Network.Primary.Hostname = v)
                .Add("root.Network.DefaultRouter", () => s.Network.Primary.Gateway, v => s.Network.Primary.Gateway = v)
                .Add("root.Network.DNSServer1", () => s.Network.Primary.Dns, v => s.Network.Primary.Dns = v)
                .Add("root.Network.eth0.MACAddress", () => s.MacAddress)
                .Add("root.Network.eth0.IPAddress", () => s.Network.Primary.Ip, v => s.Network.Primary.Ip = v)
                .Add("root.Network.eth0.SubnetMask", () => s.Network.Primary.Mask, v => s.Network.Primary.Mask = v)
                .Add("root.Network.RTSP.Port", () => s.Network.Primary.RtspPort.ToString(), v => s.Network.Primary.RtspPort = uint.Parse(v))
                .Add("root.System.BoaPort", () => s.Network.Primary.HttpPort.ToString(), v => s.Network.Primary.HttpPort = uint.Parse(v));
            for (int i = 0; i < 4; i++)
            {
                parameters
                    .Add(string.Format("root.Image.I{0}.Appearance.MirrorEnabled", i), () => "no")
                    .Add(string.Format("root.Image.I{0}.Appearance.Rotation", i), () => "0");
            }
        }

        private CameraState State { get { return server.State; } }

        private static HttpReply Error(string message)
        {
            return HttpReply.Text("# Error: " + message, "text/plain", 400);
        }

        public HttpReply Answer(HttpRequest r)
        {
            switch (r.Path)
            {
                case "axis-cgi/param.cgi":
                    if (r["action"] == "list") return HttpReply.Text(parameters.List(r["group"]));
                    if (r["action"] == "update")
                    {
                        uint port = State.Network.Primary.HttpPort;
                        foreach (var q in r.Query.Where(q => q.Key != "action"))
                        {
                            if (!parameters.Update(q.Key, q.Value)) return Error("unknown parameter " + q.Key);
                        }
                        var reply = HttpReply.Text("OK");
                        if (State.Network.Primary.HttpPort != port) reply.After = () => server.MoveTo((int)State.Network.Primary.HttpPort);
                        return reply;
                    }
                    return Error("unknown action");

                case "axis-cgi/imagesize.cgi":
                    return HttpReply.Text(string.Format("image width = {0}\r\nimage height = {1}\r\n", CameraState.SensorWidth, CameraState.SensorHeight));

                case "axis-cgi/com/ptz.cgi":
                    return Ptz(r);

                case "axis-cgi/record/list.cgi":
                    return List(r);

                case "axis-cgi/restart.cgi":
                    {
                        var reply = HttpReply.Text("Restarting...");
                        reply.After = server.Reboot;
                        return reply;
                    }

                case "axis-cgi/jpg/image.cgi":
                    return HttpReply.Jpeg(State.Snapshot(r["camera"], 320, 180, State.Now));
            }
            return HttpReply.Text("Not found", "text/plain", 404);
        }

        private const double MinPan = -180, MaxPan = 180, MinTilt = -180, MaxTilt = 180;
        private const int MinZoom = 1, MaxZoom = 9999;

        private HttpReply Ptz(HttpRequest r)
        {
            if (r["query"] == "position,limits")
            {
                return HttpReply.Text(string.Format(CultureInfo.InvariantCulture,
                    "pan={0}\r\ntilt={1}\r\nzoom={2}\r\nMinPan={3}\r\nMaxPan={4}\r\nMinTilt={5}\r\nMaxTilt={6}\r\nMinZoom={7}\r\nMaxZoom={8}\r\n",
                    State.Pan, State.Tilt, State.Zoom, MinPan, MaxPan, MinTilt, MaxTilt, MinZoom, MaxZoom));
            }
            Func<string, double> number = k => double.Parse(r[k], CultureInfo.InvariantCulture);
            if (r.Has("zoom")) State.Zoom = (int)Math.Max(MinZoom, Math.Min(MaxZoom, number("zoom")));
            if (r.Has("pan")) State.Pan = Math.Max(MinPan, Math.Min(MaxPan, number("pan")));
            if (r.Has("tilt")) State.Tilt = Math.Max(MinTilt, Math.Min(MaxTilt, number("tilt")));
            if (r.Has("rzoom")) State.Zoom = (int)Math.Max(MinZoom, Math.Min(MaxZoom, State.Zoom + number("rzoom")));
            if (r.Has("rpan")) State.Pan = Math.Max(MinPan, Math.Min(MaxPan, State.Pan + number("rpan")));
            if (r.Has("rtilt")) State.Tilt = Math.Max(MinTilt, Math.Min(MaxTilt, State.Tilt + number("rtilt")));
            return HttpReply.Text("OK");
        }

        // The recordings within starttime/stoptime, sorted as asked and cut to maxnumberofresults.
        private HttpReply List(HttpRequest r)
        {
            string id = r["id"];
            if (id != null && !State.HasStream(id)) return Error("no such stream " + id);
            DateTime? start = AtomicApi.ParseTime(r["starttime"]), stop = AtomicApi.ParseTime(r["stoptime"]);
            bool descending = r["sortorder"] == "descending";
            int max = r.Has("maxnumberofresults") ? int.Parse(r["maxnumberofresults"]) : int.MaxValue;
            Func<string, Stream> of = s =>
            {
                Stream stream = State.Archive(s, start, stop);
                var sorted = descending ? stream.Recordings.OrderByDescending(x => x.StartTime) : stream.Recordings.OrderBy(x => x.StartTime);
                stream.Recordings = sorted.Take(max).ToArray();
                return stream;
            };
            if (id != null) return HttpReply.Xml(new SingleArchiveResponse { Code = 200000, Message = "OK", Archive = new SingleArchive { Stream = of(id) } });
            return HttpReply.Xml(new ArchiveResponse { Code = 200000, Message = "OK", Archive = new Archive { Streams = State.RecordedStreamIds.Select(of).ToArray() } });
        }
    }
}
