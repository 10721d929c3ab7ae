namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// The state of a licence as its information view shows it.
    /// </summary>
    public enum LicenseStatus
    {
        NodeDisconnected,
        NotLicensed,
        LicenseServiceUnavailable,
        Expired,
        Expiring,
        Licensed
    }
}
