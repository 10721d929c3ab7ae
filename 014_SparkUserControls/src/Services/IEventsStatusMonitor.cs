using System;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// Whether an event of the connected system needs attention.
    /// </summary>
    public interface IEventsStatusMonitor
    {
        bool AreEventsInWarning { get; }

        event EventHandler OnAreEventsInWarningChanged;
    }
}
