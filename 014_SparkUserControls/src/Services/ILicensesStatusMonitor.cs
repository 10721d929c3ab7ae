using System;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// Whether a licence of the connected system needs attention (trial expired or expiring, licence service unavailable, perimeter licence not valid).
    /// </summary>
    public interface ILicensesStatusMonitor
    {
        bool AreLicensesInWarning { get; }

        event EventHandler OnAreLicensesInWarningChanged;
    }
}
