// Stand-in for Spark.Client.exe (the WPF client) as the Spark Player launches it: writes the arguments it was given, one a line, to <exe name>.args.txt beside it and exits with the code of the ExitCode appSetting of its .exe.config (0 without one).
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace Spark.Client.StandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var exePath = Assembly.GetEntryAssembly().Location;
            File.WriteAllLines(exePath.Substring(0, exePath.Length - Path.GetExtension(exePath).Length) + ".args.txt", args);

            int exitCode;
            return int.TryParse(ConfigurationManager.AppSettings["ExitCode"], out exitCode) ? exitCode : 0;
        }
    }
}
