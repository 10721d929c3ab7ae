/*
 * Holds the recording size from an answer. NoAnswer sets the size to -1.
 */
namespace Spark.Client.Sdk
{
    public class RecordingSizeResult : Result
    {
        public long Size { get; private set; }

        /// <summary>
        /// The constructor is private, so only the two factories create instances.
        /// </summary>
        private RecordingSizeResult(bool commandSent, bool answerReceived, long size) : base(commandSent, answerReceived)
        {
            this.Size = size;
        }
        public static RecordingSizeResult FromAnswer(long size)
        {
            return new RecordingSizeResult(true, true, size);
        }

        public static RecordingSizeResult NoAnswer(bool commandSent)
        {
            return new RecordingSizeResult(commandSent, false, -1);
        }
    }
}
