using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Spark.Tests.SdkCameras
{
    // Files in the formats the SDK's parsers read, and a wait for a camera coming back from a reboot.
    internal static class CameraFiles
    {
        public static string Temp(byte[] content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, content);
            return path;
        }

        // "SP", big-endian format 1, big-endian epoch seconds: the day is the firmware date, the seconds of the day its version.
        public static byte[] AtomicFirmware(int major, int minor, int patch, DateTime day, string start = "SP")
        {
            uint seconds = (uint)((day - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds) + (uint)((major << 12) | (minor << 4) | patch);
            var bytes = new byte[16];
            bytes[0] = (byte)start[0]; bytes[1] = (byte)start[1];
            bytes[2] = 0; bytes[3] = 1;
            bytes[4] = (byte)(seconds >> 24); bytes[5] = (byte)(seconds >> 16); bytes[6] = (byte)(seconds >> 8); bytes[7] = (byte)seconds;
            return bytes;
        }

        // Start code (u16), 50-char version, u32, 304 chars of ';'-separated product codes.
        public static byte[] LegacyFirmware(string version, string productCodes, ushort startCode = 8)
        {
            var bytes = new byte[2 + 50 + 4 + 304 + 64];
            BitConverter.GetBytes(startCode).CopyTo(bytes, 0);
            Encoding.ASCII.GetBytes(version).CopyTo(bytes, 2);
            Encoding.ASCII.GetBytes(productCodes).CopyTo(bytes, 56);
            return bytes;
        }

        // Calls read until it answers with what is expected, through the camera's reboot (refused connections).
        public static T WaitFor<T>(Func<T> read, Func<T, bool> expected)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                try
                {
                    T value = read();
                    if (expected(value) || DateTime.UtcNow > deadline) return value;
                }
                catch (WebException)
                {
                    if (DateTime.UtcNow > deadline) throw;
                }
                Thread.Sleep(100);
            }
        }
    }
}
