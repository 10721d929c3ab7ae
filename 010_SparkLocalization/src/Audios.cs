/*
 * Builds the path of a smoke alarm WAV in an Audios folder beside the entry executable, or null if
 * missing.
 */
using System;
using System.IO;
using System.Reflection;

namespace Spark.Localization
{
    public static class Audios
    {
        private static String executablePath = Assembly.GetEntryAssembly().Location;
        /// <summary>
        /// Keeps text before the last backslash: C:\App\Run.exe becomes C:\App.
        /// </summary>
        private static String executableDirPath = executablePath.Substring(0, executablePath.LastIndexOf("\\"));

        public static String SmokeAlarm_Path
        {
            get { 
                String file = executableDirPath + "\\Audios\\Smoke_Alarm.wav";
                if (File.Exists(file))
                    return file;
                else
                    return null;
             }
        }
    }
}
