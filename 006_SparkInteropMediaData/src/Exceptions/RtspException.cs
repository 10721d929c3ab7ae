using System;

namespace Spark.Interop.MediaData.Exceptions
{
    /// <summary>
    /// A media source failed with an RTSP error status (a <see cref="ReturnCodes"/> code between
    /// <see cref="ReturnCodes.RTSP_MIN_ERROR_STATUS_CODE"/> and <see cref="ReturnCodes.RTSP_MAX_STATUS_CODE"/>).
    /// </summary>
    [Serializable()]
    public class RtspException : Exception
    {
        public RtspException(String message, uint returnCode) : base(message)
        {
            ReturnCode = returnCode;
        }

        /// <summary>
        /// The return code of the failure.
        /// </summary>
        public uint ReturnCode { get; private set; }
    }
}
