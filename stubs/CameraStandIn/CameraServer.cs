// Camera stand-in: a small HTTP/1.1 server on 127.0.0.1 that answers a camera's CGI URLs from a CameraState, and goes away while it "reboots".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace CameraStandIn
{
    public class HttpRequest
    {
        public string Method;
        public string Path;
        public List<KeyValuePair<string, string>> Query = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];

        public string this[string key]
        {
            get { return Query.Where(q => q.Key == key).Select(q => q.Value).FirstOrDefault(); }
        }

        public bool Has(string key)
        {
            return Query.Any(q => q.Key == key);
        }
    }

    public class HttpReply
    {
        public int Status = 200;
        public string ContentType = "text/plain";
        public byte[] Body = new byte[0];
        /// <summary>Runs once the answer is sent (a reboot, a move to another port).</summary>
        public Action After;

        public static HttpReply Text(string text, string contentType = "text/plain", int status = 200)
        {
            return new HttpReply { Status = status, ContentType = contentType, Body = Encoding.ASCII.GetBytes(text) };
        }

        public static HttpReply Xml(object document, int status = 200)
        {
            using (var memory = new MemoryStream())
            {
                new XmlSerializer(document.GetType()).Serialize(memory, document);
                return new HttpReply { Status = status, ContentType = "text/xml", Body = memory.ToArray() };
            }
        }

        public static HttpReply Jpeg(byte[] jpeg)
        {
            return new HttpReply { ContentType = "image/jpeg", Body = jpeg };
        }
    }

    public sealed class CameraServer : IDisposable
    {
        private readonly object sync = new object();
        private TcpListener listener;
        private Thread acceptThread;
        private bool disposed;
        private readonly AtomicApi atomic;
        private readonly LegacyApi legacy;
        private readonly AxisApi axis;

        public CameraServer(CameraState state, int port = 0)
        {
            State = state;
            atomic = new AtomicApi(this);
            legacy = new LegacyApi(this);
            axis = new AxisApi(this);
            Listen(port);
            lock (state) state.Network.Primary.HttpPort = (uint)Port;
        }

        public CameraState State { get; private set; }
        public string Host { get { return "127.0.0.1"; } }
        public int Port { get; private set; }
        public bool IsRebooting { get; private set; }

        private void Listen(int port)
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            l.Start();
            listener = l;
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            acceptThread = new Thread(() => Accept(l)) { IsBackground = true, Name = "CameraStandIn:" + Port };
            acceptThread.Start();
        }

        private void StopListening()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Stop();
        }

        /// <summary>The camera restarts: it refuses connections for State.RebootDuration, then runs what was uploaded.</summary>
        public void Reboot()
        {
            lock (sync)
            {
                if (disposed || IsRebooting) return;
                IsRebooting = true;
                State.RebootCheck = "none";
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(200);
                lock (sync)
                {
                    if (disposed) return;
                    StopListening();
                }
                Thread.Sleep(State.RebootDuration);
                lock (sync)
                {
                    if (disposed) return;
                    lock (State)
                    {
                        State.Restart();
                        // A network reset brings the port back to its default; the stand-in keeps answering on its own port.
                        State.Network.Primary.HttpPort = (uint)Port;
                    }
                    Listen(Port);
                    IsRebooting = false;
                }
            });
        }

        /// <summary>The camera's HTTP port was changed: it answers on the new one from now on.</summary>
        public void MoveTo(int port)
        {
            lock (sync)
            {
                if (disposed || port <= 0 || port == Port) return;
                StopListening();
                Listen(port);
            }
        }

        private void Accept(TcpListener l)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            HttpReply reply = null;
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    HttpRequest request = Read(stream);
                    if (request == null) return;
                    try
                    {
                        lock (State) reply = Route(request);
                    }
                    catch (Exception e)
                    {
                        reply = HttpReply.Text(e.Message, "text/plain", 500);
                    }
                    Write(stream, reply);
                }
                catch (IOException)
                {
                    return;
                }
            }
            if (reply != null && reply.After != null) reply.After();
        }

        private HttpReply Route(HttpRequest request)
        {
            if (request.Path.StartsWith("bin/")) return atomic.Answer(request);
            if (request.Path.StartsWith("cgi-bin/")) return legacy.Answer(request);
            if (request.Path.StartsWith("axis-cgi/")) return axis.Answer(request);
            return HttpReply.Text("Not found", "text/plain", 404);
        }

        private static HttpRequest Read(NetworkStream stream)
        {
            var head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
            }
            if (b < 0) return null;

            string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] requestLine = lines[0].Split(' ');
            var request = new HttpRequest { Method = requestLine[0] };
            string target = requestLine[1].TrimStart('/');
            int q = target.IndexOf('?');
            request.Path = q < 0 ? target : target.Substring(0, q);
            if (q >= 0)
            {
                foreach (string pair in target.Substring(q + 1).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int e = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(e < 0 ? pair : pair.Substring(0, e));
                    string value = e < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(e + 1));
                    request.Query.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            int length = 0;
            foreach (string line in lines.Skip(1))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
            }
            var body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(body, read, length - read);
                if (n == 0) break;
                read += n;
            }
            request.Body = body;
            return request;
        }

        private static void Write(NetworkStream stream, HttpReply reply)
        {
            string reason = reply.Status == 200 ? "OK" : reply.Status == 204 ? "No Content" : reply.Status == 400 ? "Bad Request" : reply.Status == 404 ? "Not Found" : "Error";
            string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n", reply.Status, reason, reply.ContentType, reply.Body.Length);
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(reply.Body, 0, reply.Body.Length);
            stream.Flush();
        }

        /// <summary>The content of the first file part of a multipart/form-data body.</summary>
        public static byte[] FirstFilePart(byte[] body)
        {
            int lineEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n"), 0);
            if (lineEnd < 0) return new byte[0];
            byte[] delimiter = Encoding.ASCII.GetBytes("\r\n" + Encoding.ASCII.GetString(body, 0, lineEnd));
            int start = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), lineEnd);
            if (start < 0) return new byte[0];
            start += 4;
            int end = IndexOf(body, delimiter, start);
            if (end < 0) end = body.Length;
            return body.Skip(start).Take(end - start).ToArray();
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        public void Dispose()
        {
            lock (sync)
            {
                disposed = true;
                StopListening();
            }
        }
    }
}
