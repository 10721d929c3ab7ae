/*
 * Holds one log record as a serializable data object: timestamps, level, thread, message, machine
 * and identity details, caller location, the log file it came from, and a WPF StreamGeometry.
 * Every string field starts as string.Empty and both timestamps start at 1970-01-01 00:00:00, so
 * unset fields read as empty or as that date rather than null. The static JustFileName switch is
 * shared by every instance and changes what LogFile returns, while FullLogPath and ShortLogFile
 * ignore it.
 */
using System;
using System.Windows.Media;
using System.IO;

namespace Spark.Client.Model
{
    [Serializable]
    public class LogEntry
    {
        public int Item { get; set; }

        /// <summary>
        /// An entry whose time is never assigned reports midnight, 1 January 1970, with
        /// DateTimeKind.Unspecified, because no kind is passed to the constructor.
        /// </summary>
        private DateTime timeStamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        public DateTime TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }

        /// <summary>
        /// Set on its own, with the same 1970 default as TimeStamp; nothing in this class converts
        /// one into the other, so the two values can disagree.
        /// </summary>
        private DateTime utcTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        public DateTime UtcTimeStamp
        {
            get
            {
                return utcTimeStamp;
            }
            set
            {
                utcTimeStamp = value;
            }
        }

        /// <summary>
        /// This is the only reference-typed field with no initializer, so it stays null until
        /// something assigns it.
        /// </summary>
        private StreamGeometry streamGeometry;
        public StreamGeometry StreamGeometry
        {
            get
            {
                return streamGeometry;
            }
            set
            {
                streamGeometry = value;
            }
        }

        private string level = string.Empty;
        public string Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        private string thread = string.Empty;
        public string Thread
        {
            get
            {
                return thread;
            }
            set
            {
                thread = value;
            }
        }

        private string message = string.Empty;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        private string machineName = string.Empty;
        public string MachineName
        {
            get
            {
                return machineName;
            }
            set
            {
                machineName = value;
            }
        }

        private string userName = string.Empty;
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        private string identity = string.Empty;
        public string Identity
        {
            get
            {
                return identity;
            }
            set
            {
                identity = value;
            }
        }

        private string ndc = string.Empty;
        public string NDC
        {
            get
            {
                return ndc;
            }
            set
            {
                ndc = value;
            }
        }

        private string hostName = string.Empty;
        public string HostName
        {
            get
            {
                return hostName;
            }
            set
            {
                hostName = value;
            }
        }

        private string app = string.Empty;
        public string App
        {
            get
            {
                return app;
            }
            set
            {
                app = value;
            }
        }

        private string throwable = string.Empty;
        public string Throwable
        {
            get
            {
                return throwable;
            }
            set
            {
                throwable = value;
            }
        }

        /// <summary>
        /// The @ prefix is required because class is a C# keyword and cannot otherwise be a field
        /// name.
        /// </summary>
        private string @class = string.Empty;
        public string Class
        {
            get
            {
                return @class;
            }
            set
            {
                @class = value;
            }
        }

        private string method = string.Empty;
        public string Method
        {
            get
            {
                return method;
            }
            set
            {
                method = value;
            }
        }

        private string @file = string.Empty;
        public string File
        {
            get
            {
                return @file;
            }
            set
            {
                @file = value;
            }
        }

        private string line = string.Empty;
        public string Line
        {
            get
            {
                return line;
            }
            set
            {
                line = value;
            }
        }

        /// <summary>
        /// Stores the path exactly as given. While JustFileName is true the getter returns only the
        /// file name, so C:\logs\app.log reads back as app.log; otherwise it returns the stored
        /// text. Because the flag is static, flipping it changes the result for every entry at
        /// once.
        /// </summary>
        private string logFile = string.Empty;
        public string LogFile
        {
            get
            {
                if (JustFileName)
                {
                    return Path.GetFileName(logFile);
                }
                else
                {
                    return logFile;
                }
            }
            set
            {
                logFile = value;
            }
        }

        /// <summary>
        /// Always the stored path, whatever JustFileName is set to.
        /// </summary>
        public string FullLogPath
        {
            get
            {
                return logFile;
            }
        }

        /// <summary>
        /// Always the bare file name. When JustFileName is true, LogFile already returns app.log,
        /// and GetFileName of app.log is still app.log, so the flag makes no difference here.
        /// </summary>
        public string ShortLogFile
        {
            get
            {
                return Path.GetFileName(LogFile);
            }
        }

        /// <summary>
        /// Static fields are not part of binary serialization, so this setting is not saved with
        /// entries. It defaults to false, which means full paths are shown.
        /// </summary>
        private static bool justFileName = false;
        public static bool JustFileName
        {
            get
            {
                return justFileName;
            }
            set
            {
                justFileName = value;
            }
        }
    }
}
