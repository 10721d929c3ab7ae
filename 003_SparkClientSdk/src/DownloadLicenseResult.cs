namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the result of the DownloadLicense client request.
    /// </summary>
    public class DownloadLicenseResult : FileDownloadResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandSent">True if server is connected at the time the method was called.</param>
        /// <param name="answerReceived"> Whether of a response was received.</param>
        /// <param name="commandSucceeded">Whether a result buffer is valid or not.</param>
        /// <param name="buffer">The file content.</param>
        /// <param name="details">Some details about the result of the operation.</param>
        protected DownloadLicenseResult(bool commandSent, bool answerReceived, bool commandSucceeded, byte[] buffer, DownloadLicenseDetails details)
            : base(commandSent, answerReceived, commandSucceeded, buffer)
        {
            this.Details = details;
        }

        /// <summary>
        /// Get some details about the result of the operation.
        /// </summary>
        public DownloadLicenseDetails Details { get; private set; }

        /// <summary>
        /// Creates a result based on an incoming answer.
        /// </summary>
        /// <param name="commandSucceeded">Whether a result file content is valid or not.</param>
        /// <param name="buffer">The file content.</param>
        /// <param name="errorDetails">Some details about the result of the operation.</param>
        /// <returns>The result.</returns>
        public static DownloadLicenseResult FromAnswer(bool commandSucceeded, byte[] buffer, DownloadLicenseDetails errorDetails)
        {
            return new DownloadLicenseResult(true, true, commandSucceeded, buffer, errorDetails);
        }

        /// <summary>
        /// Creates a result based on an unsent command or an unanswered one.
        /// </summary>
        /// <param name="commandSent">True if command was sent, false otherwise.</param>
        /// <returns>The result.</returns>
        public static DownloadLicenseResult NoAnswer(bool commandSent)
        {
            return new DownloadLicenseResult(commandSent, false, false, new byte[0], DownloadLicenseDetails.None);
        }
    }
}
