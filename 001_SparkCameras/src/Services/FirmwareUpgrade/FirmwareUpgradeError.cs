/*
 * Lists the reasons a firmware upgrade can fail, from credentials and privileges through file
 * validation, upload and monitoring. None is the default value.
 */
namespace Spark.Cameras.Services.FirmwareUpgrade
{
    public enum FirmwareUpgradeError
    {
        None,
        Unknown,
        InvalidCredentials,
        InsufficientPrivileges,
        UnableToObtainCurrentFirmwareVersion,
        UnableToObtainNetworkParameters,
        UpgradeFileNotValid,
        IncompatibleFirmwareVersion,
        UpgradeFileUploadFailed,
        UpgradeMonitoringFailed,
        UpgradeResetToDefaultFailed,
        UpgradeFailed
    }
}
