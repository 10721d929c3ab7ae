/*
 * Reports a file upload using only the CommandResult flags. FromAnswer marks it sent and answered
 * with the given success value. NoAnswer marks it unanswered and unsuccessful.
 */
namespace Spark.Client.Sdk
{
    public class FileUploadResult : CommandResult 
    {
        protected FileUploadResult(bool commandSent, bool answerReceived, bool commandSucceeded)
            : base(commandSent, answerReceived, commandSucceeded)
        {
        }

        public static FileUploadResult FromAnswer( bool commandSucceeded)
        {
            return new FileUploadResult(true, true, commandSucceeded);
        }

        public static FileUploadResult NoAnswer(bool commandSent)
        {
            return new FileUploadResult(commandSent, false, false);
        }
    }
}
