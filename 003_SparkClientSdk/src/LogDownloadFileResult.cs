/*
 * Result of downloading a log file: the base sent, answered and succeeded flags, plus the received
 * byte buffer and its stated size.
 */
using System;

namespace Spark.Client.Sdk
{
    public class LogDownloadFileResult : CommandResult
    {
        public UInt32 BufferSize { get; private set; }
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// BufferSize arrives separately and is not checked against Buffer.Length.
        /// </summary>
        public LogDownloadFileResult(bool commandSent, bool answerReceived, bool commandSucceded, UInt32 bufferSize, byte[] buffer) : base(commandSent, answerReceived, commandSucceded)
        {
            this.BufferSize = bufferSize;
            this.Buffer = buffer;
        }

        public static LogDownloadFileResult FromAnswer(bool commandSucceded, UInt32 bufferSize, byte[] buffer)
        {
            return new LogDownloadFileResult(true, true, commandSucceded, bufferSize, buffer);
        }

        public static LogDownloadFileResult NoAnswer(bool commandSent)
        {
            // No answer gives not succeeded, a size of 0 and a null Buffer.
            return new LogDownloadFileResult(commandSent, false, false, 0, null);
        }
    }
}
