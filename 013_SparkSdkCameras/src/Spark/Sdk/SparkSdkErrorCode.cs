

/*
 * Most codes follow the pattern HTTP status times 1000 plus an index, so InvalidStream is 404 *
 * 1000 + 3 = 404003. The last two members have no explicit value, so C# gives them 500002 and
 * 500003. Unknown is 0, which is also the default value of this enum.
 */
namespace Spark.Sdk
{
    public enum SparkSdkErrorCode
    {
        Unknown = 0,
        None = 200000,
        InvalidParameter = 400001,
        MalformedRequest = 400002,
        LoginRequired = 401001,
        InsufficentPrivileges = 401002,
        ForbiddenRequest = 403001,
        FunctionNotImplemented = 404001,
        InvalidUsername = 404002,
        InvalidStream = 404003,
        InvalidRecording = 404004,
        InvalidEncoder = 404005,
        InvalidOverlay = 404006,
        UsernameConflict = 409001,
        OverlayConfigurationConflict = 409002,
        FailedToFulfillTheRequest = 500001,
        // named by 001's reboot job; no camera answer carries them
        DEVICENEWTORKADDRESSNOTFOUND,
        DEVICENEWPASSWORDISWRONG,
    }
}
