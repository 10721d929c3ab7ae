/*
 * Result of listing log files: the base flags plus a dictionary keyed by string with a UInt32
 * value for each entry.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class LogEnumFilesResult : CommandResult
    {
        public Dictionary<string, UInt32> Files { get; private set; }

        public LogEnumFilesResult(bool commandSent, bool answerReceived, bool commandSucceded, Dictionary<string, UInt32> files) : base(commandSent, answerReceived, commandSucceded)
        {
            this.Files = files;
        }

        public static LogEnumFilesResult FromAnswer(bool commandSucceded, Dictionary<string, UInt32> files)
        {
            return new LogEnumFilesResult(true, true, commandSucceded, files);
        }

        public static LogEnumFilesResult NoAnswer(bool commandSent)
        {
            // No answer leaves Files null, so check CommandSucceeded or null before reading it.
            return new LogEnumFilesResult(commandSent, false, false, null);
        }
    }
}
