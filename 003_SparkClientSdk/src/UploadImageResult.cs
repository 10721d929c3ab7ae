/*
 * Result of an image upload, carrying the file name from the answer along with the base flags.
 */
namespace Spark.Client.Sdk
{
    public class UploadImageResult : Result
    {
        public string Filename { get; private set; }
        private UploadImageResult(bool commandSent, bool answerReceived, string filename) : base(commandSent, answerReceived)
        {
            this.Filename = filename;
        }

        public static UploadImageResult FromAnswer(string filename)
        {
            return new UploadImageResult(true, true, filename);
        }

        public static UploadImageResult NoAnswer(bool commandSent)
        {
            // No answer leaves Filename empty rather than null.
            return new UploadImageResult(commandSent, false, "");
        }
    }
}
