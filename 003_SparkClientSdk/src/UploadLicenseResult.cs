using System.Linq;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Represents the results of an upload file operation that contains a license.
    /// </summary>
    public class UploadLicenseResult : FileUploadResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadLicenseResult"/> class
        /// </summary>
        /// <param name="commandSent">
        /// Indicates whether the command was actually sent.
        /// </param>
        /// <param name="answerReceived">
        /// A value that indicates whether the result is based in an answer.
        /// It is True for results obtained from an execution of a command and
        /// False for results returned when the command has not been sent because
        /// a previous error or because other reason.
        /// </param>
        /// <param name="commandSucceeded">
        /// A value that indicates whether the command execution succeeded.
        /// </param>
        /// <param name="details">
        /// The license upload details.
        /// </param>
        protected UploadLicenseResult(bool commandSent, bool answerReceived, bool commandSucceeded, UploadLicenseDetails details)
            : base(commandSent, answerReceived, commandSucceeded)
        {
            Details = details;
        }

        /// <summary>
        /// Gets the license upload details.
        /// </summary>
        public UploadLicenseDetails Details { get; private set; }

        /// <summary>
        /// Returns a full initialized result's object because an answer has been received.
        /// </summary>
        /// <param name="commandSucceeded">
        /// True if the operation succeeded otherwise false.
        /// </param>
        /// <param name="details">
        /// The license upload details.
        /// </param>
        /// <returns>
        /// The result's object.
        /// </returns>
        public static UploadLicenseResult FromAnswer(bool commandSucceeded, UploadLicenseDetails details)
        {
            return new UploadLicenseResult(true, true, commandSucceeded, details);
        }

        /// <summary>
        /// Create a result because no answer has been received.
        /// </summary>
        /// <param name="commandSent">
        /// Indicates whether the command was actually sent.
        /// </param>
        /// <returns>The created result.</returns>
        public static UploadLicenseResult NoAnswer(bool commandSent)
        {
            return new UploadLicenseResult(commandSent, false, false, UploadLicenseDetails.None);
        }
    }
}
