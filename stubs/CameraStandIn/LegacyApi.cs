// Camera stand-in: the LegacyV1 CGI API (cgi-bin/{view,operator,admin}/...), answered as text/plain parameter lines, text/html and JPEG.
using System;
using System.Linq;
using Spark.Sdk;
using Spark.Sdk.Cameras.Sys.Maintenance;

namespace CameraStandIn
{
    internal class LegacyApi
    {
        private readonly CameraServer server;
        private readonly ParameterSet parameters;

        public LegacyApi(CameraServer server)
        {
            this.server = server;
            CameraState s = server.State;
            parameters = new ParameterSet()
                .Add("root.Properties.Firmware.Version", () => s.FirmwareVersion)
                .Add("root.Properties.Firmware.SDKVersion", () => s.Api)
                .Add("root.General.Brand.Brand", () => s.Brand)
                .Add("root.General.Brand.ProdFullName", () => s.Model)
                .Add("root.General.Brand.ProdNbr", () => s.Serial)
                .Add("root.General.Network.eth0.MACAddress", () => s.MacAddress)
                .Add("root.General.Network.eth0.BootProto", () => s.Network.Primary.Dhcp ? "dhcp" : "none", v => s.Network.Primary.Dhcp = v == "dhcp")
                .Add("root.General.Network.eth0.IPAddress", () => s.Network.Primary.Ip, v => s.Network.Primary.Ip = v)
                .Add("root.General.Network.eth0.SubnetMask", () => s.Network.Primary.Mask, v => s.Network.Primary.Mask = v)
                .Add("root.General.Network.eth0.DefaultRouter", () => s.Network.Primary.Gateway, v => s.Network.Primary.Gateway = v)
                .Add("root.General.Network.eth0.DNSAuto", () => DnsAuto ? "on" : "off", v => DnsAuto = v == "on")
                .Add("root.General.Network.eth0.DNSServer1", () => s.Network.Primary.Dns, v => s.Network.Primary.Dns = v)
                .Add("root.General.Network.eth0.DNSServer2", () => s.Network.Secondary.Dns, v => s.Network.Secondary.Dns = v)
                .Add("root.General.Network.RTSP.Port", () => s.Network.Primary.RtspPort.ToString(), v => s.Network.Primary.RtspPort = uint.Parse(v))
                .Add("root.General.System.HTTPPort", () => s.Network.Primary.HttpPort.ToString(), v => s.Network.Primary.HttpPort = uint.Parse(v));
        }

        private CameraState State { get { return server.State; } }
        private bool DnsAuto { get; set; }

        public HttpReply Answer(HttpRequest r)
        {
            string path = r.Path.Substring("cgi-bin/".Length);
            switch (path)
            {
                case "view/param":
                case "operator/param":
                case "admin/param":
                    if (r["action"] == "list") return HttpReply.Text(parameters.List(r["group"]));
                    if (r["action"] == "update" && path == "admin/param")
                    {
                        uint port = State.Network.Primary.HttpPort;
                        foreach (var q in r.Query.Where(q => q.Key != "action"))
                        {
                            if (!parameters.Update(q.Key, q.Value)) return HttpReply.Text("# Error: unknown parameter " + q.Key, "text/plain", 400);
                        }
                        var reply = HttpReply.Text("OK");
                        if (State.Network.Primary.HttpPort != port) reply.After = () => server.MoveTo((int)State.Network.Primary.HttpPort);
                        return reply;
                    }
                    return HttpReply.Text("# Error: unknown action", "text/plain", 400);

                case "admin/firmwareupgrade":
                    if (r.Method == "POST") return Upload(r);
                    if (r["action"] == "progress") return Progress();
                    if (r["action"] == "default") return ResetToDefault(r);
                    return HttpReply.Text("# Error: unknown action", "text/plain", 400);

                case "admin/reboot":
                    {
                        var reply = HttpReply.Text("<html><body>Rebooting...</body></html>", "text/html");
                        reply.After = server.Reboot;
                        return reply;
                    }

                case "view/hello":
                    return HttpReply.Text("Hello");

                case "admin/fileread":
                    if (r["READ.filePath"] == "/var/tmp/rebootcheck") return HttpReply.Text(State.RebootCheck);
                    return HttpReply.Text("# Error: no such file", "text/plain", 404);

                case "view/image":
                    {
                        int width = 1280, height = 720;
                        if (r.Has("res"))
                        {
                            string[] wh = r["res"].Split('x');
                            width = int.Parse(wh[0]);
                            height = int.Parse(wh[1]);
                        }
                        return HttpReply.Jpeg(State.Snapshot("legacy", width, height, State.Now));
                    }
            }
            return HttpReply.Text("Not found", "text/html", 404);
        }

        private HttpReply Upload(HttpRequest r)
        {
            try
            {
                State.PendingFirmware = State.ReadFirmwareFile(CameraServer.FirstFilePart(r.Body), true);
                State.PendingFirmwareInvalid = false;
            }
            catch (FirmwareUpgradeFileFormatException)
            {
                State.PendingFirmware = null;
                State.PendingFirmwareInvalid = true;
            }
            State.FirmwareProgressStep = 0;
            return HttpReply.Text("<html><body>Upload done</body></html>", "text/html");
        }

        // Each progress request moves the upgrade on: writing half, writing done, then the camera reboots into the new firmware.
        private HttpReply Progress()
        {
            if (State.PendingFirmwareInvalid) return HttpReply.Text("Progress=Error:invalid firmware file\r\n");
            if (State.PendingFirmware == null) return HttpReply.Text("Progress=Idle\r\n");

            State.FirmwareProgressStep++;
            switch (State.FirmwareProgressStep)
            {
                case 1: return HttpReply.Text("Progress=Writing:50%\r\n");
                case 2: return HttpReply.Text("Progress=Writing:100%\r\n");
                default:
                    var reply = HttpReply.Text("Progress=Reboot:0%\r\n");
                    reply.After = server.Reboot;
                    return reply;
            }
        }

        // Resets the configuration, keeping the groups named (TCP/IP, Date/Time, Lens).
        private HttpReply ResetToDefault(HttpRequest r)
        {
            bool keepNetwork = r.Query.Any(q => q.Key == "group" && q.Value == "TCP/IP");
            if (!keepNetwork)
            {
                uint port = State.Network.Primary.HttpPort;
                State.ResetNetworkToDefaults();
                State.Network.Primary.HttpPort = port;
            }
            if (!r.Query.Any(q => q.Key == "group" && q.Value == "Date/Time")) State.ClockOffset = TimeSpan.Zero;
            return HttpReply.Text("OK");
        }
    }
}
