using System;

namespace Spark.Cameras.Services.Reboot
{
    /// <summary>
    /// Event args for the RebootProcessError event.
    /// </summary>
    public class RebootProcessErrorEventArgs : EventArgs
    {
        public RebootProcessErrorEventArgs(string errorMessage, Exception exception)
        {
            ErrorMessage = errorMessage;
            Exception = exception;
        }

        /// <summary>
        /// Error message.
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Exception. It can be null.
        /// </summary>
        public Exception Exception { get; protected set; }
    }
}
