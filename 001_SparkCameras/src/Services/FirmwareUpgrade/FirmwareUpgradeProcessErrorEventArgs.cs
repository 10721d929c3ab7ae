using System;


namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// Event args for the FirmwareUpgradeProcessError event.
    /// </summary>
    public class FirmwareUpgradeProcessErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new FirmwareUpgradeProcessErrorEventArgs object.
        /// </summary>
        /// <param name="firmwareUpgradeError">Firmware upgrade error.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="exception">Exception.</param>
        public FirmwareUpgradeProcessErrorEventArgs(FirmwareUpgradeError firmwareUpgradeError, string errorMessage, System.Exception exception)
        {
            FirmwareUpgradeProcessError = firmwareUpgradeError;
            ErrorMessage = errorMessage;
            Exception = exception;
        }

        /// <summary>
        /// Firmware upgrade error.
        /// </summary>
        public FirmwareUpgradeError FirmwareUpgradeProcessError { get; protected set; }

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
