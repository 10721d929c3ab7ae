namespace Spark.Protocol.Interop.Packets.PTZ
{
    public enum OperationResultType
    {
        Unknown = 0,
        Success = 1,
        NotEnoughPrivileges = 2,
        Denied = 2,
        Locked = 3,
        OperationNotSupported = 4,
        InvalidPTZController = 5 // operation requested to a no PTZ-enabled streaming
    }
}
