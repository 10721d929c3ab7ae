/*
 * Holds the progress figures of an export run, which only the assembly can write, plus the event
 * args that pass them on. Construction and ResetStatistics bring every figure back to its zero or
 * empty value, so a retried or restarted run can reuse one instance.
 */
using System;

namespace Spark.Cameras.Export
{
  public class ExportStatistics
  {
    public ExportStatistics()
    {
      ResetStatistics();
    }

    public DateTime UtcStartTime {get; internal set;}

    public double AcquisitionBandwidth {get; internal set;}

    public double WriteSpeed {get; internal set;}

    public double WriteBandwidth {get; internal set;}

    public double Percentage {get; internal set;}

    public TimeSpan StreamDuration {get; internal set;}

    /// <summary>
    /// Nullable, and null after a reset until a value is assigned.
    /// </summary>
    public TimeSpan? RemainingTime {get; internal set;}

    public TimeSpan ElapsedTime {get; internal set;}

    public DateTime LastDownloadedUtcFrameTime {get; internal set;}

    public uint LastDownloadedFrameIndex {get; internal set;}

    public TimeSpan RetryingTime {get; internal set;}

    public ushort RetryAttempt {get; internal set;}

    /// <summary>
    /// Sets every property back: times to DateTime.MinValue, spans and counters to zero, and
    /// RemainingTime to null.
    /// </summary>
    internal void ResetStatistics()
    {
      UtcStartTime = DateTime.MinValue;
      AcquisitionBandwidth = 0;
      WriteSpeed = 0;
      WriteBandwidth = 0;
      Percentage = 0;
      StreamDuration = TimeSpan.Zero;
      RemainingTime = null;
      ElapsedTime = TimeSpan.Zero;
      LastDownloadedUtcFrameTime = DateTime.MinValue;
      LastDownloadedFrameIndex = 0;
      RetryingTime = TimeSpan.Zero;
      RetryAttempt = 0;
    }
  }

  public class ExportStatisticsEventArgs : EventArgs
  {
    /// <summary>
    /// Stores the reference itself, so handlers see later updates made to the same statistics
    /// object.
    /// </summary>
    public ExportStatisticsEventArgs(ExportStatistics statistics)
    {
      Statistics = statistics;
    }

    public ExportStatistics Statistics { get; private set; }
  }
}
