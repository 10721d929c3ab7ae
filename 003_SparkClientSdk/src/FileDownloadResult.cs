/*
 * Carries a downloaded file's bytes along with the CommandResult success flag. FromAnswer stores
 * the buffer as given. NoAnswer uses an empty array rather than null, so Buffer's length can be
 * read after a missed reply.
 */
using System;

namespace Spark.Client.Sdk
{
    public class FileDownloadResult : CommandResult 
    {
        protected FileDownloadResult(bool commandSent, bool answerReceived, bool commandSucceeded, byte[] buffer)
            : base(commandSent, answerReceived, commandSucceeded)
        {
            Buffer = buffer;
        }

        public byte[] Buffer { get; private set; }

        public static FileDownloadResult FromAnswer(bool commandSucceeded, byte[] buffer)
        {
            return new FileDownloadResult(true, true, commandSucceeded, buffer);
        }

        public static FileDownloadResult NoAnswer(bool commandSent)
        {
            return new FileDownloadResult(commandSent, false, false, new byte[0]);
        }
    }
}
