namespace Spark.Protocol.Interop.Packets.Device
{
    public enum OpResultDetails
    {
        None = 0,
        /// <summary>
        /// The operation (or requested feature) was not supported by the module
        /// </summary>
        Unsupported = 1,
        /// <summary>
        /// module-related entity UID not found.
        /// </summary>
        NotFound = 2,
        /// <summary>
        /// Missing privileges to perform the requested operation.
        /// </summary>
        NotEnoughPrivileges = 3,
    }
}
