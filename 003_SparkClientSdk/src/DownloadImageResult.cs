/*
 * Result of an image download: the file name and hash on success, plus a HashSuccess flag that
 * separates a hash failure from a normal or missing answer.
 */
namespace Spark.Client.Sdk
{
    public class DownloadImageResult : Result
    {
        public bool HashSuccess { get; private set; }
        public string Filename { get; private set; }
        public byte[] Hash { get; private set; }
        /// <summary>
        /// This constructor always sets HashSuccess to true, so a NoAnswer result also reports
        /// true; check AnswerReceived first.
        /// </summary>
        private DownloadImageResult(bool commandSent, bool answerReceived, string filename, byte[] hash) : base(commandSent, answerReceived)  
        {
            this.Filename = filename;
            this.Hash = hash;
            this.HashSuccess = true;
        }

        /// <summary>
        /// Used only by HashError. Filename and Hash stay null.
        /// </summary>
        private DownloadImageResult(bool commandSent, bool answerReceived, bool HashSuccess) : base(commandSent, answerReceived)  // Hash error
        {
            this.HashSuccess = HashSuccess;
        }

        public static DownloadImageResult FromAnswer(string filename, byte[] hash)
        {
            return new DownloadImageResult(true, true, filename, hash);
        }

        public static DownloadImageResult NoAnswer(bool commandSent)
        {
            return new DownloadImageResult(commandSent, false, "", null);
        }

        public static DownloadImageResult HashError()
        {
            // A hash error counts as sent and answered, with HashSuccess false.
            return new DownloadImageResult(true, true, false);
        }
    }
}
