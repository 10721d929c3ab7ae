using System;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    /// <summary>
    /// Event args for the NetworkParametersChangeProcessError event.
    /// </summary>
    public class NetworkParametersChangeProcessErrorEventArgs : EventArgs
    {
        public NetworkParametersChangeProcessErrorEventArgs(string errorMessage, Exception exception)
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
