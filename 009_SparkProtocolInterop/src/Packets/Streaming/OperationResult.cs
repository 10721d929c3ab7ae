/*
 * Streaming operation results. Zero is Success, so an unset value reads as success, and each error
 * value from 1 to 9 names its cause.
 */
namespace Spark.Protocol.Interop.Packets.Streaming
{
    public enum OperationResult
    {
        Success = 0,
        GenericError = 1,
        NotEnoughPrivileges = 2,
        InvalidPlayer = 3,
        InvalidStream = 4,
        InvalidOperation = 5,
        OperationNotSupported = 6,
        InvalidStartTimeArgument = 7,
        InvalidStopTimeArgument = 8,
        InvalidSpeedTimeArgument = 9,
    }
}
