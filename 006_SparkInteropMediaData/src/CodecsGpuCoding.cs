namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Defines the use of GPU in encoding and decoding stream.
    /// </summary>
    public enum CodecsGpuCoding
    {
        /// <summary>
        /// HardWare Codecs forces to be disabled. You will encounter only software encoding
        /// and decoding methods.
        /// </summary>
        Disable = 0,

        /// <summary>
        /// HardWare Codecs force to be enabled. With this settings if ti is not possible to enable
        /// HardWare encoding and decoding methods raises an exception.
        /// </summary>
        Enable = 1,

        /// <summary>
        /// HardWare Codecs enable only if available without raises exceptions.
        /// </summary>
        Auto = 2,

        Disabled = Disable,

        Enabled = Enable,

        No = Disable,

        None = Disable,
    }
}
