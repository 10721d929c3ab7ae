/*
 * Outcome codes for a license upload, from None (0) to UnknownError (7).
 */
namespace Spark.Client.Sdk
{
    public enum UploadLicenseDetails
    {
        None,
        FileExists,
        WrongLicense,
        WrongISV,
        WrongHostId,
        TrialExpired,
        Unavailable,
        UnknownError
    }
}
