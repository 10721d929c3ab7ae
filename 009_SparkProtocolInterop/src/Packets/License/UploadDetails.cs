/*
 * License upload outcome details; None is zero, and each other value names a distinct rejection
 * reason.
 */
namespace Spark.Protocol.Interop.Packets.License
{
    public enum UploadDetails
    {
        None = 0,
        FileExists = 1,
        WrongLicense = 2,
        WrongISV = 3,
        WrongHostId = 4,
        TrialExpired = 5,
        Unavailable = 6,
        UnknownError = 7
    }
}
